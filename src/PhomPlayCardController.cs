/*
 * Lays out Phom cards as children of this object in one overlapping horizontal row, with ListCard
 * holding them in the order that sets their x positions. Cards are either cloned from existing
 * card objects, which are then destroyed, or created from a template and opened from '#'-separated
 * card strings. Every placed card gets a 60x90 size, has raycasts turned off and is tweened to its
 * local target position. Removing a card reflows the row through ResortPhomCard. The append and
 * show methods end with ResortListCard, which waits 0.3 s and then re-sorts the row by
 * PhomCardByType.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class PhomPlayCardController : MonoBehaviour {
	[SerializeField]
	public List<GameObject> ListCard=new List<GameObject>();
	/// <summary>
	/// Each card is 60x90, and neighbouring cards sit 0.7 * 60 = 42 units apart, so they overlap.
	/// </summary>
	private float CardHeight=90,Cardwidth=60;
	/// <summary>
	/// Local x of the first slot in a left-aligned row.
	/// </summary>
	private float startX=-90;
	void Start()
	{

	}
	public GameObject AddPlayerCard(GameObject card)
	{
		GameObject Card=UnityEngine.GameObject.Instantiate(card,card.transform.position, Quaternion.identity);
		// The card goes to the next free slot. With 3 cards already in the row: 3 * 60 * 0.7 - 90
		// = 126 - 90 = 36.
		float cardPosx =ListCard.Count*Cardwidth*0.7f+startX;
		Card.transform.SetParent(this.gameObject.transform);
		Card.transform.localScale=new Vector3(1f,1f,1f);
		Vector3 _localCardNewpos = new Vector3(cardPosx, 0, 0);

		RectTransform cardRect = Card.GetComponent<RectTransform> ();
		cardRect.sizeDelta = new Vector2(Cardwidth, CardHeight);
		Card.GetComponent<Image>().raycastTarget =false;
		ListCard.Add(Card);
		TweenPosition _twPos= TweenPosition.Begin(Card,0.2f,_localCardNewpos);
		// Clears any finish callbacks registered on the tween, so none run when this move ends.
		_twPos.onFinished.Clear ();
		// The passed-in card is consumed, and the caller gets the clone back.
		GameObject.Destroy(card);
		return Card;
	}
	public GameObject AddOtherPlayerCard(string card,Vector3 startPos,GameObject cardInstance)
	{
		// The template is activated and placed at startPos in world space, then tweens to the next
		// slot in local space.
		GameObject cardView=GameObject.Instantiate(cardInstance);
		cardView.SetActive(true);
		cardView.transform.SetParent(this.gameObject.transform);
		cardView.transform.localScale=new Vector3(1,1,1);
		cardView.transform.position=startPos;
		cardView.GetComponent<PhomCardController>().OpenCard(card);
		cardView.GetComponent<Image>().raycastTarget =false;

		float cardPosx =ListCard.Count*Cardwidth*0.7f+startX;
		Vector3 _localCardNewpos = new Vector3(cardPosx, 0, 0);

		RectTransform cardRect = cardView.GetComponent<RectTransform> ();
		cardRect.sizeDelta = new Vector2(Cardwidth, CardHeight);
		ListCard.Add(cardView);
		TweenPosition _twPos= TweenPosition.Begin(cardView,0.3f,_localCardNewpos);
		_twPos.onFinished.Clear();

		return cardView;
	}


	/// <summary>
	/// Linear search that returns the first card whose _cardValue text equals value, or null. Each
	/// entry in ListCard must carry a CardController.
	/// </summary>
	public CardController GetCardViewWithValue(string value)
	{
		for(int i=0;i<ListCard.Count;i++)
		{
			GameObject _view=ListCard[i];
			CardController card=_view.GetComponent<CardController>();

			if(card._cardValue.ToString()==value)
			{
				return card;
			}

		}
		return null;
	}
	/// <summary>
	/// Takes the card out of the row without destroying it and hands its GameObject to the caller,
	/// while the remaining cards close the gap.
	/// </summary>
	public GameObject GetCardEatOrMove(string card)
	{
		CardController cardView=GetCardViewWithValue(card);
		if(cardView)
		{
			ListCard.Remove(cardView.gameObject);
			StartCoroutine(ResortPhomCard());
			return cardView.gameObject;

		}
		return null;
	}
	/// <summary>
	/// Re-tweens each remaining card to slot i. The only yield comes after the loop, so all tweens
	/// start within the StartCoroutine call.
	/// </summary>
	IEnumerator ResortPhomCard()
	{
		int i=0;
		while (i < ListCard.Count) 
		{
			var _card = ListCard[i];
			float cardPosx=i*Cardwidth*0.7f+startX;
			Vector3 _localCardNewpos = new Vector3(cardPosx, 0, 0);
			TweenPosition _twPos= TweenPosition.Begin(_card,0.3f,_localCardNewpos);
			_twPos.onFinished.Clear();
			i++;
		}
		yield return true;
	}
	//For MyPlayer
	public void SetPhomCard(List<GameObject> _phomCards)
	{
		ListCard.Clear();
		// Centers the row on mid. With 5 cards mid = 2, giving x = -84, -42, 0, 42, 84. With 4
		// cards mid is also 2, giving -84, -42, 0, 42, so an even count sits one step left.
		int mid=_phomCards.Count/2;
		for(int i=0;i<_phomCards.Count;i++)
		{
			GameObject card=_phomCards[i];
			GameObject Card=UnityEngine.GameObject.Instantiate(card,card.transform.position, Quaternion.identity);
			Vector3 _cardPos =new Vector3((i-mid)*0.7f*Cardwidth,0,0);
			Card.transform.SetParent(this.gameObject.transform);
			Card.transform.localScale=new Vector3(1f,1f,1f);

			RectTransform cardRect = Card.GetComponent<RectTransform> ();
			cardRect.sizeDelta = new Vector2(Cardwidth, CardHeight);
			Card.GetComponent<Image>().raycastTarget =false;
			ListCard.Add(Card);

			// Each new card is drawn above the ones before it.
			Card.transform.SetAsLastSibling();

			// A laid-down meld shows the red border instead of the outline.
			Outline _outline= Card.GetComponent<Outline>();
			_outline.enabled=false;
			Card.GetComponent<PhomCardController>().BoderRed.SetActive(true);

			TweenPosition _twPos= TweenPosition.Begin(Card,0.2f,_cardPos);
			_twPos.onFinished.Clear();
			GameObject.Destroy(card);

		}
	}
	// for other player
	public void SetPhomCardOtherPlayer(string cards,GameObject cardInstance,Vector3 startPos)
	{
		ListCard.Clear();
		string[] stringSeparators = new string[] { "#" };
		// RemoveEmptyEntries drops empty pieces, so "a##b#" yields two cards.
		string[] _listCard=cards.Split(stringSeparators,System.StringSplitOptions.RemoveEmptyEntries);
		// Uses the same centering as SetPhomCard, but the cards come from the template at
		// startPos.
		int mid =_listCard.Length/2;
		for(int i=0;i<_listCard.Length;i++)
		{
			GameObject Card=UnityEngine.GameObject.Instantiate(cardInstance,startPos, Quaternion.identity);
			Card.transform.SetParent(this.gameObject.transform);
			Card.SetActive(true);
			Card.GetComponent<CardController>().OpenCard(_listCard[i]);
			Card.transform.localScale=new Vector3(1f,1f,1f);

			RectTransform cardRect = Card.GetComponent<RectTransform> ();
			cardRect.sizeDelta = new Vector2(Cardwidth, CardHeight);
			Card.GetComponent<Image>().raycastTarget =false;
			Vector3 _cardPos =new Vector3((i-mid)*0.7f*Cardwidth,0,0);
			ListCard.Add(Card);
			Card.transform.SetAsLastSibling();

			Outline _outline= Card.GetComponent<Outline>();
			_outline.enabled=false;
			Card.GetComponent<PhomCardController>().BoderRed.SetActive(true);

			TweenPosition _twPos= TweenPosition.Begin(Card,0.2f,_cardPos);
			_twPos.onFinished.Clear();

		}

	}
	public void SetPhomGuiCardOtherPlayer(string cards,GameObject cardInstance,Vector3 startPos)
	{
		string[] stringSeparators = new string[] { "#" };
		string[] _listCard=cards.Split(stringSeparators,System.StringSplitOptions.RemoveEmptyEntries);
		// New cards continue right of the current last card, so ListCard must not be empty. Its
		// position is read as it stands now.
		GameObject _gameObject=ListCard[ListCard.Count-1];
		float _firstPos=_gameObject.transform.localPosition.x;
		for(int i=0;i<_listCard.Length;i++)
		{
			GameObject Card=UnityEngine.GameObject.Instantiate(cardInstance,startPos, Quaternion.identity);
			Card.transform.SetParent(this.gameObject.transform);
			Card.SetActive(true);
			Card.GetComponent<CardController>().OpenCard(_listCard[i]);
			Card.transform.localScale=new Vector3(1f,1f,1f);

			RectTransform cardRect = Card.GetComponent<RectTransform> ();
			cardRect.sizeDelta = new Vector2(Cardwidth, CardHeight);
			Card.GetComponent<Image>().raycastTarget =false;
			// If the last card is at x = 36, new cards go to 78, 120 and so on, each with a yellow
			// border.
			Vector3 _cardPos =new Vector3(_firstPos+(i+1)*0.7f*Cardwidth,0,0);
			ListCard.Add(Card);
			Card.transform.SetAsLastSibling();

			Outline _outline= Card.GetComponent<Outline>();
			_outline.enabled=false;
			Card.GetComponent<PhomCardController>().BoderYellow.SetActive(true);

			TweenPosition _twPos= TweenPosition.Begin(Card,0.2f,_cardPos);
			_twPos.onFinished.Clear();

		}
		// The 0.3 s wait in ResortListCard outlasts these 0.2 s tweens before the row is
		// re-sorted.
		StartCoroutine(ResortListCard());
	}

	public void AddPhomGuiCard(List<GameObject> _phomCards)
	{
		GameObject _gameObject=ListCard[ListCard.Count-1];
		float _firstPos=_gameObject.transform.localPosition.x;
		for(int i=0;i<_phomCards.Count;i++)
		{
			GameObject card=_phomCards[i];
			GameObject Card=UnityEngine.GameObject.Instantiate(card,card.transform.position, Quaternion.identity);
			Vector3 _cardPos =new Vector3(_firstPos+(i+1)*0.7f*Cardwidth,0,0);
			Card.transform.SetParent(this.gameObject.transform);
			Card.transform.localScale=new Vector3(1f,1f,1f);

			RectTransform cardRect = Card.GetComponent<RectTransform> ();
			cardRect.sizeDelta = new Vector2(Cardwidth, CardHeight);
			Card.GetComponent<Image>().raycastTarget =false;
			ListCard.Add(Card);

			Card.transform.SetAsLastSibling();

			Outline _outline= Card.GetComponent<Outline>();
			_outline.enabled=false;
			Card.GetComponent<PhomCardController>().BoderYellow.SetActive(true);

			TweenPosition _twPos= TweenPosition.Begin(Card,0.2f,_cardPos);
			_twPos.onFinished.Clear();
			GameObject.Destroy(card);

		}
		StartCoroutine(ResortListCard());
	}
	/// <summary>
	/// Destroys every child of this object, including any that are not in ListCard.
	/// </summary>
	public void ResetCards()
	{
		ListCard.Clear();
		foreach (Transform child in this.gameObject.transform) {
			GameObject.Destroy(child.gameObject);
		}
	}
	/// <summary>
	/// Sorts ascending by PhomCardByType, then gives slot i to ListCard[Count-1-i], so the highest
	/// key goes leftmost. For keys 1, 2, 3, key 3 lands at -90, key 2 at -48 and key 1 at -6. The
	/// rightmost card is drawn on top, and each slot is stored in _onHandPos.
	/// </summary>
	IEnumerator ResortListCard()
	{
		yield return new WaitForSeconds(0.3f);
		ListCard=ListCard.OrderBy(o=>o.GetComponent<PhomCardController>().PhomCardByType()).ToList();
		int i=0;
		while (i < ListCard.Count) 
		{
			float cardPosx=i*Cardwidth*0.7f+startX;
			var cardView = ListCard[ListCard.Count-1-i];
			Vector3  _cardPos = new Vector3(cardPosx, 0, 0);
			TweenPosition _twPos= TweenPosition.Begin(cardView,0.15f,_cardPos);
			_twPos.onFinished.Clear();

			cardView.transform.SetAsLastSibling();
			cardView.GetComponent<CardController>()._onHandPos=_cardPos;
			i++;
		}
		yield return true;
	}
	public void ShowPlayCard(string cards, GameObject cardInstance, bool isEat)
	{
		ListCard.Clear ();
		string[] stringSeparators = new string[] { "#" };
		string[] _listCard = cards.Split (stringSeparators, System.StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < _listCard.Length; i++) {
			// All cards start stacked at the origin. ResortListCard then spreads them out, and the
			// red border shows only when isEat is true.
			GameObject Card = UnityEngine.GameObject.Instantiate (cardInstance, new Vector3(0,0,0), Quaternion.identity);
			Card.transform.SetParent (this.gameObject.transform);
			Card.SetActive (true);
			Card.GetComponent<CardController> ().OpenCard (_listCard [i]);
			Card.transform.localScale = new Vector3 (1, 1, 1);

			RectTransform cardRect = Card.GetComponent<RectTransform> ();
			cardRect.sizeDelta = new Vector2 (Cardwidth, CardHeight);
			Card.GetComponent<Image> ().raycastTarget = false;
			Vector3 _cardPos = new Vector3 (0, 0, 0);
			ListCard.Add (Card);
			Card.transform.SetAsLastSibling ();

			Outline _outline = Card.GetComponent<Outline> ();
			_outline.enabled = false;
			Card.GetComponent<PhomCardController> ().BoderRed.SetActive ( isEat);

			TweenPosition _twPos = TweenPosition.Begin (Card, 0.2f, _cardPos);
			_twPos.onFinished.Clear ();

		}
		StartCoroutine(ResortListCard());
	}
}
