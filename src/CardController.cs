/*
 * One card: its value (1..52 by suit, Tep 1-13, Bich 14-26, Ro 27-39, Co 40-52, ace first; -1
 * face down), the sprite that shows it (Resources "Card/c" + value, "Card/back" face down), its
 * place in the hand and whether it is selected (raised). A click on a card in a hand selects it;
 * in Phom the hand then keeps its own selection rules (OnhandCardController.PhomSelectCard).
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CardController : MonoBehaviour, IPointerClickHandler
{
    private const float SELECT_HEIGHT = 30f;
    public short _cardValue = -1;
    public Vector3 _onHandPos;
    public bool IsSelect;
    protected GameObject onHandView;

    /// <summary>
    /// A card whose value was set before it first shows (a revealed hand) shows that face.
    /// </summary>
    void Start()
    {
        OpenCard(_cardValue.ToString());
    }

    public void setOnHandCard(GameObject hand)
    {
        onHandView = hand;
    }

    /// <summary>
    /// A card dealt face down flies to the middle of the hand.
    /// </summary>
    public void DrawCardToHand(GameObject hand, string value, Vector2 size)
    {
        DrawCardToHand2(size, value, 0, hand, Vector3.zero);
    }

    public void DrawCardToHand2(Vector2 size, string value, int index, GameObject hand, Vector3 pos)
    {
        setOnHandCard(hand);
        GetComponent<RectTransform>().sizeDelta = size;
        OpenCard(value);
        ResortPostionCard(pos);
    }

    public void OpenCard(string value)
    {
        _cardValue = short.Parse(value);
        GetComponent<Image>().sprite = Resources.Load<Sprite>(_cardValue > 0 ? "Card/c" + _cardValue : "Card/back");
    }

    /// <summary>
    /// Turns the card over: it narrows to nothing and opens out showing its face.
    /// </summary>
    public void OpenCardWithAnimation(string value)
    {
        transform.localScale = new Vector3(0f, 1f, 1f);
        OpenCard(value);
        TweenScale.Begin(gameObject, 0.2f, Vector3.one).onFinished.Clear();
    }

    public void FadeCard()
    {
        GetComponent<Image>().color = Color.gray;
    }

    public void OffCard()
    {
        GetComponent<Image>().color = Color.white;
    }

    /// <summary>
    /// Shows the card as one that counts: bright and raised.
    /// </summary>
    public void DrawForcusCard()
    {
        OffCard();
        TweenPosition.Begin(gameObject, 0.1f, _onHandPos + Vector3.up * SELECT_HEIGHT).onFinished.Clear();
    }

    public void selectCard()
    {
        IsSelect = !IsSelect;
        TweenPosition.Begin(gameObject, 0.1f, IsSelect ? _onHandPos + Vector3.up * SELECT_HEIGHT : _onHandPos).onFinished.Clear();
    }

    public void ResortPostionCard(Vector3 pos)
    {
        _onHandPos = pos;
        IsSelect = false;
        TweenPosition.Begin(gameObject, 0.2f, pos).onFinished.Clear();
    }

    /// <summary>
    /// Tien Len order of a card: rank 3 lowest up to 2, then suit Bich, Tep, Ro, Co.
    /// </summary>
    private int Rank()
    {
        return ((_cardValue - 1) % 13 + 11) % 13;
    }

    private int Suit()
    {
        int suit = (_cardValue - 1) / 13;
        return suit == 0 ? 1 : suit == 1 ? 0 : suit;
    }

    /// <summary>
    /// Sort key grouping the hand by suit, each suit in rank order.
    /// </summary>
    public int GetCardByType()
    {
        return Suit() * 13 + Rank();
    }

    /// <summary>
    /// Sort key ordering the hand by rank, equal ranks by suit.
    /// </summary>
    public int GetCardByValue()
    {
        return Rank() * 4 + Suit();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onHandView == null || !GetComponent<Image>().raycastTarget)
        {
            return;
        }
        selectCard();
        if (this is PhomCardController)
        {
            onHandView.GetComponent<OnhandCardController>().PhomSelectCard(this);
        }
    }
}
