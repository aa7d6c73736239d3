/*
 * Holds a Phom match snapshot read from a server dictionary keyed by single letters: status,
 * remaining cards, hand string, and an optional last turn, last card and sent card.
 */
using UnityEngine;
using System.Collections;

public class PhomComponent
{
	[SerializeField]
	public int
		phomStatus;
	[SerializeField]
	public int
		RemainCard;
	[SerializeField]
	public string
		onHandPhom;
	[SerializeField]
	public int
		lastPlayerTurn;
	[SerializeField]
	public string
		lastCard;
	[SerializeField]
	public string
		sendCard;

	public void pasterDataMatch (System.Collections.IDictionary respone)
	{
		// Keys i and o go through short.Parse, so a value outside -32768..32767 throws.
		this.phomStatus = short.Parse (respone ["i"].ToString ());
		this.RemainCard = short.Parse (respone ["o"].ToString ());
		this.onHandPhom = respone ["p"].ToString ();
		// When x, y or u is null, the matching field keeps its previous value.
		if (respone ["x"] != null)
			this.lastPlayerTurn = int.Parse (respone ["x"].ToString ());
		if (respone ["y"] != null)
			this.lastCard = respone ["y"].ToString ();
		if (respone ["u"] != null)
			this.sendCard = respone ["u"].ToString ();
	}
}
