/*
 * Drives one seat at a card table: InGame fills the name, money, avatar and owner and ready
 * markers from a UserModel, and OutGame clears the seat and hides it. The chat, win and lose
 * pieces stay active and are shown or hidden only by scale and alpha tweens that grow in, wait,
 * then shrink out. Avatars are downloaded once, cut to a centred circle, and kept in a cache
 * shared by every seat. Drawn cards sit under CardsDraw until they are passed to the hand's
 * CardLayout and then destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CardPlayer : MonoBehaviour {

	public GameObject MyCards;
	public GameObject CardsDraw;
	public GameObject CardsNhan;
	public GameObject CardsAn;
	[HideInInspector]
	public CardLayout cardLayout;
	[HideInInspector]
	public CardLayout cardsNhanLayout;
	[HideInInspector]
	public CardLayout cardsAnLayout;

	[HideInInspector]
	public int Id = -1995;
	[HideInInspector]
	public bool IsObserve;
	public GameObject User;
	public Image Avatar;
	public Text UserName;
	public Text Money;
	public GameObject ImgCrown;
	public GameObject ImgReady;
	public GameObject TimeLeft;
	public GameObject BoxChat;
	public GameObject EmojiChat;
	public Text TextChat;
	public GameObject Win;
	public GameObject Lose;
	public Image BgWin;
	public Image WinImg;
	public Image LoseImg;
	public Text WinMoney;
	public Text LoseMoney;

	private readonly object _locker = new object();
	/// <summary>
	/// Static, so every seat reuses a sprite already built for the same avatar URL.
	/// </summary>
	private static Dictionary<string, Sprite> CacheAvatar = new Dictionary<string, Sprite>();

	void Awake() {
		cardLayout = MyCards.GetComponent<CardLayout>();
		if (CardsNhan != null) {
			cardsNhanLayout = CardsNhan.GetComponent<CardLayout>();
		}

		if (CardsAn != null) {
			cardsAnLayout = CardsAn.GetComponent<CardLayout>();
		}
		// Chat bubbles and banners stay active but start at zero scale, so a later scale tween is
		// enough to show them.
		User.SetActive(false);
		BoxChat.SetActive(true);
		BoxChat.transform.localScale = new Vector3(0, 0, 1);
		EmojiChat.SetActive(true);
		EmojiChat.transform.localScale = new Vector3(0, 0, 1);
		Win.SetActive(true);
		Lose.SetActive(true);
	}

	void Start() {

	}

	void Update() {

	}

	public void InGame(UserModel userData) {
		this.Id = userData.Uid;
		IsObserve = userData.IsObserve;
		User.SetActive(true);
		if (userData.Avatar != null) {
			string urlAvatar = MPHelper.GetAvatarUrl(userData.Avatar);
			Avatar.gameObject.SetActive(true);
			// On a cache miss the download runs as a coroutine, and the Avatar keeps its previous
			// sprite until it finishes.
			if (CacheAvatar.ContainsKey(urlAvatar)) {
				Avatar.sprite = CacheAvatar[urlAvatar];
			} else {
				StartCoroutine(setAvatar(urlAvatar));
			}
		} else {
			Avatar.gameObject.SetActive(false);
		}
		UserName.text = userData.UserName;
		Money.text = MPHelper.FormatMoney(userData.Money);
		ImgCrown.SetActive(userData.Owner);
		ImgReady.SetActive(userData.Ready);
	}

	public void OutGame() {
		this.Id = -1995;
		UserName.text = string.Empty;
		// ResetUI relies on cardLayout, so Awake must have run first.
		ResetUI();
		User.SetActive(false);
	}

	public void ResetUI() {
		destroyAllCardsDraw();
		cardLayout.DestroyAllCards();
		CountingDown(false, 20f);
		ShowChat(false, string.Empty, 5f);
	}

	/// <summary>
	/// Starting fills the timer fully and tweens it to empty over duration; stopping only sets the
	/// existing tween's start value to 0, matching the end value that Begin gave it.
	/// </summary>
	public void CountingDown(bool isStart, float duration) {
		if (isStart) {
			TimeLeft.GetComponent<Image>().fillAmount = 1;
			TweenFillAmount.Begin(TimeLeft, duration, 0f);
		} else {
			TweenFillAmount twFA = TimeLeft.GetComponent<TweenFillAmount>();
			if (twFA != null) {
				twFA.from = 0;
			}
		}
	}

	/// <summary>
	/// Text that checkEmojiChat accepts is loaded as an emoticon sprite named by that text;
	/// anything else goes into the text bubble.
	/// </summary>
	public void ShowChat(bool isShow, string text, float duration) {
		if (isShow) {
			GameObject Chat;
			if (MPHelper.checkEmojiChat(text)) {
				EmojiChat.GetComponent<Image>().sprite = Resources.Load<Sprite>("DoThanh/Emoticon/" + text);
				Chat = EmojiChat;
			} else {
				TextChat.text = text;
				Chat = BoxChat;
			}
			// Total time equals duration: with duration 5 the bubble grows for 0.5s, waits 4.2s,
			// then shrinks for 0.3s.
			TweenScale twS = TweenScale.Begin(Chat, 0.5f, new Vector3(1, 1, 1));
			twS.delay = 0f;
			twS.SetOnFinished(delegate {
				twS = TweenScale.Begin(Chat, 0.3f, new Vector3(0, 0, 1));
				twS.delay = duration - 0.8f;
				// Clearing stops the finished handler from firing again after the shrink tween.
				twS.onFinished.Clear();
			});
		} else {
			TweenScale twS = BoxChat.GetComponent<TweenScale>();
			if (twS != null) {
				// Hiding pins the tween at zero scale and drops the pending shrink callback, so a
				// bubble that is mid-show cannot reappear.
				twS.from = twS.to = new Vector3(0, 0, 1);
				twS.onFinished.Clear();
			}
			twS = EmojiChat.GetComponent<TweenScale>();
			if (twS != null) {
				twS.from = twS.to = new Vector3(0, 0, 1);
				twS.onFinished.Clear();
			}
		}
	}

	public void ShowWin(bool isShow, float duration) {
		if (isShow) {
			TweenAlpha TwA = TweenAlpha.Begin(Win, 0.5f, 1);
			TwA.delay = 0f;
			TwA.SetOnFinished(delegate {
				TwA = TweenAlpha.Begin(Win, 0.3f, 0f);
				TwA.delay = duration - 0.8f;
				TwA.onFinished.Clear();
	        });

			// The banner's first child is stretched from zero width while Win fades in, and both
			// use the same 0.5s + (duration − 0.8s) + 0.3s timing.
			TweenScale TwS = TweenScale.Begin(Win.transform.GetChild(0).gameObject, 0.5f, new Vector3(1, 1, 1));
			TwS.delay = 0f;
			TwS.SetOnFinished(delegate {
				TwS = TweenScale.Begin(Win.transform.GetChild(0).gameObject, 0.3f, new Vector3(0, 1, 1));
				TwS.delay = duration - 0.8f;
				TwS.onFinished.Clear();
			});

		} else {
			TweenAlpha twA = Win.GetComponent<TweenAlpha>();
			if (twA != null) {
				twA.from = twA.to = 0f;
				twA.onFinished.Clear();
			}

			TweenScale twS = Win.transform.GetChild(0).gameObject.GetComponent<TweenScale>();
			if (twS != null) {
				twS.from = twS.to = new Vector3(0, 1, 1);
				twS.onFinished.Clear();
			}
		}
	}

	public void ShowLose(bool isShow, float duration) {
		if (isShow) {
			TweenScale twS = TweenScale.Begin(Lose, 0.5f, new Vector3(1, 1, 1));
			twS.delay = 0f;
			twS.SetOnFinished(delegate {
				twS = TweenScale.Begin(Lose, 0.3f, new Vector3(0, 1, 1));
				twS.delay = duration - 0.8f;
				twS.onFinished.Clear();
			});
		} else {
			TweenScale twS = Lose.GetComponent<TweenScale>();
			if (twS != null) {
				twS.from = twS.to = new Vector3(0, 1, 1);
				twS.onFinished.Clear();
			}
		}
	}

	/// <summary>
	/// Ranks 1 to 4 and 100 and 101 each have a sprite; any other rank gets the same sprite as rank
	/// 4.
	/// </summary>
	public static Sprite GetSpriteByRank(int rank) {
		switch (rank) {
		case 1:
			return Resources.Load<Sprite>("Image/EndGame/img_nhat");
		case 2:
			return Resources.Load<Sprite>("Image/EndGame/img_nhi");
		case 3:
			return Resources.Load<Sprite>("Image/EndGame/img_ba");
		case 4:
			return Resources.Load<Sprite>("Image/EndGame/img_bet");
		case 100:
			return Resources.Load<Sprite>("DoThanh/Poker/thang_trang");
		case 101:
			return Resources.Load<Sprite>("DoThanh/Poker/cong");
		default:
			return Resources.Load<Sprite>("Image/EndGame/img_bet");
		}
	}

	public List<GameObject> GetCardsDraw() {
		return CardLayout.GetCards(this.CardsDraw.transform, -1);
	}

	public void destroyCardDraw(GameObject cardDraw) {
		Destroy(cardDraw);
	}

	public void destroyAllCardsDraw() {
		foreach (Transform child in this.CardsDraw.transform) {
			destroyCardDraw(child.gameObject);
		}
	}

	private IEnumerator setAvatar(string url) {
		int id = Id;
		WWW www = new WWW(url);
		yield return www;
		if (id != Id) yield break;
		// A 200×150 image gives size 150, a circle of radius 75 centred at (75, 75).
		int size = www.texture.width < www.texture.height ? www.texture.width : www.texture.height;
		Texture2D texture = CalculateTexture(size, size, size / 2f, size / 2f, size / 2f, www.texture);
		Avatar.sprite = Sprite.Create(texture, new Rect(0, 0, size, size), new Vector2(0.5f, 0.5f));
		CacheAvatar[url] = Avatar.sprite;
	}

	/// <summary>
	/// Walks the square in row-major order: with w = 100, i = 250 gives row 2 and column 50. With
	/// r = 50 and centre (50, 50), (50−50)² + (2−50)² = 2304 ≤ 2500, so that pixel keeps the
	/// source's pixel in row 2, column 50. Pixels outside the circle become transparent.
	/// </summary>
	Texture2D CalculateTexture(int h, int w, float r, float cx, float cy, Texture2D sourceTex) {
		Color[] source_pix = sourceTex.GetPixels(0, 0, sourceTex.width, sourceTex.height);
		Texture2D texture = new Texture2D(h, w);
		for (int i = 0; i < h*w; i++) {
			int row = Mathf.FloorToInt(i / w);
			int col = Mathf.FloorToInt(i - (row*w));
			if (r*r >= (col-cx)*(col-cx)+(row-cy)*(row-cy)) {
	        	texture.SetPixel(col, row, source_pix[row * sourceTex.width + col]);
			} else {
				texture.SetPixel(col, row, Color.clear);
			}
		}
		texture.Apply();
		return texture;
	}

	public void AddCardsDrawToMyCards() {
		// The children are copied into a list first, so DrawMoreCard2 gets its own collection of
		// the drawn cards.
		List<GameObject> cards = new List<GameObject>();
		foreach (Transform child in this.CardsDraw.transform) {
			cards.Add(child.gameObject);
		}

		StartCoroutine(cardLayout.DrawMoreCard2(cards, CardLayout.GetSprites(cardLayout.Sprites), cardLayout.Sprites));
		foreach (Transform child in this.CardsDraw.transform) {
			Destroy(child.gameObject);
		}
	}

	public void AddCardsDrawToMyCards2() {
		List<GameObject> cardsDraw = GetCardsDraw();
		// DrawMoreOneCard hands each card it finishes to the OnFinish callback, which destroys
		// that drawn card.
		StartCoroutine(cardLayout.DrawMoreOneCard(cardsDraw, CardLayout.GetSprites(cardLayout.Sprites), cardLayout.Sprites, delegate(GameObject cardDraw) {
			Destroy(cardDraw);
		}));
	}

	public void destroyMyCards() {
		MyCards.GetComponent<CardLayout>().DestroyAllCards();
	}

	private static void destroyDrawnCard(GameObject cardDraw) {
		Destroy(cardDraw);
	}
}
