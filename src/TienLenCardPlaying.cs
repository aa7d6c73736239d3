/*
 * Lays out a played set of cards. setCardPlaying splits a #-separated string, clones the Card
 * template under this object once per value, opens each clone and tilts some of them. FadeCard
 * later fades every card created so far.
 */
using UnityEngine;
using System.Collections.Generic;

public class TienLenCardPlaying : MonoBehaviour
{
	[SerializeField]
	GameObject
		Card;
	[SerializeField]
	List<GameObject> ListCard = new List<GameObject> ();

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// Sets the card playing.
	/// </summary>
	/// <param name="cardsValue">Cards value.</param>
	public void setCardPlaying (string cardsValue)
	{
		string[] delimiter = new string[1] { "#" };
		// Empty pieces are dropped, so "#a#b" and "a#b" both give two cards.
		string[] cardPlaying = cardsValue.Split (delimiter, System.StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < cardPlaying.Length; i++) {
			GameObject card = Instantiate (Card, Card.transform.position, Quaternion.identity);
			card.transform.SetParent (this.gameObject.transform);
			card.SetActive (true);
			card.GetComponent<CardController> ().OpenCard (cardPlaying [i]);
			// Scale is reset after reparenting so that each clone shows at unit size under this
			// object.
			card.transform.localScale = new Vector3 (1, 1, 1);
			// ListCard is only appended to here, so FadeCard also reaches cards from earlier
			// calls.
			ListCard.Add (card);
			// The first card tilts 10 degrees, each later even index tilts -10, and odd indexes
			// stay upright, so five cards give 10, 0, -10, 0, -10.
			if (i == 0) {
				TweenRotation tween = TweenRotation.Begin (card, 0.2f, Quaternion.Euler (new Vector3 (0f, 0f, 10f)));
				tween.onFinished.Clear ();
			} else if (i > 0 && i % 2 == 0) {
				TweenRotation tween = TweenRotation.Begin (card, 0.2f, Quaternion.Euler (new Vector3 (0f, 0f, -10f)));
				tween.onFinished.Clear ();
			}
		}
	}

	/// <summary>
	/// Fades the card.
	/// </summary>
	public void FadeCard ()
	{
		for (int i = 0; i < ListCard.Count; i++) {
			GameObject card = ListCard [i];
			card.GetComponent<CardController> ().FadeCard ();
		}
	}
}
