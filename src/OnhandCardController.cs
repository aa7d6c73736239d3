/*
 * Keeps one player's on-hand cards as a list of card objects whose order is the order on screen,
 * and lays them out from a card size worked out once from this object's rectangle. The deal
 * coroutines create card objects from a template, parent them here, append them to ListCard and
 * hand each a target position through CardController. Later calls look cards up by value, then
 * select, remove, highlight, fade, reorder or swap them, and re-lay the rest through
 * ResortListCard. The static IsChiaBai flag is raised while a deal runs, and the sort and
 * meld-update paths wait on it or back off. The Phom paths also keep listCardEat, the values
 * marked as taken, which decides which meld cards get a red border.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
public class OnhandCardController : MonoBehaviour
{
    [SerializeField]
    private bool IsVertical;

    [SerializeField]
    private bool IsInteractive = true;
    [SerializeField]
    public int MaxCard = 8;
    /// <summary>
    /// Only CheckSwapCard takes this lock.
    /// </summary>
    private readonly object _locker = new object();

    /// <summary>
    /// Base card height and width (100 by 70) set only the aspect ratio; the real size goes into
    /// height and width.
    /// </summary>
    private float CardHeight = 100;

    private float Cardwidth = 70;
    /// <summary>
    /// Computed card size, filled in by CaculatorCardView; zero means not computed yet.
    /// </summary>
    public float height;
    public float width;
    /// <summary>
    /// Display order of the hand: the layout coroutines place ListCard[0] leftmost (or topmost) and
    /// the sort methods reorder this list before re-laying it.
    /// </summary>
    [SerializeField]
    public List<GameObject> ListCard = new List<GameObject>();

    /// <summary>
    /// Middle index used by the layout coroutines so the hand is centred on this object.
    /// </summary>
    private int _center;

    /// <summary>
    /// Only its parity matters: odd sorts by type and even sorts by value; ResortListCardPlayer and
    /// ResortListCardPhom increment it before they sort, so a first call from the start value 1
    /// sorts by value.
    /// </summary>
    [SerializeField]
    public int SortCardType = 1;
    /// <summary>
    /// Values of cards marked as taken in Phom; CheckEatCard treats any value in here as not
    /// eligible for the red meld border.
    /// </summary>
    public List<int> listCardEat = new List<int>();
    /// <summary>
    /// Static, so it is shared by every instance: true while DrawCard or PhomAddNewCard is dealing,
    /// and the sort methods return early and UpdatePhomCard waits while it is set.
    /// </summary>
    public static bool IsChiaBai = false;
    public void setIsInteractive(bool data)
    {
        IsInteractive = data;
    }

    /// <summary>
    /// Works out the card size once and caches it, so later calls return at once. Vertical: a
    /// 600-high rect with MaxCard 8 gives height 75 (never under 60) and width 70 × 75/100 = 52.5.
    /// Horizontal: MaxCard is first capped at 8, then a 560-wide rect gives width 70 and height
    /// 100.
    /// </summary>
    public void CaculatorCardView()
    {
        RectTransform _rect = gameObject.GetComponent<RectTransform>();

        if(IsVertical)
        {
            // A size already computed is kept even if the rectangle has since changed.
            if (height > 0)
            {
                return;
            }
            height = _rect.sizeDelta.y / MaxCard;
            if(height < 60)
            {
                height = 60;
            }
            width = Cardwidth * (height/CardHeight);
            Debug.Log("card size IsVertical : " + width + "  " + height);
        }
        else
        {
            if (width > 0)
            {
                return;
            }
            if(MaxCard > 8)
            {
                MaxCard = 8;
            }
            width = _rect.sizeDelta.x / MaxCard;
            height = CardHeight * (width / Cardwidth);
            Debug.Log("card size: " + width + "  " + height);
        }

    }

    /// <summary>
    /// Raises IsChiaBai before the coroutine starts, so a sort request made in the same frame is
    /// already refused.
    /// </summary>
    public void DrawCard(GameObject card, string cardsValue)
    {
        IsChiaBai = true;
        StartCoroutine(DrawCard2(card, cardsValue));
    }

    /// <summary>
    /// Deals face-up cards from a '#'-separated value string, one every 0.1 s, each flying to a
    /// slot centred on the hand; IsChiaBai is cleared one second after the last card.
    /// </summary>
    public IEnumerator DrawCard2(GameObject card, string cardsValue)
    {
        Debug.Log("chia bài cho mình: " + cardsValue);
        CaculatorCardView();
        string[] cards = cardsValue.Split(new char[] { '#' }, System.StringSplitOptions.RemoveEmptyEntries);
        Debug.Log("Chia bài: " + cards.Length);
        // Slots use the index within the string, not the hand count: 13 cards give center 6, so
        // card 0 goes to x = -6 × 0.7 × width and card 12 to +6 × 0.7 × width. A skipped duplicate
        // leaves its slot empty.
        int center = cards.Length / 2;
        for (int i = 0; i < cards.Length; i++)
        {
            // CheckCard skips a value already in the hand, so a repeated deal message does not
            // duplicate a card.
            if (CheckCard(cards[i])) continue;
            GameObject cardView = Instantiate(card, card.transform.position, Quaternion.identity);

            cardView.transform.SetParent(this.gameObject.transform);
            cardView.SetActive(true);
            cardView.GetComponent<Image>().raycastTarget = IsInteractive;
            cardView.transform.localScale = new Vector3(1, 1, 1);
            ListCard.Add(cardView);
            Vector3 _cardPos = new Vector3((i - center) * 0.7f * width, 0, 0);
            cardView.GetComponent<CardController>().DrawCardToHand2(new Vector2(width, height), cards[i], i, this.gameObject, _cardPos);
            

            yield return new WaitForSeconds(0.1f);
        }
        yield return new WaitForSeconds(1.0f);
        IsChiaBai = false;
    }

    public void DrawXitoCard(GameObject card, string cardsValue)
    {
        StartCoroutine(DrawXitoCard2(card, cardsValue));
    }

    /// <summary>
    /// Adds cards one after another in a row; the position comes from the hand size after adding,
    /// so hand sizes 1, 2, 3 give x = -1.4, -0.7, 0 times width.
    /// </summary>
    public IEnumerator DrawXitoCard2(GameObject card, string cardsValue)
    {
        Debug.Log("chia bài cho mình: " + cardsValue);
        CaculatorCardView();
        string[] cards = cardsValue.Split(new char[] { '#' }, System.StringSplitOptions.RemoveEmptyEntries);
        Debug.Log("Chia bài: " + cards);
        for (int i = 0; i < cards.Length; i++)
        {
            if (CheckCard(cards[i])) continue;
            GameObject cardView = Instantiate(card, card.transform.position, Quaternion.identity);

            cardView.transform.SetParent(this.gameObject.transform);
            cardView.SetActive(true);
            cardView.GetComponent<Image>().raycastTarget = IsInteractive;
            cardView.transform.localScale = new Vector3(1, 1, 1);
            ListCard.Add(cardView);
            Vector3 _cardPos = new Vector3((ListCard.Count - 3) * 0.7f * width, 0, 0);
            cardView.GetComponent<CardController>().DrawCardToHand2(new Vector2(width, height), cards[i], i, this.gameObject, _cardPos);
            yield return new WaitForSeconds(0.1f);
        }
    }

    public void DrawLiengCard(GameObject card, string cardsValue)
    {
        StartCoroutine(DrawLiengCard2(card, cardsValue));
    }

    /// <summary>
    /// Deals cards in a three-card fan: card 0 is tilted +10 degrees and card 2 -10 degrees, with
    /// card 1 upright, and positions follow the same hand-size rule as DrawXitoCard2.
    /// </summary>
    public IEnumerator DrawLiengCard2(GameObject card, string cardsValue)
    {
        Debug.Log("chia bài cho mình: " + cardsValue);
        CaculatorCardView();
        string[] cards = cardsValue.Split(new char[] { '#' }, System.StringSplitOptions.RemoveEmptyEntries);
        Debug.Log("Chia bài: " + cards);
        // This sets the shared _center, which ResortListCard later overwrites from the hand size.
        _center = cards.Length / 2;
        for (int i = 0; i < cards.Length; i++)
        {
            if (CheckCard(cards[i])) continue;
            GameObject cardView = Instantiate(card, card.transform.position, Quaternion.identity);

            cardView.transform.SetParent(this.gameObject.transform);
            cardView.SetActive(true);
            cardView.transform.localScale = new Vector3(1, 1, 1);
            cardView.GetComponent<Image>().raycastTarget = IsInteractive;
            ListCard.Add(cardView);
            if (i == 0)
            {
                cardView.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 10));
            }else if(i == 2)
            {
                cardView.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -10));
            }
            Vector3 _cardPos = new Vector3((ListCard.Count - 3) * 0.7f * width, 0, 0);
            cardView.GetComponent<CardController>().DrawCardToHand2(new Vector2(width, height), cards[i], i, this.gameObject, _cardPos);
            yield return new WaitForSeconds(0.1f);
        }
    }

    public void XiToAddNewCard(GameObject card, string cardsValue)
    {
        StartCoroutine(XiToAddNewCard2(card, cardsValue));
    }

    /// <summary>
    /// Adds newly dealt cards after those already held, using the same hand-size rule for x, so a
    /// fourth card lands at x = 0.7 × width.
    /// </summary>
    public IEnumerator XiToAddNewCard2(GameObject card, string cardsValue)
    {
        Debug.Log("chia bài cho mình: " + cardsValue);
        CaculatorCardView();
        string[] cards = cardsValue.Split(new char[] { '#' }, System.StringSplitOptions.RemoveEmptyEntries);
        Debug.Log("Chia bài: " + cards);
        for (int i = 0; i < cards.Length; i++)
        {
            if (CheckCard(cards[i])) continue;
            GameObject cardView = Instantiate(card, card.transform.position, Quaternion.identity);

            cardView.transform.SetParent(this.gameObject.transform);
            cardView.SetActive(true);
            cardView.GetComponent<Image>().raycastTarget = IsInteractive;
            cardView.transform.localScale = new Vector3(1, 1, 1);
            ListCard.Add(cardView);
            Vector3 _cardPos = new Vector3((ListCard.Count - 3) * 0.7f * width, 0, 0);
            cardView.GetComponent<CardController>().DrawCardToHand2(new Vector2(width, height), cards[i], i, this.gameObject, _cardPos);
            yield return new WaitForSeconds(0.1f);
        }
    }
    /// <summary>
    /// Face-down deal: cards are created with value "-1", and the size is computed before the
    /// coroutine starts.
    /// </summary>
    public void DrawBlindCard(GameObject card, int NumbCard)
    {
        CaculatorCardView();
        StartCoroutine(DrawBlindCard2(card, NumbCard));
    }

    /// <summary>
    /// Position is left to CardController.DrawCardToHand, which receives only the hand and the
    /// size.
    /// </summary>
    public IEnumerator DrawBlindCard2(GameObject card, int NumbCard)
    {
        for (int i = 0; i < NumbCard; i++)
        {
            GameObject cardView = Instantiate(card, card.transform.position, Quaternion.identity);
            cardView.SetActive(true);
            cardView.GetComponent<Image>().raycastTarget = IsInteractive;
            ListCard.Add(cardView);
            cardView.transform.SetParent(this.gameObject.transform);
            cardView.GetComponent<CardController>().DrawCardToHand(this.gameObject, "-1", new Vector2(width, height));
            cardView.transform.localScale = new Vector3(1, 1, 1);
            yield return new WaitForSeconds(0.1f);
        }
    }

    public void DrawBlindCardTienlen(GameObject card, int NumbCard)
    {
        CaculatorCardView();
        StartCoroutine(DrawBlindCard2(card, NumbCard));
    }

    /// <summary>
    /// Parents each card to the scene root rather than to this object and sets no scale.
    /// </summary>
    public IEnumerator DrawBlindCardTienlen2(GameObject card, int NumbCard)
    {
        for (int i = 0; i < NumbCard; i++)
        {
            GameObject cardView = Instantiate(card, card.transform.position, Quaternion.identity);
            cardView.SetActive(true);
            cardView.GetComponent<Image>().raycastTarget = IsInteractive;
            ListCard.Add(cardView);
            cardView.transform.SetParent(this.gameObject.transform.root);
            cardView.GetComponent<CardController>().DrawCardToHand(this.gameObject, "-1", new Vector2(width, height));
            yield return new WaitForSeconds(0.1f);
        }
    }

    public void DrawLiengBlindCard(GameObject card, int NumbCard)
    {
        CaculatorCardView();
        StartCoroutine(DrawLiengBlindCard2(card, NumbCard));
    }

    /// <summary>
    /// Face-down counterpart of DrawLiengCard2, with the same fan tilt and hand-size positioning.
    /// </summary>
    public IEnumerator DrawLiengBlindCard2(GameObject card, int NumbCard)
    {
        for (int i = 0; i < NumbCard; i++)
        {
            GameObject cardView = Instantiate(card, card.transform.position, Quaternion.identity);
            cardView.SetActive(true);
            cardView.GetComponent<Image>().raycastTarget = IsInteractive;
            ListCard.Add(cardView);
            cardView.transform.SetParent(this.gameObject.transform);
            Vector3 _cardPos = new Vector3((ListCard.Count - 3) * 0.7f * width, 0, 0);
            cardView.transform.localScale = new Vector3(1, 1, 1);
            if (i == 0)
            {
                cardView.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 10));
            }
            else if (i == 2)
            {
                cardView.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -10));
            }
            cardView.GetComponent<CardController>().DrawCardToHand2(new Vector2(width, height), "-1", i, this.gameObject, _cardPos);
            yield return new WaitForSeconds(0.1f);
        }
    }


    /// <summary>
    /// Lays face-down cards left to right from the hand's left edge: anchors are set to left-middle
    /// and x = i × spacing × width + width / 2, so spacing 0.5 and width 70 give 35, 70, 105.
    /// Nothing here computes the size, so width must already be set.
    /// </summary>
    public IEnumerator DrawBlindCard3(GameObject card, int NumbCard, float spacing)
    {
        for (int i = 0; i < NumbCard; i++)
        {
            GameObject cardView = Instantiate(card, card.transform.position, Quaternion.identity);
            cardView.SetActive(true);
            cardView.GetComponent<Image>().raycastTarget = IsInteractive;
            RectTransform _rectCard = cardView.GetComponent<RectTransform>();
            _rectCard.anchorMin = new Vector2(0, 0.5f);
            _rectCard.anchorMax = new Vector2(0, 0.5f);
            _rectCard.localScale = new Vector3(1, 1, 1);
            ListCard.Add(cardView);
            cardView.transform.SetParent(this.gameObject.transform);
            Vector3 _cardPos = new Vector3(i * spacing * width + width / 2, 0, 0);
            cardView.GetComponent<CardController>().DrawCardToHand2(new Vector2(width, height), "-1", i, this.gameObject, _cardPos);
            yield return new WaitForSeconds(0.0f);
        }
    }

    public void DrawXitoBlindCard(GameObject card, int NumbCard)
    {
        CaculatorCardView();
        StartCoroutine(DrawXitoBlindCard2(card, NumbCard));
    }

    /// <summary>
    /// Face-down counterpart of DrawXitoCard2, with x taken from the hand size after each add.
    /// </summary>
    public IEnumerator DrawXitoBlindCard2(GameObject card, int NumbCard)
    {
        for (int i = 0; i < NumbCard; i++)
        {
            GameObject cardView = Instantiate(card, card.transform.position, Quaternion.identity);
            cardView.SetActive(true);
            ListCard.Add(cardView);
            cardView.GetComponent<Image>().raycastTarget = IsInteractive;
            cardView.transform.SetParent(this.gameObject.transform);
            Vector3 _cardPos = new Vector3((ListCard.Count - 3) * 0.7f * width, 0, 0);
            cardView.transform.localScale = new Vector3(1, 1, 1);
            cardView.GetComponent<CardController>().DrawCardToHand2(new Vector2(width, height), "-1", i, this.gameObject, _cardPos);
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Fades a single card: with exactly two cards in hand it fades the first card whose value
    /// differs from cardValue, otherwise the first card whose value equals it. The loop stops after
    /// one fade.
    /// </summary>
    public void OpenCard(string cardValue)
    {
        for (int i = 0; i < ListCard.Count; i++)
        {
            GameObject cardView = ListCard[i];
            if (ListCard.Count == 2)
            {
                CardController _cardController = cardView.GetComponent<CardController>();
                if (_cardController._cardValue != short.Parse(cardValue))
                {
                    _cardController.FadeCard();
                    break;
                }
            }
            else
            {
                CardController _cardController = cardView.GetComponent<CardController>();
                if (_cardController._cardValue == short.Parse(cardValue))
                {
                    _cardController.FadeCard();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Reveals the card at list position cardPlace; an index outside the list does nothing.
    /// </summary>
    public void OpenBlind(int cardPlace, string cardValue)
    {
        for (int i = 0; i < ListCard.Count; i++)
        {
            if (i != cardPlace)
            {
                continue;
            }
            GameObject cardView = ListCard[i];
            CardController _cardController = cardView.GetComponent<CardController>();
            _cardController.OpenCard(cardValue);
            break;
        }
    }

    /// <summary>
    /// Matches by the string form of the stored short, so "05" never matches a card of value 5.
    /// Returns -1 when nothing matches.
    /// </summary>
    public int GetCardIndex(string value)
    {
        for (int i = 0; i < ListCard.Count; i++)
        {
            GameObject cardView = ListCard[i];
            CardController _cardController = cardView.GetComponent<CardController>();
            if (_cardController._cardValue.ToString().Equals(value))
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Same match as GetCardIndex, returning the first matching controller or null.
    /// </summary>
    public CardController GetCardViewWithValue(string value)
    {
        for (int i = 0; i < ListCard.Count; i++)
        {
            GameObject cardView = ListCard[i];
            CardController _cardController = cardView.GetComponent<CardController>();
            if (_cardController._cardValue.ToString().Equals(value))
            {
                return _cardController;
            }
        }
        return null;

    }

    /// <summary>
    /// Highlights every listed value found in the hand; values not held are ignored.
    /// </summary>
    public void ShowForcusCard(string cards)
    {
        string[] _cards = cards.Split(new char[] { '#' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < _cards.Length; i++)
        {
            CardController _cardForcus = GetCardViewWithValue(_cards[i]);
            if (_cardForcus != null)
            {
                _cardForcus.DrawForcusCard();
            }
        }

    }

    /// <summary>
    /// Every listed value is added to listCardEat even when no such card is held; held ones get the
    /// blue border and count as meld cards.
    /// </summary>
    public void PhomShowEatcard(string cards)
    {
        string[] _cards = cards.Split(new char[] { '#' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < _cards.Length; i++)
        {

            listCardEat.Add(short.Parse(_cards[i]));
            CardController _cardForcus = GetCardViewWithValue(_cards[i]);
            if (_cardForcus != null)
            {
                _cardForcus.gameObject.GetComponent<PhomCardController>().BoderBlue.SetActive(true);
                _cardForcus.gameObject.GetComponent<PhomCardController>().IsPhom = true;
            }
        }
    }

    /// <summary>
    /// Collects the held cards for the listed values, removes them from ListCard and passes them to
    /// Destroy, which takes effect at the end of the frame, then re-lays what is left. Values not
    /// held are skipped.
    /// </summary>
    public List<GameObject> GetListCardPlay(string cards)
    {
        string[] _cards = cards.Split(new char[] { '#' }, System.StringSplitOptions.RemoveEmptyEntries);
        List<GameObject> _listCardPlay = new List<GameObject>();
        for (int i = 0; i < _cards.Length; i++)
        {
            CardController _cardController = GetCardViewWithValue(_cards[i]);
            if (_cardController)
            {
                _listCardPlay.Add(_cardController.gameObject);
            }
        }
        for (int i = 0; i < _listCardPlay.Count; i++)
        {
            ListCard.Remove(_listCardPlay[i]);
            Destroy(_listCardPlay[i]);
        }
        StartCoroutine(ResortListCard());
        return _listCardPlay;

    }

    /// <summary>
    /// Joins the selected cards' values with '#' in hand order, such as "5#18", or returns an empty
    /// string when nothing is selected.
    /// </summary>
    public string GetListCardSelect()
    {
        string cardSelect = string.Empty;
        for (int i = 0; i < ListCard.Count; i++)
        {
            GameObject cardView = ListCard[i];
            CardController _cardController = cardView.GetComponent<CardController>();
            if (_cardController.IsSelect)
            {
                if (cardSelect.Length == 0)
                {

                    cardSelect = _cardController._cardValue.ToString();
                }
                else
                {
                    cardSelect = cardSelect + "#" + _cardController._cardValue.ToString();
                }
            }
        }
        return cardSelect;
    }

    /// <summary>
    /// selectCard works as a toggle here: calling it on each selected card clears the selection.
    /// </summary>
    public void DeSelectListCardSelect()
    {
        for (int i = 0; i < ListCard.Count; i++)
        {
            GameObject cardView = ListCard[i];
            CardController _cardController = cardView.GetComponent<CardController>();
            if (_cardController.IsSelect)
            {
                _cardController.selectCard();
            }
        }
    }

    /// <summary>
    /// Flips between the two sort orders on each call and re-lays the hand; refused while a deal is
    /// running.
    /// </summary>
    public void ResortListCardPlayer()
    {
        if (IsChiaBai) return;
        SortCardType++;
        if (SortCardType % 2 == 1)
        {
            ListCard = ListCard.OrderBy(o => o.GetComponent<CardController>().GetCardByType()).ToList();
            StartCoroutine(ResortListCard());
        }
        else
        {
            ListCard = ListCard.OrderBy(o => o.GetComponent<CardController>().GetCardByValue()).ToList();
            StartCoroutine(ResortListCard());
        }

    }

    /// <summary>
    /// Sorts by type or value, then moves meld cards to the front; LINQ OrderBy is stable, so
    /// within the meld and non-meld groups the type or value order from the first sort remains.
    /// </summary>
    public void ResortListCardPhom()
    {
        if (IsChiaBai) return;
        SortCardType++;
        if (SortCardType % 2 == 1)
        {
            ListCard = ListCard.OrderBy(o => o.GetComponent<PhomCardController>().PhomCardByType()).ToList();
            ListCard = ListCard.OrderByDescending(o => o.GetComponent<PhomCardController>().IsPhom).ToList();
            StartCoroutine(ResortListCard());

        }
        else
        {
            ListCard = ListCard.OrderBy(o => o.GetComponent<PhomCardController>().PhomCardByValue()).ToList();
            ListCard = ListCard.OrderByDescending(o => o.GetComponent<PhomCardController>().IsPhom).ToList();
            StartCoroutine(ResortListCard());
        }

    }

    /// <summary>
    /// End-of-round reveal: destroys the current hand, builds face-up cards at normal scale by
    /// writing _cardValue directly with no deal animation, then lays them out in one row or column.
    /// </summary>
    public void DrawCardEndGame2(string cardsValue, GameObject card)
    {
        CaculatorCardView();
        for (int z = 0; z < ListCard.Count; z++)
        {
            Destroy(ListCard[z]);
        }
        ListCard.Clear();
        string[] cards = cardsValue.Split(new char[] { '#' }, System.StringSplitOptions.RemoveEmptyEntries);
        Debug.Log("Chia bài: " + cards);
        for (int i = 0; i < cards.Length; i++)
        {
            if (CheckCard(cards[i])) continue;
            GameObject cardView = Instantiate(card, card.transform.position, Quaternion.identity);

            cardView.transform.SetParent(this.gameObject.transform);
            cardView.SetActive(true);
            cardView.GetComponent<Image>().raycastTarget = IsInteractive;
            cardView.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
            cardView.GetComponent<CardController>()._cardValue = short.Parse(cards[i]);
            cardView.transform.localPosition = new Vector3(0, 0, 0);
            cardView.transform.localScale = new Vector3(1, 1, 1);
            RectTransform _rectCard = cardView.GetComponent<RectTransform>();
            _rectCard.anchorMin = new Vector2(0.5f, 0.5f);
            _rectCard.anchorMax = new Vector2(0.5f, 0.5f);

            ListCard.Add(cardView);
        }
        StartCoroutine(ShowAnimationEndCard());
    }

    /// <summary>
    /// Same rebuild as DrawCardEndGame2 but at double scale and placed at world origin, then
    /// arranged in rows of six by ShowAnimationEndCard2.
    /// </summary>
    public void DrawCardEndGame(string cardsValue, GameObject card)
    {
        CaculatorCardView();
        for (int z = 0; z < ListCard.Count; z++)
        {
            Destroy(ListCard[z]);
        }
        ListCard.Clear();
        string[] cards = cardsValue.Split(new char[] { '#' }, System.StringSplitOptions.RemoveEmptyEntries);
        Debug.Log("Chia bài: " + cards);
        for (int i = 0; i < cards.Length; i++)
        {
            if (CheckCard(cards[i])) continue;
            GameObject cardView = Instantiate(card, card.transform.position, Quaternion.identity);

            cardView.transform.SetParent(this.gameObject.transform);
            cardView.SetActive(true); 
            cardView.GetComponent<Image>().raycastTarget = IsInteractive;
            cardView.transform.localScale = new Vector3(2, 2, 1);
            cardView.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
            cardView.GetComponent<CardController>()._cardValue = short.Parse(cards[i]);
            cardView.transform.position = new Vector3(0, 0, 0);
            RectTransform _rectCard = cardView.GetComponent<RectTransform>();
            _rectCard.anchorMin = new Vector2(0.5f, 0.5f);
            _rectCard.anchorMax = new Vector2(0.5f, 0.5f);

            ListCard.Add(cardView);
        }
        StartCoroutine(ShowAnimationEndCard2());
    }
    /// <summary>
    /// Tweens every card to its slot and records it as _onHandPos, the home that CheckSwapCard
    /// swaps. Horizontal walks the list from the end: with 5 cards and center 2, ListCard[0] goes
    /// to -1.4 × width and ListCard[4] to +1.4 × width, and the repeated SetAsFirstSibling leaves
    /// later cards drawn on top.
    /// </summary>
    private IEnumerator ResortListCard()
    {

        _center = ListCard.Count / 2;

        // Vertical keeps each card's x and spaces cards half a height apart from the top; walking
        // forward with SetAsFirstSibling leaves ListCard[0] drawn on top.
        if (IsVertical)
        {
            for (int i = 0; i < ListCard.Count; i++)
            {
                GameObject cardView = ListCard[i];
                Vector3 _cardPos = new Vector3(cardView.transform.localPosition.x, (_center - i) * 0.5f * height, 0);
                TweenPosition _twPos = TweenPosition.Begin(cardView, 0.05f, _cardPos);
                _twPos.onFinished.Clear();
                cardView.transform.SetAsFirstSibling();
                cardView.GetComponent<CardController>()._onHandPos = _cardPos;
            }
        }
        else
        {
            for (int i = 0; i < ListCard.Count; i++)
            {
                GameObject cardView = ListCard[ListCard.Count - 1 - i];
                // The card's current y is kept, so only x is re-laid in a horizontal hand.
                Vector3 _cardPos = new Vector3((_center - i) * 0.7f * width, cardView.transform.localPosition.y, 0);
                TweenPosition _twPos = TweenPosition.Begin(cardView, 0.15f, _cardPos);
                _twPos.onFinished.Clear();
                cardView.transform.SetAsFirstSibling();
                cardView.GetComponent<CardController>()._onHandPos = _cardPos;
            }
        }
        yield return true;
    }

    /// <summary>
    /// Lays cards in rows of six at half-width spacing, each row one height lower: cards 0 to 5 sit
    /// at y 0 with center 3, so x runs from -1.5 to +1 times width, and card 6 starts the next row
    /// at y = -height with center 9.
    /// </summary>
    private IEnumerator ShowAnimationEndCard2()
    {
        int center = 3;

        float _Y = 0;
        for (int i = 0; i < ListCard.Count; i++)
        {
            GameObject cardView = ListCard[i];
            if(i % 6 == 0)
            {
                _Y = -height;
                _Y *= i / 6;
                center = i + 3;
            }
            Vector3 _cardPos = new Vector3(-(center - i) * 0.5f * width, _Y, 0);
            cardView.GetComponent<CardController>().ResortPostionCard(_cardPos);
        }
        yield return true;
    }

    /// <summary>
    /// Single row or column through ResortPostionCard. If the hand's pivot x is 0, center becomes
    /// Count-1, so ListCard[k] lands at k × 0.7 × width, growing right from the pivot rather than
    /// centred.
    /// </summary>
    private IEnumerator ShowAnimationEndCard()
    {
        int center = ListCard.Count / 2;

        if (IsVertical)
        {
            for (int i = 0; i < ListCard.Count; i++)
            {
                GameObject cardView = ListCard[i];
                Vector3 _cardPos = new Vector3(0, (center - i) * 0.5f * height, 0);
                cardView.GetComponent<CardController>().ResortPostionCard(_cardPos);
            }
        }
        else
        {
            RectTransform _rectCard = gameObject.GetComponent<RectTransform>();
            if(_rectCard.pivot.x == 0)
            {
                center = ListCard.Count - 1;
            }
            for (int i = 0; i < ListCard.Count; i++)
            {
                GameObject cardView = ListCard[ListCard.Count - 1 - i];
                Vector3 _cardPos = new Vector3((center - i) * 0.7f * width, 0, 0);
                cardView.GetComponent<CardController>().ResortPostionCard(_cardPos);
            }
        }
        yield return true;
    }

    public void updateCardPokerEndMatch(string oldCard, string newCard, bool lose, bool isGCard)
    {
        StartCoroutine(updateCardPokerEndMatch2(newCard, lose, isGCard));
    }

    /// <summary>
    /// Losing fades every card in turn. Otherwise each card is shifted right by i × 30 unless
    /// isGCard is set; cards listed in newCard are resized and highlighted, the rest are faded, one
    /// card every 0.1 s.
    /// </summary>
    private IEnumerator updateCardPokerEndMatch2(string newCard, bool lose, bool isGCard)
    {
        if (lose)
        {
            for (int i = 0; i < ListCard.Count; i++)
            {
                ListCard[i].GetComponent<CardController>().FadeCard();
                yield return new WaitForSeconds(0.1f);
            }
        }
        else
        {
            string[] _newCards = newCard.Split(new char[] { '#' }, System.StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < ListCard.Count; i++)
            {
                var fade = true;
                RectTransform _curTransform = ListCard[i].GetComponent<RectTransform>();
                if (!isGCard)
                {
                    Vector3 _crLocation = _curTransform.localPosition;
                    _curTransform.localPosition = new Vector3(_crLocation.x + i * 30, _crLocation.y, _crLocation.z);
                }
                for (int j = 0; j < _newCards.Length; j++)
                {
                    if (int.Parse(_newCards[j]) == ListCard[i].GetComponent<CardController>()._cardValue)
                    {
                        _curTransform.sizeDelta = new Vector2(108f, 128.5f);
                        TweenTransform _twTrans = TweenTransform.Begin(ListCard[i], 0.1f, ListCard[i].transform, _curTransform);
                        _twTrans.onFinished.Clear();
                        ListCard[i].GetComponent<CardController>().DrawForcusCard();
                        fade = false;
                        break;
                    }
                }
                if (fade)
                {
                    ListCard[i].GetComponent<CardController>().FadeCard();
                }
                yield return new WaitForSeconds(0.1f);
            }
        }
    }

    public void XitoRejoindDrawCard(string card)
    {
        StartCoroutine(DrawRejoinXito(card));
    }

    /// <summary>
    /// Waits frame by frame until the hand holds at least as many cards as the value list, then 0.4
    /// s more, then fades every card whose value is not in the list.
    /// </summary>
    private IEnumerator DrawRejoinXito(string card)
    {
        string[] _onhand = card.Split(new char[] { '#' }, System.StringSplitOptions.RemoveEmptyEntries);

        while (ListCard.Count < _onhand.Length)
        {
            yield return true;
        }
        yield return new WaitForSeconds(0.4f);
        Debug.Log("DrawRejoinXito : " + card + "====== " + ListCard.Count);
        for (int i = 0; i < ListCard.Count; i++)
        {
            bool check = false;
            GameObject cardView = ListCard[i];
            for (int j = 0; j < _onhand.Length; j++)
            {
                if (cardView.GetComponent<CardController>()._cardValue == short.Parse(_onhand[j]))
                {
                    check = true;
                }
            }
            if (!check)
            {
                cardView.GetComponent<CardController>().FadeCard();
            }
        }
    }

    /// <summary>
    /// Loads the CardType prefab from Resources, parents it here and sets its type; the starting
    /// position is replaced by a local offset of (0, -20).
    /// </summary>
    public void UpdateXiToTypeCard(int type)
    {
        GameObject _cardType = (GameObject)Resources.Load("UI/CardType");
        GameObject _newCardType = Instantiate(_cardType, new Vector3(0, height, 0), Quaternion.identity);
        _newCardType.transform.SetParent(gameObject.transform);
        _newCardType.GetComponent<CardTypeComponent>().SetCardType(type);
        _newCardType.transform.localPosition = new Vector3(0, -20, 0);

    }

    /// <summary>
    /// Opens cards in list order only when the value count equals the hand size; otherwise nothing
    /// happens. Rotation is reset so fanned cards open upright.
    /// </summary>
    public void OpenCardEndGame(string cards)
    {
        string[] _cards = cards.Split(new char[] { '#' }, System.StringSplitOptions.RemoveEmptyEntries);
        if (ListCard.Count == _cards.Length)
        {
            for (int i = 0; i < ListCard.Count; i++)
            {
                GameObject cardView = ListCard[i];
                cardView.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                cardView.GetComponent<CardController>().OpenCardWithAnimation(_cards[i]);
            }
        }

    }

    /// <summary>
    /// Needs at least as many values as held cards. Held cards open in order; each extra value
    /// becomes a new card placed half a width to the right of the current last card, so successive
    /// extras step further right.
    /// </summary>
    public void OpenCardXitoEndGame(GameObject card, string cards)
    {
        string[] _cards = cards.Split(new char[] { '#' }, System.StringSplitOptions.RemoveEmptyEntries);
        if (_cards.Length < ListCard.Count)
        {
            return;
        }
        int numbCard = ListCard.Count;
        float spacing = width * 0.5f;
        for (int i = 0; i < numbCard; i++)
        {
            GameObject cardView = ListCard[i];
            cardView.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            cardView.GetComponent<CardController>().OpenCardWithAnimation(_cards[i]);
        }
        for (int i = numbCard; i < _cards.Length; i++)
        {
            Vector3 _cardPos = ListCard[ListCard.Count - 1].transform.position;
            _cardPos.x = _cardPos.x + spacing;
            RectTransform _rect = ListCard[ListCard.Count - 1].GetComponent<RectTransform>();
            GameObject cardView = Instantiate(card, _cardPos, Quaternion.identity);
            cardView.transform.SetParent(gameObject.transform);
            cardView.SetActive(true);
            cardView.GetComponent<Image>().raycastTarget = IsInteractive;
            cardView.transform.localScale = new Vector3(1, 1, 1);
            cardView.GetComponent<RectTransform>().sizeDelta = _rect.sizeDelta;
            ListCard.Add(cardView);
            cardView.GetComponent<CardController>().OpenCardWithAnimation(_cards[i]);
        }
    }

    /// <summary>
    /// Destroys every child of this object, including objects that were never in ListCard, such as
    /// the card-type badge, and empties ListCard.
    /// </summary>
    public void ClearOnHandCard()
    {
        foreach (Transform child in this.gameObject.transform)
        {
            Destroy(child.gameObject);
        }
        ListCard.Clear();
    }

    public void OffOnCard()
    {
        if (ListCard != null)
        {
            for (int i = 0; i < ListCard.Count; i++)
            {
                GameObject card = ListCard[i];
                card.GetComponent<CardController>().OffCard();
            }

        }
    }

    /// <summary>
    /// True when the value is already held; "-1" face-down values always return false, so blind
    /// cards are never treated as duplicates.
    /// </summary>
    public bool CheckCard(string card)
    {
        int _cardValue = int.Parse(card);
        if (_cardValue == -1) return false;
        for (int i = 0; i < ListCard.Count; i++)
        {
            if (ListCard[i].GetComponent<CardController>()._cardValue == _cardValue)
            {
                return true;
            }
        }
        return false;
    }

    bool CheckCardOnHand(int _cardValue, string[] cards)
    {
        for (int i = 0; i < cards.Length; i++)
        {
            if (_cardValue == short.Parse(cards[i]))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Reconciles the hand with the given values: held cards not listed are removed and destroyed,
    /// then the rest are re-laid. Listed values not held are not added.
    /// </summary>
    public void CheckTlmnCard(string[] cards)
    {
        List<GameObject> _listCardDel = new List<GameObject>();
        for (int i = 0; i < ListCard.Count; i++)
        {
            GameObject _cardView = ListCard[i];
            int _card = _cardView.GetComponent<CardController>()._cardValue;
            bool check = CheckCardOnHand(_card, cards);
            if (!check)
            {
                _listCardDel.Add(_cardView);
            }
        }
        for (int i = 0; i < _listCardDel.Count; i++)
        {
            GameObject card = _listCardDel[i];
            ListCard.Remove(card);
            Destroy(card);
        }
        StartCoroutine(ResortListCard());
    }

    /// <summary>
    /// Counts cards flagged as meld members.
    /// </summary>
    public int GetNumberCardPhom()
    {
        int _num = 0;
        for (int i = 0; i < ListCard.Count; i++)
        {
            GameObject _card = ListCard[i];
            if (_card.GetComponent<PhomCardController>().IsPhom)
            {
                _num++;
            }
        }
        return _num;
    }

    /// <summary>
    /// Closes the gap after one card is removed: cards from cardIndex onward are placed at 0.7 ×
    /// width steps to the right of the card now before them, with y forced to 0. Removing the first
    /// card re-lays the whole hand instead.
    /// </summary>
    private IEnumerator ResortPhomCard(int cardIndex)
    {
        if (cardIndex > 0)
        {
            GameObject _Card = ListCard[cardIndex - 1];
            Vector3 _CardPos = _Card.transform.localPosition;
            int step = 1;
            for(int i = cardIndex; i  < ListCard.Count; i++)
            {
                GameObject cardOnhand = ListCard[i];
                Vector3 _cardPos = new Vector3(_CardPos.x + 0.7f * width * step, 0, 0);

                TweenPosition _twPos = TweenPosition.Begin(cardOnhand, 0.05f, _cardPos);
                _twPos.onFinished.Clear();
                cardOnhand.GetComponent<CardController>()._onHandPos = _cardPos;
                step++;
            }
        }
        else
        {
            StartCoroutine(ResortListCard());
        }
        yield return true;
    }

    /// <summary>
    /// The index is read before removal because the list shifts afterwards and ResortPhomCard needs
    /// the old position. The card object is returned, not destroyed.
    /// </summary>
    public GameObject GetCardPlayPhom(string cards)
    {
        int _cardIndex = GetCardIndex(cards);
        CardController _cardController = GetCardViewWithValue(cards);
        if (_cardController)
        {
            ListCard.Remove(_cardController.gameObject);
            StartCoroutine(ResortPhomCard(_cardIndex));
            return _cardController.gameObject;
        }
        return null;

    }

    /// <summary>
    /// During hạ bài or gửi bài, the first call only (fistHaBai is cleared at once) selects every
    /// meld card not yet selected except the clicked one, then toggles the clicked card if it is
    /// not a meld card and at least one card was selected. Otherwise it keeps a single selection by
    /// toggling off every other selected card.
    /// </summary>
    public void PhomSelectCard(CardController _card)
    {
        if (PlayPhomController.isHaBai || PlayPhomController.isGuiBai)
        {
            if (PlayPhomController.fistHaBai)
            {
                PlayPhomController.fistHaBai = false;
                int _numCardSelect = 0;
                for (int i = 0; i < ListCard.Count; i++)
                {
                    GameObject cardView = ListCard[i];
                    PhomCardController _cardController = cardView.GetComponent<PhomCardController>();
                    if (_cardController.IsPhom && _cardController != _card && !_cardController.IsSelect)
                    {
                        _cardController.selectCard();
                        _numCardSelect++;
                    }
                }

                if (_card != null)
                {
                    if (!_card.gameObject.GetComponent<PhomCardController>().IsPhom)
                    {
                        if (_numCardSelect > 0)
                        {
                            _card.selectCard();
                        }
                    }
                }

            }
        }
        else
        {
            for (int i = 0; i < ListCard.Count; i++)
            {
                GameObject cardView = ListCard[i];
                CardController _cardController = cardView.GetComponent<CardController>();
                if (_cardController.IsSelect && _cardController != _card)
                {
                    _cardController.selectCard();
                }
            }
        }

    }

    public void PhomAddNewCard(GameObject card, string cardsValue)
    {
        IsChiaBai = true;
        StartCoroutine(PhomAddNewCard2(card, cardsValue));
    }

    /// <summary>
    /// Adds drawn cards after the last held card, so the hand must not be empty. Each new card
    /// ignores clicks for 0.2 s while it flies in, and IsChiaBai is cleared 0.2 s after the last.
    /// </summary>
    public IEnumerator PhomAddNewCard2(GameObject card, string cardsValue)
    {
        Debug.Log("Phom Add New Card: " + cardsValue);
        CaculatorCardView();
        string[] cards = cardsValue.Split(new char[] { '#' }, System.StringSplitOptions.RemoveEmptyEntries);
        Debug.Log("Chia bài: " + cards.Length);
        GameObject _lastCard = ListCard[ListCard.Count - 1];
        Vector3 _lastCardPos = _lastCard.transform.localPosition;
        
        for (int i = 0; i < cards.Length; i++)
        {
            if (CheckCard(cards[i])) continue;
            GameObject cardView = Instantiate(card, card.transform.position, Quaternion.identity);

            cardView.transform.SetParent(this.gameObject.transform);
            cardView.SetActive(true);
            cardView.GetComponent<Image>().raycastTarget = false;
            cardView.transform.localScale = new Vector3(1, 1, 1);
            ListCard.Add(cardView);
            Vector3 _cardPos = new Vector3(_lastCardPos.x + 0.7f * width, 0, 0);
            cardView.GetComponent<CardController>().DrawCardToHand2(new Vector2(width, height), cards[i], i, this.gameObject, _cardPos);
            yield return new WaitForSeconds(0.2f);
            cardView.GetComponent<Image>().raycastTarget = IsInteractive;
        }
        yield return new WaitForSeconds(0.2f);
        IsChiaBai = false;
    }

    /// <summary>
    /// Takes a card object from elsewhere, puts a copy into the hand as a taken meld card (blue
    /// border, value added to listCardEat) and destroys the source. The last held card is read
    /// first, so the hand must not be empty.
    /// </summary>
    public void AddNewPhomCard(GameObject _card, string phomCards)
    {
        GameObject _lastCard = ListCard[ListCard.Count - 1];
        Vector3 _lastCardPos = _lastCard.transform.localPosition;

        GameObject cardView = Instantiate(_card, _card.transform.position, Quaternion.identity);

        cardView.transform.SetParent(this.gameObject.transform);

        RectTransform _rect = cardView.GetComponent<RectTransform>();
        _rect.sizeDelta = new Vector2(width, height);

        cardView.transform.localScale = new Vector3(1, 1, 1);
        cardView.GetComponent<CardController>().setOnHandCard(this.gameObject);
        ListCard.Add(cardView);
        cardView.GetComponent<PhomCardController>().BoderBlue.SetActive(true);
        cardView.GetComponent<PhomCardController>().IsPhom = true;
        listCardEat.Add(cardView.GetComponent<PhomCardController>()._cardValue);

        Vector3 _cardPos = new Vector3(_lastCardPos.x + 0.7f * width, 0, 0);
        TweenPosition _twPos = TweenPosition.Begin(cardView, 0.2f, _cardPos);
        _twPos.onFinished.Clear();
        // The copy was made above, so destroying the source does not affect the new hand card.
        Destroy(_card);

        // Meld values may be separated by ',' or '#'; held cards not in listCardEat get the red
        // meld border.
        string[] _cards = phomCards.Split(new string[] { ",", "#" }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < _cards.Length; i++)
        {
            CardController _Controller = GetCardViewWithValue(_cards[i]);
            if(_Controller != null && CheckEatCard(_Controller._cardValue))
            {
                _Controller.gameObject.GetComponent<PhomCardController>().BoderRed.SetActive(true);
                _Controller.gameObject.GetComponent<PhomCardController>().IsPhom = true;
            }
        }
        // SortOnHandPhomCard waits 0.4 s, longer than the 0.2 s tween, before reordering.
        StartCoroutine(SortOnHandPhomCard());
    }

    /// <summary>
    /// Waits for any deal to finish, clears the red meld flag from cards not in listCardEat, so
    /// taken cards keep theirs, then marks the listed values again.
    /// </summary>
    public IEnumerator UpdatePhomCard(string phomCards)
    {
        while (IsChiaBai)
        {
            yield return true;
        }
        foreach (GameObject _cardOnhand in ListCard)
        {
            if (_cardOnhand.GetComponent<PhomCardController>().IsPhom && CheckEatCard(_cardOnhand.GetComponent<PhomCardController>()._cardValue))
            {
                _cardOnhand.GetComponent<PhomCardController>().BoderRed.SetActive(false);
                _cardOnhand.GetComponent<PhomCardController>().IsPhom = false;
            }
        }

        string[] _cards = phomCards.Split(new string[] { ",", "#" }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < _cards.Length; i++)
        {
            CardController _cardController = GetCardViewWithValue(_cards[i]);
            if (_cardController != null && CheckEatCard(_cardController._cardValue))
            {
                _cardController.gameObject.GetComponent<PhomCardController>().BoderRed.SetActive(true);
                _cardController.gameObject.GetComponent<PhomCardController>().IsPhom = true;
            }
        }
    }

    /// <summary>
    /// Returns true when the value is absent from listCardEat: with listCardEat {12}, checking 12
    /// gives false and checking 7 gives true.
    /// </summary>
    private bool CheckEatCard(int cardCheck)
    {
        bool check = true;
        foreach (int _cardValue in listCardEat)
        {
            if (_cardValue == cardCheck)
            {
                check = false;
                break;
            }
        }

        return check;
    }

    /// <summary>
    /// Reorders with the current sort mode without incrementing SortCardType, with meld cards first
    /// as in ResortListCardPhom.
    /// </summary>
    IEnumerator SortOnHandPhomCard()
    {
        yield return new WaitForSeconds(0.4f);
        if (SortCardType % 2 == 1)
        {
            ListCard = ListCard.OrderBy(o => o.GetComponent<PhomCardController>().PhomCardByType()).ToList();
            ListCard = ListCard.OrderByDescending(o => o.GetComponent<PhomCardController>().IsPhom).ToList();
            StartCoroutine(ResortListCard());
        }
        else
        {
            ListCard = ListCard.OrderBy(o => o.GetComponent<PhomCardController>().PhomCardByValue()).ToList();
            ListCard = ListCard.OrderByDescending(o => o.GetComponent<PhomCardController>().IsPhom).ToList();
            StartCoroutine(ResortListCard());
        }
    }

    /// <summary>
    /// Like GetListCardPlay but the removed cards are not destroyed, so the caller receives live
    /// objects to move elsewhere.
    /// </summary>
    public List<GameObject> GetListCardPhom(string cards)
    {
        string[] _cards = cards.Split(new char[] { '#' }, System.StringSplitOptions.RemoveEmptyEntries);
        List<GameObject> _listCardPlay = new List<GameObject>();
        for (int i = 0; i < _cards.Length; i++)
        {
            CardController _cardController = GetCardViewWithValue(_cards[i]);
            if (_cardController != null)
            {
                _listCardPlay.Add(_cardController.gameObject);
            }
        }
        for (int i = 0; i < _listCardPlay.Count; i++)
        {
            ListCard.Remove(_listCardPlay[i]);
        }
        StartCoroutine(ResortListCard());
        return _listCardPlay;
    }

    /// <summary>
    /// Drop test after a drag: each other card gets a box centred on its world position, half its
    /// width and its full height. The first card whose box holds the dragged card's position snaps
    /// to the dragged card's home, the two _onHandPos values are exchanged and the two list slots
    /// swap.
    /// </summary>
    public void CheckSwapCard(GameObject _cardChange)
    {
        lock (_locker)
        {
            CardController _onchangeController = _cardChange.GetComponent<CardController>();
            // The dragged card's index is found before the loop, so both list slots can be written
            // once a target is found.
            int cardIndex = GetCardIndex(_onchangeController._cardValue.ToString());
            for (int i = 0; i < ListCard.Count; i++)
            {
                GameObject cardView = ListCard[i];
                if (cardView != _cardChange)
                {
                    CardController _cardController = cardView.GetComponent<CardController>();
                    RectTransform _rect = cardView.GetComponent<RectTransform>();
                    Rect _box = _rect.rect;
                    _box.size = new Vector2(_rect.sizeDelta.x / 2, _rect.sizeDelta.y);
                    _box.center = new Vector2(_rect.position.x, _rect.position.y);
                    if (_box.Contains(_cardChange.transform.position))
                    {
                        Debug.Log("=====> swapCard: " + _cardController._cardValue);
                        cardView.transform.localPosition = _onchangeController._onHandPos;

                        Vector3 _onHandPos = _onchangeController._onHandPos;
                        _onchangeController._onHandPos = _cardController._onHandPos;
                        _cardController._onHandPos = _onHandPos;

                        ListCard[i] = _cardChange;
                        ListCard[cardIndex] = cardView;
                        return;
                    }
                }
            }

            // Reached only when no swap happened; restores sibling order to match list order.
            for (int i = 0; i < ListCard.Count; i++)
            {
                GameObject cardView = ListCard[i];
                cardView.transform.SetAsLastSibling();
            }
        }
    }

    /// <summary>
    /// After one second, clears the current selection and then selects the listed cards that are
    /// held, for the hand to show as a suggested play.
    /// </summary>
    public IEnumerator ShowCardGui(string cards)
    {
        yield return new WaitForSeconds(1.0f);
        string[] _cards = cards.Split(new char[] { '#' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int k = 0; k < ListCard.Count; k++)
        {
            GameObject cardView = ListCard[k];
            if (cardView.GetComponent<CardController>().IsSelect)
            {
                cardView.GetComponent<CardController>().selectCard();
            }
        }
        for (int i = 0; i < _cards.Length; i++)
        {
            CardController _cardController = GetCardViewWithValue(_cards[i]);
            if (_cardController != null)
            {
                _cardController.selectCard();
            }
        }
    }
}
