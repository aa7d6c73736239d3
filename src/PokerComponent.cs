/*
 * Holds a poker hand's table state: the dealer and blind ids, bet limits, pot total and a string
 * of community cards. pasterDataMatch fills it from a server dictionary, reset clears it, and
 * addCard appends to the card string.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PokerComponent
{
	[SerializeField]
	public long
		DealerId;
	[SerializeField]
	public long
		SBId;
	[SerializeField]
	public long
		BBId;
	[SerializeField]
	public long
		MinOnBet;
	[SerializeField]
	public long
		MaxOnBet;
	[SerializeField]
	public long
		TotalBet;
	[SerializeField]
	public string
		GeneralCard;

	public void pasterDataMatch (System.Collections.IDictionary respone)
	{
		// All seven keys are required: a null value throws at ToString, and a non-numeric one
		// throws in long.Parse.
		this.DealerId = long.Parse (respone ["a"].ToString ());
		this.SBId = long.Parse (respone ["b"].ToString ());
		this.BBId = long.Parse (respone ["c"].ToString ());
		this.MinOnBet = long.Parse (respone ["g"].ToString ());
		this.MaxOnBet = long.Parse (respone ["h"].ToString ());
		this.TotalBet = long.Parse (respone ["e"].ToString ());
		this.GeneralCard = respone ["d"].ToString ();
	}

	public void reset ()
	{
		this.DealerId = 0;
		this.SBId = 0;
		this.BBId = 0;
		this.MinOnBet = 0;
		this.MaxOnBet = 0;
		this.TotalBet = 0;
		this.GeneralCard = string.Empty;
	}

	public string addCard (string card)
	{
		// A card shorter than four characters gets a leading #, so adding "12" to an empty
		// GeneralCard yields "#12". The updated string is also returned.
		if (card.Length < 4) {
			card = "#" + card;
		}
		return GeneralCard += card;
	}
}
