/*
 * Shows a hand-rank label and deals, lays out and reveals card views for one player's hand, on top
 * of OnhandCardController. Card values come in as one '#'-separated string, split with empty
 * entries dropped, so "12#3#" gives two cards. Each Draw or Add wrapper starts a coroutine that
 * copies the template card once per value, adds the copy to the inherited ListCard, and passes the
 * value to its CardController. The Open methods then reveal the cards already in ListCard, and do
 * nothing unless its count equals the number of values given. Layout uses the inherited width and
 * height, which CaculatorCardView refreshes first.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UIWidgets;
public class PokerOnhandCardController:OnhandCardController {
	/// <summary>
	/// Rank codes accepted by updateTypeCard, each mapped to one label sprite under the Win52
	/// resource folder.
	/// </summary>
	public const int CARD_BAI_CAO = 52;
	public const int CARDS_DOI = 53;
	public const int CARDS_HAI_DOI = 54;
	public const int CARDS_BO_BA = 55;
	public const int CARDS_SANH = 56;
	public const int CARDS_DONG_CHAT = 57;
	public const int CARDS_CULU = 58;
	public const int CARDS_TUQUY = 59;
	public const int CARDS_SANH_DONG_CHAT = 60;
	public const int CARDS_SANH_VUA = 61;
	[SerializeField]
	public Image TypeCard;


	/// <summary>
	/// Maps a rank code to a sprite path; any code outside 52–61 leaves the path empty, and the
	/// label image is hidden instead of loaded.
	/// </summary>
	public void updateTypeCard(int type) {
		string path = string.Empty;
		switch (type) {
		case CARD_BAI_CAO:
			path = "Win52/text_bai_cao";
			break;
		case CARDS_DOI:
			path = "Win52/text_doi";
			break;
		case CARDS_HAI_DOI:
			path = "Win52/text_thu";
			break;
		case CARDS_BO_BA:
			path = "Win52/text_sam_co";
			break;
		case CARDS_SANH:
			path = "Win52/text_sanh";
			break;
		case CARDS_DONG_CHAT:
			path = "Win52/text_thung";
			break;
		case CARDS_CULU:
			path = "Win52/text_cu_lu";
			break;
		case CARDS_TUQUY:
			path = "Win52/text_tu_quy";
			break;
		case CARDS_SANH_DONG_CHAT:
			path = "Win52/text_sanh_cung_chat";
			break;
		case CARDS_SANH_VUA:
			path = "Win52/text_sanh_rong";
			break;
		}

		if (path.Length <= 0) {
			this.TypeCard.enabled = false;
		} else {

			// The sprite is loaded from Resources on every call, and the image is enabled before
			// the sprite is assigned.
			Sprite spr = Resources.Load(path, typeof(Sprite)) as Sprite;
			this.TypeCard.enabled = true;
			this.TypeCard.sprite = spr;
		}
	}

	/// <summary>
	/// The coroutine is started and not returned, so the caller cannot wait for the dealing to
	/// finish.
	/// </summary>
	public void DrawCardEndMatch(GameObject card, string cardsValue) {
		StartCoroutine (this.DrawCardPoker (card, cardsValue));
	}

	/// <summary>
	/// Unlike the other dealing coroutines, this one parents each copy to the hierarchy root
	/// instead of this hand, and opens it without animation.
	/// </summary>
	public IEnumerator DrawCardPoker(GameObject card, string cardsValue){
		Debug.Log ("chia bài cho mình: " + cardsValue);
		this.CaculatorCardView ();
		string[] separators = { "#" };
		string[] _cards = cardsValue.Split (separators, StringSplitOptions.RemoveEmptyEntries);
		Debug.Log ("Chia bài: " + _cards);
		for (int i = 0; i < _cards.Length; i++) {
			GameObject cardView = GameObject.Instantiate (card, card.transform.position, Quaternion.identity);
			cardView.transform.SetParent (this.gameObject.transform.root);
			cardView.SetActive (true);
			cardView.transform.localScale = new Vector3 (1, 1, 1);
			cardView.GetComponent<CardController> ().OpenCard (_cards[i]);
			this.ListCard.Add (cardView);
			// Waits 0.1 s between cards, so five cards take about half a second to appear.
			yield return new WaitForSeconds (0.1f);
		}
	}


	/// <summary>
	/// CaculatorCardView runs before the inherited DrawBlindCard3 coroutine starts, so that
	/// coroutine uses the refreshed width and height.
	/// </summary>
	public void DrawBaCayBlindCard(GameObject card,int NumbCard, float spacing){
		this.CaculatorCardView ();
		StartCoroutine (DrawBlindCard3 (card, NumbCard, spacing));
	}


	public void DrawCardAndOpen(GameObject card, string cardsValue){
		this.CaculatorCardView ();
		StartCoroutine (DrawCardAndOpen2 (card, cardsValue));
	}

	/// <summary>
	/// CaculatorCardView runs in both the wrapper and this coroutine. Cards are parented to this
	/// hand, made unclickable, and opened with animation.
	/// </summary>
	public IEnumerator DrawCardAndOpen2(GameObject card, string cardsValue){
		this.CaculatorCardView ();
		string[] separators = { "#" };
		string[] _cards = cardsValue.Split (separators, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < _cards.Length; i++) {
			GameObject cardView = GameObject.Instantiate (card, card.transform.position, Quaternion.identity);
			cardView.transform.SetParent (this.gameObject.transform);
			cardView.SetActive (true);
			cardView.GetComponent<Image> ().raycastTarget = false;
			cardView.transform.localScale = new Vector3 (1, 1, 1);
			this.ListCard.Add (cardView);
			cardView.GetComponent<CardController> ().OpenCardWithAnimation (_cards[i]);
			yield return new WaitForSeconds (0.1f);
		}
	}



	/// <summary>
	/// Chia bài cho dealer
	/// </summary>
	/// <param name="card">Card.</param>
	/// <param name="cardsValue">Cards value.</param>
	/// <param name="spacing">Spacing.</param>
	public void DrawCardBacayDealer(GameObject card, string cardsValue, float spacing,bool select,float angel){
		StartCoroutine (DrawCardBacayDealer2 (card, cardsValue,spacing,select,angel));
	}

	/// <summary>
	/// Deals a three-card fan anchored at the left middle of this hand. The first card is turned by
	/// +angel, the third by -angel, and any other card stays upright; select sets whether the cards
	/// take pointer input.
	/// </summary>
	public IEnumerator DrawCardBacayDealer2(GameObject card, string cardsValue, float spacing, bool select , float angel){
		Debug.Log ("chia bài cho mình: " + cardsValue);
		this.CaculatorCardView ();
		string[] separators = { "#" };
		string[] _cards = cardsValue.Split (separators, StringSplitOptions.RemoveEmptyEntries);
		Debug.Log ("Chia bài: " + _cards);
		float _width = width;
		float _height = height;
		for (int i = 0; i < _cards.Length; i++) {
			GameObject cardView = GameObject.Instantiate (card, card.transform.position, Quaternion.identity);
			cardView.SetActive (true);
			cardView.GetComponent<Image> ().raycastTarget = select;
			RectTransform _rectCard = cardView.GetComponent<RectTransform> ();
			_rectCard.anchorMin = new Vector2 (0f, 0.5f);
			_rectCard.anchorMax = new Vector2 (0f, 0.5f);
			_rectCard.localScale = new Vector3 (1, 1, 1);
			cardView.AddComponent<Draggable>();
			if (i == 0) {
				cardView.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0,angel));
			} else if (i == 2) {
				cardView.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, -angel));
			}
			this.ListCard.Add (cardView);
			cardView.transform.SetParent (this.gameObject.transform);
			// Card i is centred at i*spacing*width + width/2; with width 100 and spacing 0.5 the
			// centres are 50, 100 and 150.
			Vector3 _cardPos = new Vector3(i * spacing * _width + (_width / 2f) , 0f, 0f);
			cardView.transform.localScale = new Vector3 (1, 1, 1);
			cardView.GetComponent<CardController> ().DrawCardToHand2 (new Vector2 (_width, _height), _cards[i], i, this.gameObject, _cardPos);
			// A zero-second wait still yields, so the cards arrive on separate frames rather than
			// all at once.
			yield return new WaitForSeconds (0);
		}
	}



	/// <summary>
	/// Reveals the cards already dealt, in place. Each card is shown, made clickable, straightened,
	/// sized to width by height, snapped to the same x as DrawCardBacayDealer2, and opened with
	/// animation. The count check guards the whole loop even without braces.
	/// </summary>
	public void OpenCardBacayWhenCall(string cards, float spacing){
		string[] separators = { "#" };
		string[] _cards = cards.Split (separators, StringSplitOptions.RemoveEmptyEntries);
		float _width = width;
		float _height = height;
		if(this.ListCard.Count == _cards.Length)
		for (int i = 0; i < this.ListCard.Count; i++) {
				GameObject cardView = this.ListCard [i];
				cardView.SetActive (true);
				cardView.GetComponent<Image> ().raycastTarget = true;
				RectTransform _rectCard = cardView.GetComponent<RectTransform> ();
				_rectCard.anchorMin = new Vector2 (0f, 0.5f);
				_rectCard.anchorMax = new Vector2 (0f, 0.5f);
				cardView.transform.SetParent (this.gameObject.transform);
				cardView.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0,0));
				RectTransform _rectCardSize = cardView.GetComponent<RectTransform> ();
				_rectCardSize.sizeDelta = new Vector2 (_width, _height);
				// The tween's onFinished is cleared so that no callback left from an earlier use
				// fires.
				TweenTransform _xByTransform = TweenTransform.Begin(cardView, 0.1f,cardView.transform,_rectCardSize);
				_xByTransform.onFinished.Clear();
				Vector3 _cardPos = new Vector3(i * spacing * _width + (_width / 2f) , 0f, 0f);
				cardView.transform.localPosition = _cardPos;
				cardView.AddComponent<Draggable>();
				cardView.GetComponent<CardController>().OpenCardWithAnimation(_cards[i]);
		}
	}

	/// <summary>
	/// End-of-round reveal: each card opens, then tweens over 0.4 s to its fan position rather than
	/// snapping there. Rotation and size are left as they were.
	/// </summary>
	public void OpenCardBacayEndGame(string cards, float spacing){
		string[] separators = { "#" };
		string[] _cards = cards.Split (separators, StringSplitOptions.RemoveEmptyEntries);
		float _width = width;
		if(this.ListCard.Count == _cards.Length)
			for (int i = 0; i < this.ListCard.Count; i++) {
				GameObject cardView = this.ListCard [i];
				cardView.GetComponent<CardController>().OpenCardWithAnimation(_cards[i]);
				Vector3 _cardPos = new Vector3(i * spacing * _width + (_width / 2f) , 0f, 0f);
				TweenPosition pos = TweenPosition.Begin(cardView,0.4f,_cardPos);
				pos.onFinished.Clear();
			}
	}


	public void PokerAddNewCard(GameObject card, string cardsValue, float spacing){
		StartCoroutine (PokerAddNewCard2 (card, cardsValue,spacing));
	}	


	/// <summary>
	/// Appends new cards after the ones already held. heldCount is read before any Add so the
	/// positions continue on; unlike the fan layout there is no width/2 offset. With two held,
	/// spacing 0.5 and width 100, the first new card sits at x = 100.
	/// </summary>
	public IEnumerator PokerAddNewCard2(GameObject card, string cardsValue, float spacing){
		Debug.Log ("chia bài cho mình: " + cardsValue);
		this.CaculatorCardView ();
		string[] separators = { "#" };
		string[] _cards = cardsValue.Split (separators, StringSplitOptions.RemoveEmptyEntries);
		int heldCount = this.ListCard.Count;
		for (int i = 0; i < _cards.Length; i++) {
			GameObject cardView = GameObject.Instantiate (card, card.transform.position, Quaternion.identity);
			cardView.transform.SetParent (this.gameObject.transform);
			cardView.SetActive (true);
			cardView.GetComponent<Image> ().raycastTarget = false;
			RectTransform _rectCard = cardView.GetComponent<RectTransform> ();
			_rectCard.anchorMin = new Vector2 (0f, 0.5f);
			_rectCard.anchorMax = new Vector2 (0f, 0.5f);
			_rectCard.localScale = new Vector3 (1, 1, 1);
			this.ListCard.Add (cardView);
			Vector3 _cardPos = new Vector3((heldCount + i) * spacing * this.width , 0f, 0f);
			// The index passed is i, so it counts only the newly added cards, from 0.
			cardView.GetComponent<CardController> ().DrawCardToHand2 (new Vector2 (width, height), _cards[i], i, this.gameObject,_cardPos);
			yield return new WaitForSeconds (0.1f);
		}
	}

	/// <summary>
	/// Straightens each held card, scales it by scale on x and y, and opens it with animation; a
	/// count mismatch skips everything.
	/// </summary>
	public void OpenCardEndGameScale(string cards, float scale){
		string[] separators = { "#" };
		string[] _cards = cards.Split (separators, StringSplitOptions.RemoveEmptyEntries);
		if(this.ListCard.Count == _cards.Length)
			for (int i = 0; i < this.ListCard.Count; i++) {
				GameObject cardView = this.ListCard [i];
				cardView.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0,0));
				RectTransform _rectCard = cardView.GetComponent<RectTransform> ();
				_rectCard.localScale =  new Vector3 (scale, scale, 1);
				cardView.GetComponent<CardController>().OpenCardWithAnimation(_cards[i]);
			}
	}

}
