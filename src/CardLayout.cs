/*
 * Lays out UI card objects inside this RectTransform in rows, computes each card's resting
 * position, and animates cards into place, between layouts, and through a face swap. Drawing makes
 * a copy of a source card by instantiating the template CardDefault at the source's world position
 * and visual size, puts it in a Row, recomputes default_pos for every card from the row list, then
 * tweens the new cards in while cards placed earlier slide to their new spots. The rows list, the
 * rect sizes cached in Awake, and cardsOld are the state these methods share. Rows must be updated
 * before SetCardsPositionDefault, and that must run before any tween reads default_pos. Sending
 * cards to another CardLayout draws copies there and then removes the originals here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Needs a RectTransform on its own object, because Awake casts the transform and reads its rect.
/// Every child of this transform is treated as a card carrying a CardEvent component.
/// </summary>
public class CardLayout : MonoBehaviour
{
    [HideInInspector]
    public RectTransform rectTransform;

    /// <summary>
    /// Picks which of the two layout routines SetCardsPositionDefault runs; any other value leaves
    /// positions unchanged.
    /// </summary>
    public DrawType drawType;

    /// <summary>
    /// Source pile that the context menu actions take cards from; it must carry a CardFull
    /// component, which is then asked to destroy the taken source cards.
    /// </summary>
    public GameObject CardsFull;

    /// <summary>
    /// Template for every card this layout creates. Its sprite is the fallback face, its local
    /// scale and rotation are the resting transform, and its rect sets the cell size.
    /// </summary>
    public GameObject CardDefault;

    public GravityX gravityX = GravityX.Center;

    public GravityY gravityY = GravityY.Mid;

    public float spacingX;

    public float spacingY;

    /// <summary>
    /// Divisor for every animation time, so 2 halves all durations and delays. Zero would make the
    /// durations infinite.
    /// </summary>
    public float speed = 1;

    /// <summary>
    /// When set, LeftToRight_TopToBot uses one shared horizontal spacing that fits the longest row,
    /// so columns line up across rows; TopToBot_LeftToRight uses the same flag for vertical
    /// spacing.
    /// </summary>
    public bool fixSpacingX;

    /// <summary>
    /// Capacity of each row in order, used when cards are placed into rows by GetRowAddCards and
    /// AddFullCardsToRow. Cards beyond the total capacity go into the last row.
    /// </summary>
    public int[] RowsCount;

    /// <summary>
    /// Sprite ids used by the context menu actions; each id is turned into a Resources path by
    /// GetSprite.
    /// </summary>
    public string[] Sprites;

    /// <summary>
    /// The eight fields below are cached once in Awake; a later resize of this layout or of the
    /// template is not picked up.
    /// </summary>
    private float width;

    private float height;

    /// <summary>
    /// Left edge of this layout's rect in its local space.
    /// </summary>
    private float leftLayout;

    /// <summary>
    /// Top edge of this layout's rect in its local space, rect.y plus height.
    /// </summary>
    private float topLayout;

    private float cardWidth;

    private float cardHeight;

    /// <summary>
    /// Offset of the template's left edge from its pivot, subtracted later to turn an edge position
    /// into a pivot position.
    /// </summary>
    private float leftCard;

    /// <summary>
    /// Offset of the template's top edge from its pivot.
    /// </summary>
    private float topCard;

    [HideInInspector]
    public GameObject cardSelected;

    [HideInInspector]
    public List<Row> rows = new List<Row>();

    [HideInInspector]
    public List<GameObject> cardsOld = new List<GameObject>();

    [HideInInspector]
    public List<GameObject> cardsSelected = new List<GameObject>();

    private System.Random random = new System.Random();

    private void Awake()
    {
        // Cached before anything else because every later measurement in this method reads it.
        rectTransform = transform as RectTransform;

        // Reparenting keeps the world transform and so changes local scale and rotation; they are
        // saved here and restored after the detach.
        Vector3 scale = CardDefault.transform.localScale;
        Quaternion rotation = CardDefault.transform.localRotation;

        // Methods here walk this transform's children and treat each one as a card, so the
        // template must not sit among them.
        CardDefault.transform.SetParent(null);

        CardDefault.transform.localScale = scale;
        CardDefault.transform.localRotation = rotation;

        width = rectTransform.rect.width;
        height = rectTransform.rect.height;
        leftLayout = rectTransform.rect.x;
        // Top edge is rect.y plus height because a rect's y is its bottom edge.
        topLayout = rectTransform.rect.y + height;

        cardWidth = CardDefault.GetComponent<RectTransform>().rect.width;
        cardHeight = CardDefault.GetComponent<RectTransform>().rect.height;
        leftCard = CardDefault.GetComponent<RectTransform>().rect.x;
        // Same pattern for the template: for a centre pivot and a 100 by 140 card, leftCard is -50
        // and topCard is 70.
        topCard = CardDefault.GetComponent<RectTransform>().rect.y + cardHeight;
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    [ContextMenu("lay 1 card")]
    public void layMotCard()
    {
        // Takes the last child of the pile; an empty pile gives -1 and the method returns without
        // drawing.
        int tmp = CardsFull.transform.childCount - 1;
        if (tmp < 0) { return; }
        GameObject cardDraw = CardsFull.transform.GetChild(tmp).gameObject;

        // GetSprite(null) returns null, so the drawn card ends its flip on the template's sprite,
        // and a null id leaves its sprite_id as the template's.
        DrawOneCard(cardDraw, GetSprite(null), null);
        CardsFull.GetComponent<CardFull>().destroyCard(cardDraw);
    }

    [ContextMenu("lay nhieu card")]
    public void layNhieuCard()
    {

        // Up to the last 13 children of the pile, last child first; fewer children means all of
        // them.
        List<GameObject> cardsDraw = GetCards(CardsFull.transform, 13);
        DrawMoreCard(cardsDraw, GetSprites(Sprites), Sprites);

        // The copies were already made here, so the sources can be handed to CardFull for
        // destruction right away.
        CardsFull.GetComponent<CardFull>().destroyCards(cardsDraw);
    }

    [ContextMenu("lay lan luot")]
    public void layLanLuot()
    {
        List<GameObject> cardsDraw = GetCards(CardsFull.transform, 13);
        // Draws the cards one at a time, destroying each source card as soon as its copy is made.
        StartCoroutine(DrawMoreOneCard(cardsDraw, GetSprites(Sprites), Sprites, delegate (GameObject cardDraw)
        {
            CardsFull.GetComponent<CardFull>().destroyCard(cardDraw);
        }));
    }

    [ContextMenu("draw from sprite")]
    public void DrawFromSprite()
    {
        // Builds cards straight from the Sprites ids and places them with no animation.
        FastDrawCard(GetSprites(Sprites), Sprites);
    }

    [ContextMenu("Sap Xep Card")]
    public void sapXepCard()
    {
        // Reverses Sprites, so three ids a, b, c are sorted as c, b, a.
        string[] tmp = new string[Sprites.Length];
        for(int i = Sprites.Length - 1; i >= 0; i--)
        {
            tmp[Sprites.Length - 1 - i] = Sprites[i];
        }
        SortCard(tmp);
    }
    /// <summary>
    /// Callback type for DrawMoreOneCard, which passes it the source card after each copy is drawn.
    /// </summary>
    public delegate void OnFinish(GameObject gameObject);
    /// <summary>
    /// Draws one copy without changing its face: it flies to its slot while cards placed earlier
    /// slide over.
    /// </summary>
    public void DrawOneCard(GameObject cardDraw)
    {
        GameObject card = AddCardFrom(cardDraw);
        // The card must be in a row before positions are recomputed, or it gets no default_pos.
        AddCardToRow(card);
        SetCardsPositionDefault();
        // CardNewToDefaultPos also tweens scale and rotation from the source's values to the
        // template's.
        StartCoroutine(CardNewToDefaultPos(card, null));

        List<GameObject> cardsNew = new List<GameObject>();
        cardsNew.Add(card);
        // The new card is added to cardsOld only after the earlier cards are tweened, so it is not
        // moved twice.
        StartCoroutine(CardsOldToDefaultPos(cardsNew, null));
    }

    /// <summary>
    /// Like the overload above, but sets the id at once and swaps the face to the given sprite
    /// after the card lands.
    /// </summary>
    public void DrawOneCard(GameObject cardDraw, Sprite sprite, string spriteId)
    {
        GameObject card = AddCardFrom(cardDraw);
        SetSpriteId(card, spriteId);

        AddCardToRow(card);
        SetCardsPositionDefault();

        StartCoroutine(CardNewToDefaultPos(card, () => {
            // A null sprite makes the flip end on the template's sprite.
            StartCoroutine(SetSprite(card, sprite, 0.5f / speed, null));
        })) ;

        List<GameObject> cardsNew = new List<GameObject>();
        cardsNew.Add(card);

        StartCoroutine(CardsOldToDefaultPos(cardsNew, null));
    }

    /// <summary>
    /// Returns the new copies so the caller can set data on them, as SendCardPhom does with sprite
    /// ids.
    /// </summary>
    public List<GameObject> DrawMoreCard(List<GameObject> cardsDraw)
    {
        List<GameObject> cards = AddCardsFrom(cardsDraw);
        AddCardsToRow(cards);
        SetCardsPositionDefault();

        StartCoroutine(CardsNewToDefaultPos(cards, null));
        StartCoroutine(CardsOldToDefaultPos(cards, null));
        return cards;
    }

    /// <summary>
    /// Bulk version with a face swap: all cards fly together, then all flip together.
    /// </summary>
    public void DrawMoreCard(List<GameObject> cardsDraw, List<Sprite> sprites, string[] spritesId)
    {
        List<GameObject> cards = AddCardsFrom(cardsDraw);
        SetSpritesId(cards, spritesId);
        AddCardsToRow(cards);

        SetCardsPositionDefault();
        StartCoroutine(CardsNewToDefaultPos(cards, () => {
            StartCoroutine(SetSprites(cards, sprites, 0.5f / speed, null));
        }));
        StartCoroutine(CardsOldToDefaultPos(cards, null));
    }

    /// <summary>
    /// Coroutine that must be started by the caller; the copies and layout are set up at once, and
    /// each card then starts its flight 0.02/speed seconds after the previous one.
    /// </summary>
    public IEnumerator DrawMoreCard2(List<GameObject> cardsDraw, List<Sprite> sprites, string[] spritesId)
    {
        List<GameObject> cards = AddCardsFrom(cardsDraw);
        SetSpritesId(cards, spritesId);
        AddCardsToRow(cards);
        SetCardsPositionDefault();

        StartCoroutine(CardsOldToDefaultPos(cards, null));
        int countSprite = 0;
        if (sprites != null) { countSprite = sprites.Count; }
        int countCard = cards.Count;
        for (int i = 0; i < countCard; i++)
        {
            yield return new WaitForSeconds(0.02f / speed);
            // Cards beyond the sprite list get a null sprite and so end on the template's face.
            if (i >= countSprite)
            {
                CardDrawToMyCard(cards[i], null);
            }
            else
            {
                CardDrawToMyCard(cards[i], sprites[i]);
            }
        }
    }

    /// <summary>
    /// Flies one card to its slot and then flips it; the 0.5 is divided by speed inside SetSprite.
    /// </summary>
    public void CardDrawToMyCard(GameObject card, Sprite sprite)
    {
        StartCoroutine(CardNewToDefaultPos(card, () => {
            StartCoroutine(SetSprite(card, sprite, 0.5f, () => {}));
        }));
    }

    /// <summary>
    /// Coroutine that draws one card every 0.05/speed seconds, pairing card i with sprites[i] and
    /// spritesId[i]. Missing entries become null: a null sprite gives the template's face, a null
    /// id leaves the id unchanged.
    /// </summary>
    public IEnumerator DrawMoreOneCard(List<GameObject> cardsDraw, List<Sprite> sprites, string[] spritesId, OnFinish onFinish)
    {
        int countSprite = 0;
        int countSpriteId = 0;
        if (sprites != null) { countSprite = sprites.Count; }
        if (spritesId != null) { countSpriteId = spritesId.Length; }
        int countCardDraw = cardsDraw.Count;
        for (int i = 0; i < countCardDraw; i++)
        {
            yield return new WaitForSeconds(0.05f / speed);
            Sprite sprite;
            if (i >= countSprite)
            {
                sprite = null;
            }
            else
            {
                sprite = sprites[i];
            }
            string spriteId;
            if (i >= countSpriteId)
            {
                spriteId = null;
            }
            else
            {
                spriteId = spritesId[i];
            }
            DrawOneCard(cardsDraw[i], sprite, spriteId);
            // Called with the source card, not the copy.
            if (onFinish != null) { onFinish(cardsDraw[i]); }
        }
    }

    /// <summary>
    /// Puts each batch into a fresh row of its own, ignoring RowsCount, and keeps at most four
    /// rows.
    /// </summary>
    public void DrawForCardOpen(List<GameObject> cardsDraw)
    {
        List<GameObject> cards = AddCardsFrom(cardsDraw);

        int rowsCount = rows.Count;
        // Calls SetActivePanel(true) on the cards of the row that was last before this batch.
        if (rowsCount > 0) { SetPanelForRow(rows[rowsCount - 1], true); }

        rows.Add(new Row());
        // rowsCount is the index of the row just added. With four rows already present the new one
        // lands at index 4 and the first row is then removed, leaving four.
        AddCardsToRow(rowsCount, cards);
        if (rowsCount >= 4) { rows.RemoveAt(0); }
        SetCardsPositionDefault();

        // CardsNewToDefaultPos_2 gives each card a random tilt rather than the template's
        // rotation.
        StartCoroutine(CardsNewToDefaultPos_2(cards, null));
        StartCoroutine(CardsOldToDefaultPos(cards, null));
    }

    public void DrawForCardOpen(List<GameObject> cardsDraw, List<Sprite> sprites, string[] spritesId)
    {
        List<GameObject> cards = AddCardsFrom(cardsDraw);
        SetSpritesId(cards, spritesId);

        int rowsCount = rows.Count;
        if (rowsCount > 0) { SetPanelForRow(rows[rowsCount - 1], true); }
        
        rows.Add(new Row());
        AddCardsToRow(rowsCount, cards);
        if (rowsCount >= 4) { rows.RemoveAt(0); }
        SetCardsPositionDefault();

        StartCoroutine(CardsNewToDefaultPos_2(cards, () => {
            StartCoroutine(SetSprites(cards, sprites, 0.5f / speed, null));
        }));
        StartCoroutine(CardsOldToDefaultPos(cards, null));
    }



    /// <summary>
    /// Adds the cards by RowsCount capacity and keeps the rotation each copy took from its source.
    /// </summary>
    public void DrawForCardClose(List<GameObject> cardsDraw)
    {
        List<GameObject> cards = AddCardsFrom(cardsDraw);

        AddCardsToRow(cards);

        SetCardsPositionDefault();

        StartCoroutine(CardsNewToDefaultPos_3(cards, null));
        StartCoroutine(CardsOldToDefaultPos(cards, null));
    }

    public void DrawForCardClose(List<GameObject> cardsDraw, List<Sprite> sprites, string[] spritesId)
    {
        List<GameObject> cards = AddCardsFrom(cardsDraw);
        SetSpritesId(cards, spritesId);

        AddCardsToRow(cards);

        SetCardsPositionDefault();

        StartCoroutine(CardsNewToDefaultPos_3(cards, () => {
            StartCoroutine(SetSprites(cards, sprites, 0.5f / speed, null));
        }));
        StartCoroutine(CardsOldToDefaultPos(cards, null));
    }

    /// <summary>
    /// Copies the cards matching the ids into the other layout as a new open row, then destroys the
    /// originals here. Each removal re-lays out this layout.
    /// </summary>
    public void SendCard(CardLayout cardLayout, string[] spriteId)
    {
        List<GameObject> cardsSend = GetCardsFrom(spriteId);

        cardLayout.DrawForCardOpen(cardsSend);
        RemoveCards(cardsSend, true);
    }

    public void SendCard(CardLayout cardLayout, List<Sprite> sprites, bool setSpriteBefore)
    {
        // Sends the last sprites.Count children, last child first; if the count exceeds the child
        // count, all children are sent.
        List<GameObject> cardsSend = GetCards(transform, sprites.Count);
        if (setSpriteBefore)
        {
            // Flips the cards here first and sends them only after the flip ends; the other branch
            // sends at once and lets the other layout flip them on arrival.
            StartCoroutine(SetSprites(cardsSend, sprites, 0.5f / speed, () => {
                cardLayout.DrawForCardOpen(cardsSend);
                RemoveCards(cardsSend, true);
            }));
        }
        else
        {
            cardLayout.DrawForCardOpen(cardsSend, sprites, null);
            RemoveCards(cardsSend, true);
        }
    }

    public void SendCard(CardLayout cardLayout, bool setSpriteBefore)
    {
        // Sends every card here to the other layout and then clears this layout.
        List<GameObject> cardsSend = GetAllCards();

        if (setSpriteBefore)
        {
            // A null sprite list flips every card to the template's face.
            StartCoroutine(SetSprites(cardsSend, null, 0.5f / speed, () => {
                cardLayout.DrawForCardClose(cardsSend);
                // Destroy is deferred to the end of the frame, so the other layout has already
                // copied these cards when they go.
                DestroyAllCards();
            }));
        }
        else
        {
            cardLayout.DrawForCardClose(cardsSend, null, null);
            DestroyAllCards();
        }
    }

    public void SendCardPhom(CardLayout cardLayout, string[] spritesId)
    {
        List<GameObject> cardsSend = GetCardsFrom(spritesId);

        // A selected card that is about to be removed must not stay referenced here.
        if (cardSelected != null && cardSelected.Equals(cardsSend[0]))
        {
            cardSelected = null;
        }

        // AddCardFrom copies only the sprite, so the ids are written onto the returned copies
        // next.
        List<GameObject> cardsNew = cardLayout.DrawMoreCard(cardsSend);

        SetSpritesId(cardsNew, spritesId);

        RemoveCards(cardsSend, true);
    }

    public void SendCardPhom(CardLayout cardLayout, List<Sprite> sprites, string[] spritesId, bool setSpriteBefore)
    {
        // Takes the last sprites.Count children, last child first, as in SendCard.
        List<GameObject> cardsSend = GetCards(transform, sprites.Count);
        if (setSpriteBefore)
        {
            // Ids are set on the source cards before the flip and on the copies after it, since
            // copies start with the template's id.
            SetSpritesId(cardsSend, spritesId);
            StartCoroutine(SetSprites(cardsSend, sprites, 0.5f / speed, () => {
                List<GameObject> cardsNew = cardLayout.DrawMoreCard(cardsSend);
                SetSpritesId(cardsNew, spritesId);
                RemoveCards(cardsSend, true);
            }));
        }
        else
        {
            cardLayout.DrawMoreCard(cardsSend, sprites, spritesId);
            RemoveCards(cardsSend, true);
        }
    }

    public void SendCardPhom(CardLayout cardLayout, bool setSpriteBefore)
    {
        // Same flow as SendCard with a bool: every card is sent as a closed batch and this layout
        // is cleared.
        List<GameObject> cardsSend = GetAllCards();

        if (setSpriteBefore)
        {
            StartCoroutine(SetSprites(cardsSend, null, 0.5f / speed, () => {
                cardLayout.DrawForCardClose(cardsSend);
                DestroyAllCards();
            }));
        }
        else
        {
            cardLayout.DrawForCardClose(cardsSend, null, null);
            DestroyAllCards();
        }
    }

    /// <summary>
    /// Rebuilds the rows in the order of the given ids, recomputes positions, reorders siblings to
    /// match, and animates each card to its new slot.
    /// </summary>
    public void SortCard(string[] spritesId)
    {
        // Ids with no matching card are skipped, so the result may be shorter than spritesId.
        List<GameObject> cardsSelected = GetCardsFrom(spritesId);

        AddFullCardsToRow(cardsSelected);

        SetCardsPositionDefault();
        // Sibling order sets draw order for UI, so this keeps later cards drawn over earlier ones
        // after the sort.
        resetCardIndex();
        CardsMoveToDefaultPos();
    }

    /// <summary>
    /// Removes one card from cardsOld and from its row, drops the row if it became empty so no gap
    /// is left, and animates the rest to new slots.
    /// </summary>
    public void RemoveCard(GameObject card, bool isDestroy)
    {
        cardsOld.Remove(card);
        Row rowRemove = card.GetComponent<CardEvent>().myRow;
        rowRemove.Remove(card);
        if (rowRemove.Count == 0)
        {
            rows.Remove(rowRemove);
        }
        if (isDestroy)
        {
            Destroy(card);
        }
        SetCardsPositionDefault();
        CardsMoveToDefaultPos();
    }

    public void RemoveCards(List<GameObject> cards, bool isDestroy)
    {
        foreach (var card in cards)
        {
            RemoveCard(card, isDestroy);
        }
    }

    /// <summary>
    /// Clears all state and destroys every child; destruction is deferred to the end of the frame,
    /// so walking the children while destroying them is allowed here.
    /// </summary>
    public void DestroyAllCards()
    {
        cardsOld.Clear();
        rows.Clear();
        foreach (Transform t in transform)
        {
            Destroy(t.gameObject);
        }
    }

    /// <summary>
    /// Places length template cards at once with no animation, filling rows from scratch.
    /// </summary>
    public void FastDrawCard(int length)
    {
        List<GameObject> cards = AddCards(length);
        // Adding them to cardsOld lets later draws slide them.
        cardsOld.AddRange(cards);
        AddFullCardsToRow(cards);
        SetCardsPositionDefault();
        CardsToDefaultPos();
    }

    /// <summary>
    /// Instant placement of cards built straight from sprites; cards beyond the id array keep the
    /// template's id.
    /// </summary>
    public void FastDrawCard(List<Sprite> sprites, string[] spritesId)
    {
        List<GameObject> cards = AddCardsFrom(sprites);
        cardsOld.AddRange(cards);
        SetSpritesId(cards, spritesId);  
        AddFullCardsToRow(cards);
        SetCardsPositionDefault();
        CardsToDefaultPos();
    }

    /// <summary>
    /// Reads the isSelected flag from the CardEvent on each child, in sibling order.
    /// </summary>
    public List<GameObject> GetCardsSelected()
    {
        List<GameObject> cardsSelected = new List<GameObject>();
        foreach (Transform t in transform)
        {
            if (t.GetComponent<CardEvent>().isSelected)
            {
                cardsSelected.Add(t.gameObject);
            }
        }
        return cardsSelected;
    }

    /// <summary>
    /// Calls setHighlightCardSelected(false) on each child whose CardEvent reports it as selected.
    /// </summary>
    public void ClearCarsSelected()
    {
        foreach (Transform t in transform)
        {
            CardEvent cardEvent = t.GetComponent<CardEvent>();
            if (cardEvent.isSelected)
            {
                cardEvent.setHighlightCardSelected(false);
            }
        }
    }

    /// <summary>
    /// Ids of the selected children, in sibling order.
    /// </summary>
    public List<string> GetCardsSelectedId()
    {
        List<string> id = new List<string>();
        foreach (Transform t in transform)
        {
            if (t.GetComponent<CardEvent>().isSelected)
            {
                id.Add(t.GetComponent<CardEvent>().sprite_id);
            }
        }
        return id;
    }

    /// <summary>
    /// Ids in the same order as the given list; an empty list gives an empty array.
    /// </summary>
    public string[] GetCardsSelectedId(List<GameObject> cardsSelected)
    {
        int length = cardsSelected.Count;
        string[] arrId = new string[length];
        for (int i = 0; i < length; i++)
        {
            arrId[i] = cardsSelected[i].GetComponent<CardEvent>().sprite_id;
        }
        return arrId;
    }

    /// <summary>
    /// Shared tail of each animated draw: waits a frame, tweens every earlier card's position to
    /// its freshly computed default_pos, then appends the new cards to cardsOld.
    /// </summary>
    public IEnumerator CardsOldToDefaultPos(List<GameObject> cardsNew, EventDelegate.Callback onFinish)
    {
        yield return new WaitForSeconds(0);

        foreach (var card in cardsOld)
        {
            TweenPosition.Begin(card, 0.5f / speed, card.GetComponent<CardEvent>().default_pos);
        }

        cardsOld.AddRange(cardsNew);

        //trễ 0.5s sẽ xử lý callback
        yield return new WaitForSeconds(0.5f / speed);
        // The callback runs after the tween's full length, 0.5/speed seconds.
        if (onFinish != null) { onFinish(); }
    }

    /// <summary>
    /// Tweens one card's position, scale and rotation to its slot and the template's scale and
    /// rotation, then calls onFinish when the tween time has passed.
    /// </summary>
    public IEnumerator CardNewToDefaultPos(GameObject card, EventDelegate.Callback onFinish)
    {
        yield return new WaitForSeconds(0);

        MyTweenTransform.Begin(card, 0.5f / speed, card.GetComponent<CardEvent>().default_pos,
            CardDefault.transform.localScale,
            CardDefault.transform.localRotation);

        //trễ 0.5s sẽ xử lý callback
        yield return new WaitForSeconds(0.5f / speed);
        if (onFinish != null) { onFinish(); }
    }

    /// <summary>
    /// Bulk version of CardNewToDefaultPos; all cards move together and one callback fires.
    /// </summary>
    public IEnumerator CardsNewToDefaultPos(List<GameObject> cards, EventDelegate.Callback onFinish)
    {
        yield return new WaitForSeconds(0);

        foreach (var card in cards)
        {
            MyTweenTransform.Begin(card, 0.5f / speed, card.GetComponent<CardEvent>().default_pos,
            CardDefault.transform.localScale,
            CardDefault.transform.localRotation);
        }

        //trễ 0.5s sẽ xử lý callback
        yield return new WaitForSeconds(0.5f / speed);
        if (onFinish != null) { onFinish(); }
    }

    /// <summary>
    /// Chooses with even odds between the template's z angle and its negative, so a 10 degree
    /// template tilts cards 10 or -10 degrees.
    /// </summary>
    private float getRandomRotaionZ()
    {
        if (random.NextDouble() * 2 < 1)
        {
            return CardDefault.transform.localEulerAngles.z;
        }
        return -CardDefault.transform.localEulerAngles.z;
    }

    /// <summary>
    /// Like CardsNewToDefaultPos, but each card gets its own random tilt from getRandomRotaionZ.
    /// </summary>
    public IEnumerator CardsNewToDefaultPos_2(List<GameObject> cards, EventDelegate.Callback onFinish)
    {
        yield return new WaitForSeconds(0);

        foreach (var card in cards)
        {
            TweenTransform(card, 0.5f / speed, card.GetComponent<CardEvent>().default_pos,
            CardDefault.transform.localScale,
            Quaternion.Euler(0, 0, getRandomRotaionZ()));
        }

        //trễ 0.5s sẽ xử lý callback
        yield return new WaitForSeconds(0.5f / speed);
        if (onFinish != null) { onFinish(); }
    }

    /// <summary>
    /// Like CardsNewToDefaultPos, but the target rotation is the card's current one, so it keeps
    /// the tilt copied from its source.
    /// </summary>
    public IEnumerator CardsNewToDefaultPos_3(List<GameObject> cards, EventDelegate.Callback onFinish)
    {
        yield return new WaitForSeconds(0);

        foreach (var card in cards)
        {
            TweenTransform(card, 0.5f / speed, card.GetComponent<CardEvent>().default_pos,
            CardDefault.transform.localScale, card.transform.localRotation);
        }

        //trễ 0.5s sẽ xử lý callback
        yield return new WaitForSeconds(0.5f / speed);
        if (onFinish != null) { onFinish(); }
    }

    private void TweenTransform(GameObject card, float duration, Vector3 posision, Vector3 scale, Quaternion rotation)
    {
        MyTweenTransform.Begin(card, duration, posision, scale, rotation);
    }

    /// <summary>
    /// Flip animation: turns the card 90 degrees about y while squashing its height to three
    /// quarters, swaps the sprite at the edge-on midpoint, then turns back and restores the
    /// template scale. Each half lasts duration/2/speed, so callers that pass 0.5f/speed are
    /// divided by speed twice.
    /// </summary>
    public IEnumerator SetSprite(GameObject card, Sprite sprite, float duration, EventDelegate.Callback onFinish)      //duration /2
    {

        Vector3 rotation = card.transform.eulerAngles;
        rotation.y += 90;
        Vector3 scale = card.transform.localScale;
        scale.y *= 0.75f;

        TweenRotation twR = TweenRotation.Begin(card, duration / 2f / speed, Quaternion.Euler(rotation));
        twR.method = UITweener.Method.EaseOut;
        TweenScale.Begin(card, duration / 2f / speed, scale);
        yield return new WaitForSeconds(duration / 2f / speed);

        // A null sprite falls back to the template's sprite.
        SetSprite(card, sprite);

        // The target goes back by the 90 degrees added above, restoring the starting angle.
        rotation.y -= 90;

        TweenRotation twR2 = TweenRotation.Begin(card, duration / 2f / speed, Quaternion.Euler(rotation));
        twR2.method = UITweener.Method.EaseIn;
        TweenScale.Begin(card, duration / 2f / speed, CardDefault.transform.localScale);
        yield return new WaitForSeconds(duration / 2f / speed);

        if (onFinish != null) { onFinish(); }
    }

    /// <summary>
    /// Bulk flip: every card turns and squashes together, all sprites are swapped at once at the
    /// midpoint, then all turn back.
    /// </summary>
    public IEnumerator SetSprites(List<GameObject> cards, List<Sprite> sprites, float duration, EventDelegate.Callback onFinish)
    {
        foreach (var card in cards)
        {
            Vector3 rotation = card.transform.eulerAngles;
            rotation.y += 90;
            Vector3 scale = card.transform.localScale;
            scale.y *= 0.75f;

            TweenRotation twR = TweenRotation.Begin(card, duration / 2f / speed, Quaternion.Euler(rotation));
            twR.method = UITweener.Method.EaseOut;
            TweenScale.Begin(card, duration / 2f / speed, scale);
        }

        yield return new WaitForSeconds(duration / 2f / speed);
        // Cards beyond the sprite list, or all cards when sprites is null, get the template's
        // sprite.
        SetSprites(cards, sprites);

        foreach (var card in cards)
        {
            Vector3 rotation = card.transform.eulerAngles;
            // The second half aims y at zero rather than subtracting 90, so any starting y angle
            // is reset.
            rotation.y = 0;

            TweenRotation twR = TweenRotation.Begin(card, duration / 2f / speed, Quaternion.Euler(rotation));
            twR.method = UITweener.Method.EaseIn;
            TweenScale.Begin(card, duration / 2f / speed, CardDefault.transform.localScale);
            
        }
        yield return new WaitForSeconds(duration / 2f / speed);
        if (onFinish != null) { onFinish(); }
    }

    /// <summary>
    /// Creates a template copy under this layout with the template's local scale, rotation and
    /// sprite; it is not placed in any row.
    /// </summary>
    public GameObject AddCard()
    {
        GameObject card = Instantiate(CardDefault);
        card.transform.SetParent(transform);
        card.transform.localScale = CardDefault.transform.localScale;
        card.transform.localRotation = CardDefault.transform.localRotation;
        card.GetComponent<Image>().sprite = CardDefault.GetComponent<Image>().sprite;
        return card;
    }

    public List<GameObject> AddCards(int length)
    {
        List<GameObject> cards = new List<GameObject>();
        for (int i = 0; i < length; i++)
        {
            cards.Add(AddCard());
        }
        return cards;
    }

    /// <summary>
    /// Like AddCard, but with the given sprite as its face.
    /// </summary>
    public GameObject AddCardFrom(Sprite sprite)
    {
        GameObject card = Instantiate(CardDefault);
        card.transform.SetParent(transform);
        card.transform.localScale = CardDefault.transform.localScale;
        card.transform.localRotation = CardDefault.transform.localRotation;
        card.GetComponent<Image>().sprite = sprite;
        return card;
    }

    public List<GameObject> AddCardsFrom(List<Sprite> sprites)
    {
        List<GameObject> cards = new List<GameObject>();
        foreach (var sprite in sprites)
        {
            cards.Add(AddCardFrom(sprite));
        }
        return cards;
    }

    /// <summary>
    /// Creates the copy used by draws: a template instance under this layout that starts at the
    /// source's world position with the same on-screen size and rotation.
    /// </summary>
    public GameObject AddCardFrom(GameObject cardDraw)
    {
        GameObject card = Instantiate(CardDefault);
        card.transform.SetParent(transform);

        Rect rect = cardDraw.GetComponent<RectTransform>().rect;
        // Scale makes the template match the source's size: an 80 wide source at scale 1 with a
        // 100 wide template gives scaleX 0.8.
        float scaleX = cardDraw.transform.localScale.x * rect.width / cardWidth;
        float scaleY = cardDraw.transform.localScale.y * rect.height / cardHeight;
        card.transform.localScale = new Vector3(scaleX, scaleY, 1);
        card.transform.localRotation = cardDraw.transform.localRotation;

        // World position is set after reparenting, so the card starts exactly over the source
        // whatever the two parents are.
        card.transform.position = cardDraw.transform.position;

        card.GetComponent<Image>().sprite = cardDraw.GetComponent<Image>().sprite;
        return card;
    }

    public List<GameObject> AddCardsFrom(List<GameObject> cardsDraw)
    {
        List<GameObject> cardsAdd = new List<GameObject>();
        foreach (var cardDraw in cardsDraw)
        {
            cardsAdd.Add(AddCardFrom(cardDraw));
        }
        return cardsAdd;
    }

    /// <summary>
    /// Collects the last length children, last child first. With 5 children and length 3, start is
    /// 2 and the result is children 4, 3, 2; a length of zero, negative, or above the child count
    /// gives all children.
    /// </summary>
    public static List<GameObject> GetCards(Transform transform, int length)
    {
        List<GameObject> cards = new List<GameObject>();
        int transformLength = transform.childCount;
        int start = 0;

        if (length <= transformLength && length > 0)
        {
            start = transformLength - length;
        }

        for (int i = transformLength - 1; i >= start; i--)
        {
            cards.Add(transform.GetChild(i).gameObject);
        }
        return cards;
    }

    public List<GameObject> GetAllCards()
    {
        List<GameObject> cards = new List<GameObject>();
        foreach (Transform t in transform)
        {
            cards.Add(t.gameObject);
        }
        return cards;
    }

    /// <summary>
    /// Returns the first child whose CardEvent.sprite_id equals the id, or null if none does.
    /// </summary>
    public GameObject GetCardFrom(string spriteId)
    {
        foreach (Transform t in transform)
        {
            if (t.gameObject.GetComponent<CardEvent>().sprite_id.Equals(spriteId))
            {
                return t.gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// For each id in order, adds the first child with that id. A null array gives null, ids with
    /// no match are skipped, and a repeated id adds the same card twice.
    /// </summary>
    public List<GameObject> GetCardsFrom(string[] spritesId)
    {
        if (spritesId == null)
        {
            return null;
        }

        List<GameObject> cardsGet = new List<GameObject>();
        foreach (string idS in spritesId)
        {
            foreach (Transform t in transform)
            {
                if (t.gameObject.GetComponent<CardEvent>().sprite_id.Equals(idS))
                {
                    cardsGet.Add(t.gameObject);
                    break;
                }
            }
        }
        return cardsGet;
    }

    /// <summary>
    /// A null sprite means the template's sprite.
    /// </summary>
    public void SetSprite(GameObject card, Sprite sprite)
    {
        if (sprite == null)
        {
            sprite = CardDefault.GetComponent<Image>().sprite;
        }
        card.GetComponent<Image>().sprite = sprite;
    }

    /// <summary>
    /// Pairs cards and sprites by index; a null or short list leaves the extra cards on the
    /// template's sprite.
    /// </summary>
    public void SetSprites(List<GameObject> cards, List<Sprite> sprites)
    {
        int countSprite = 0;
        if (sprites != null) { countSprite = sprites.Count; }
        int countCard = cards.Count;
        for (int i = 0; i < countCard; i++)
        {
            if (i >= countSprite)
            {
                SetSprite(cards[i], null);
            }
            else
            {
                SetSprite(cards[i], sprites[i]);
            }
        }
    }

    /// <summary>
    /// A null id leaves the card's current id unchanged.
    /// </summary>
    public void SetSpriteId(GameObject card, string id)
    {
        if (id == null) { return; }
        card.GetComponent<CardEvent>().sprite_id = id;
    }

    /// <summary>
    /// Pairs by index and stops at the first card with no id, leaving it and the rest unchanged.
    /// </summary>
    public void SetSpritesId(List<GameObject> cards, string[] ids)
    {
        int countId = 0;
        if (ids != null) { countId = ids.Length; }
        int countCard = cards.Count;
        for (int i = 0; i < countCard; i++)
        {
            if (i >= countId) { return; }
            SetSpriteId(cards[i], ids[i]);
        }
    }

    /// <summary>
    /// Loads the sprite from Resources under "Card/c" plus the id; null or empty input gives null,
    /// which callers treat as the template's face.
    /// </summary>
    public static Sprite GetSprite(string path)
    {
        if (path == null || path.Length == 0)
        {
            return null;
        }
        return Resources.Load<Sprite>("Card/c" + path);
    }

    /// <summary>
    /// One entry per id, in order, null where loading fails; a null array gives an empty list.
    /// </summary>
    public static List<Sprite> GetSprites(string[] path)
    {
        int length = 0;
        if (path != null) { length = path.Length; }
        List<Sprite> sprites = new List<Sprite>();
        for (int i = 0; i < length; i++)
        {
            sprites.Add(GetSprite(path[i]));
        }
        return sprites;
    }

    /// <summary>
    /// Calls SetActivePanel with the flag on each card in cardsOld.
    /// </summary>
    public void SetPanelForCardOld(bool isActive)
    {
        foreach (GameObject card in cardsOld)
        {
            card.GetComponent<CardEvent>().SetActivePanel(isActive);
        }
    }

    /// <summary>
    /// Same call for the cards of one row.
    /// </summary>
    public void SetPanelForRow(Row row, bool isActive)
    {
        foreach (GameObject card in row)
        {
            card.GetComponent<CardEvent>().SetActivePanel(isActive);
        }
    }

    /// <summary>
    /// Adds to an existing row by index and links the card back to it; the index must already exist
    /// in rows.
    /// </summary>
    public void AddCardToRow(int rowIndex, GameObject card)
    {
        Row row = rows[rowIndex];
        row.Add(card);
        card.GetComponent<CardEvent>().myRow = row;
    }

    public void AddCardsToRow(int rowIndex, List<GameObject> cards)
    {
        Row row = rows[rowIndex];
        foreach (var card in cards)
        {
            row.Add(card);
            card.GetComponent<CardEvent>().myRow = row;
        }
    }

    /// <summary>
    /// Puts the card into the first row with room, per GetRowAddCards, and links it back to that
    /// row.
    /// </summary>
    public void AddCardToRow(GameObject card)
    {
        Row rowAddCards = GetRowAddCards();
        rowAddCards.Add(card);
        card.GetComponent<CardEvent>().myRow = rowAddCards;
    }

    public void AddCardsToRow(List<GameObject> cards)
    {
        foreach (var card in cards)
        {
            AddCardToRow(card);
        }
    }

    /// <summary>
    /// Walks RowsCount in order, creating rows as needed, and returns the first row below its
    /// capacity. With RowsCount {3, 4} and rows holding 3 and 2 cards, row 1 is returned. When all
    /// are full, or RowsCount is null or empty, the last row takes the card, created if rows is
    /// empty.
    /// </summary>
    public Row GetRowAddCards()
    {
        int rowsLength = 0;
        if (RowsCount != null) { rowsLength = RowsCount.Length; }

        for (int i = 0; i < rowsLength; i++)
        {
            if (i >= rows.Count)
            {
                rows.Add(new Row());
            }
            Row rowTmp = rows[i];
            if (rowTmp.Count < RowsCount[i])
            {
                return rowTmp;
            }
        }
        if (rows.Count == 0)
        {
            rows.Add(new Row());
        }
        return rows[rows.Count - 1];
    }

    /// <summary>
    /// Rebuilds rows from scratch, filling each row to its RowsCount capacity in card order. If
    /// cards run out, later rows are not created; extra cards go to the last row through
    /// AddCardToRow.
    /// </summary>
    public void AddFullCardsToRow(List<GameObject> cards)
    {
        int cardsLength = cards.Count;
        int index = 0;

        rows.Clear();

        int rowsLength = RowsCount.Length;
        for (int i = 0; i < rowsLength; i++)
        {
            Row row = new Row();
            rows.Add(row);
            int rowCount = RowsCount[i];
            for (int j = 0; j < rowCount; j++)
            {
                if (index >= cardsLength)
                {
                    return;
                }
                GameObject card = cards[index];
                row.Add(card);
                card.GetComponent<CardEvent>().myRow = row;
                index++;

            }
        }
        for (; index < cardsLength; index++)
        {
            AddCardToRow(cards[index]);
        }
    }

    /// <summary>
    /// Recomputes default_pos for every card in rows without moving any card.
    /// </summary>
    public void SetCardsPositionDefault()
    {
        if (drawType == DrawType.LeftToRight_TopToBot)
        {
            LeftToRight_TopToBot();
        }
        else if (drawType == DrawType.TopToBot_LeftToRight)
        {
            TopToBot_LeftToRight();
        }
    }

    /// <summary>
    /// Rows stack top to bottom and cards in a row run left to right. Spacing shrinks, even below
    /// zero so cards overlap, whenever the configured spacing would overflow the layout, then
    /// gravity aligns the block.
    /// </summary>
    public void LeftToRight_TopToBot()
    {
        float spacingX = this.spacingX;
        if (fixSpacingX)
            spacingX = GetSpacingXMin(width, cardWidth);

        float spacingY = this.spacingY;
        float top = 0;
        int rowCount = rows.Count;

        float totalHeight = cardHeight;

        if (rowCount > 1)
        {
            // If the layout is no taller than one card, every row stacks exactly on the first.
            if (height <= cardHeight)
            {
                spacingY = -cardHeight;
            }
            else
            {
                totalHeight = rowCount * cardHeight + (rowCount - 1) * spacingY;
                if (totalHeight > height)
                {
                    // Squeezes rows to fit: 3 rows of 100 with spacing 20 in a height of 250 need
                    // 340, so spacing becomes (250 - 300) / 2 = -25 and rows overlap by 25.
                    spacingY = (height - rowCount * cardHeight) / (rowCount - 1);
                    totalHeight = height;
                }
            }
        }

        if (gravityY == GravityY.Top)
        {
            top = topLayout;
        }
        else if (gravityY == GravityY.Mid)
        {
            // With Mid, the block is centred: height 400 and block 250 gives top 75 below the
            // layout's top edge.
            top = topLayout - (height - totalHeight) / 2;
        }
        else if (gravityY == GravityY.Bot)
        {
            top = topLayout - (height - totalHeight);
        }

        for (int i = 0; i < rowCount; i++)
        {
            Row row = rows[i];
            // Each row sits one card height plus spacing below the previous one.
            row.top = top - i * (cardHeight + spacingY);
            int cardCount = row.Count;
            row.spacingX = spacingX;
            row.width = cardWidth;
            // A lone card needs no spacing; its row width stays one card wide.
            if (cardCount > 1)
            {
                if (width <= cardWidth)
                {
                    row.spacingX = -cardWidth;
                }
                else
                {
                    row.width = cardCount * cardWidth + (cardCount - 1) * row.spacingX;
                    if (row.width > width)
                    {
                        // Same squeeze per row: 6 cards of 100 in a width of 500 with spacing 10
                        // need 650, so spacing becomes (500 - 600) / 5 = -20.
                        row.spacingX = (width - cardCount * cardWidth) / (cardCount - 1);
                        row.width = width;
                    }
                }
            }

            if (gravityX == GravityX.Left)
            {
                row.left = leftLayout;
            }
            else if (gravityX == GravityX.Center)
            {
                row.left = leftLayout + (width - row.width) / 2f;
            }
            else if (gravityX == GravityX.Right)
            {
                row.left = leftLayout + width - row.width;
            }


            for (int j = 0; j < cardCount; j++)
            {
                GameObject card = row[j];
                // default_pos is the pivot position, so the template's edge offsets are subtracted
                // from the computed left and top edges.
                card.GetComponent<CardEvent>().default_pos = new Vector2()
                {
                    x = row.left + j * (cardWidth + row.spacingX) - leftCard,
                    y = row.top - topCard,

                };
                // Stores a third of the horizontal step and minus a third of the vertical step on
                // the card.
                card.GetComponent<CardEvent>().delta_pivot = new Vector3((cardWidth + row.spacingX) / 3, -(cardHeight + spacingY) / 3, 0);
            }
            // Right edge of the last card, or one card width left of row.left for an empty row.
            row.right = cardCount > 0 ? row[cardCount - 1].GetComponent<CardEvent>().default_pos.x + leftCard + cardWidth : row.left - cardWidth;
        }
    }

    /// <summary>
    /// Transposed layout: each Row is a column, columns run left to right and cards in a column run
    /// top to bottom. The Row's spacingX field holds the vertical gap between cards here, and
    /// fixSpacingX controls vertical spacing.
    /// </summary>
    public void TopToBot_LeftToRight()
    {
        float spacingX = this.spacingX;
        float spacingY = this.spacingY;
        if (fixSpacingX)
            spacingY = GetSpacingYMin(height, cardHeight);


        float left = 0;
        int rowCount = rows.Count;

        float totalWidth = cardWidth;

        if (rowCount > 1)
        {
            if (width <= cardWidth)
            {
                spacingX = -cardWidth;
            }
            else
            {
                totalWidth = rowCount * cardWidth + (rowCount - 1) * spacingX;
                if (totalWidth > width)
                {
                    // Squeezes columns to fit the width, as rows are squeezed to fit the height in
                    // LeftToRight_TopToBot.
                    spacingX = (width - rowCount * cardWidth) / (rowCount - 1);
                    totalWidth = width;
                }
            }
        }

        if (gravityX == GravityX.Left)
        {
            left = leftLayout;
        }
        else if (gravityX == GravityX.Center)
        {
            left = leftLayout + (width - totalWidth) / 2;
        }
        else if (gravityX == GravityX.Right)
        {
            left = leftLayout + (width - totalWidth);
        }

        for (int i = 0; i < rowCount; i++)
        {
            Row row = rows[i];
            row.left = left + i * (cardWidth + spacingX);
            int cardCount = row.Count;
            row.spacingX = spacingY;
            row.height = cardHeight;
            if (cardCount > 1)
            {
                if (height <= cardHeight)
                {
                    row.spacingX = -cardHeight;
                }
                else
                {
                    row.height = cardCount * cardHeight + (cardCount - 1) * row.spacingX;
                    if (row.height > height)
                    {
                        // Squeezes the cards in a column to fit the height, using the same formula
                        // with heights.
                        row.spacingX = (height - cardCount * cardHeight) / (cardCount - 1);
                        row.height = height;
                    }
                }
            }

            if (gravityY == GravityY.Top)
            {
                row.top = topLayout;
            }
            else if (gravityY == GravityY.Mid)
            {
                row.top = topLayout - (height - row.height) / 2f;
            }
            else if (gravityY == GravityY.Bot)
            {
                row.top = topLayout - (height - row.height);
            }


            for (int j = 0; j < cardCount; j++)
            {
                GameObject card = row[j];
                card.GetComponent<CardEvent>().default_pos = new Vector2()
                {
                    x = row.left - leftCard,
                    y = row.top - j * (cardHeight + row.spacingX) - topCard
                };
                card.GetComponent<CardEvent>().delta_pivot = new Vector3((cardWidth + row.spacingX) / 3, -(cardHeight + spacingY) / 3, 0);
            }
        }
    }

    /// <summary>
    /// One horizontal spacing for all rows: the configured value unless the longest row would
    /// overflow the width. Width 500, card 100 and a longest row of 6 give (500 - 600) / 5 = -20. A
    /// layout no wider than a card gives -cardWidth, so cards stack fully.
    /// </summary>
    public float GetSpacingXMin(float width, float cardWidth)
    {
        if (width <= cardWidth)
        {
            return -cardWidth;
        }
        if (rows.Count <= 1)
        {
            return spacingX;
        }
        // đếm row lớn nhất
        int maximumMaxCardNumber = rows[0].Count;
        foreach (Row row in rows)
        {
            if (row.Count > maximumMaxCardNumber)
            {
                maximumMaxCardNumber = row.Count;
            }
        }
        // With at most two cards per row the configured spacing is returned, and per-row squeezing
        // still applies afterwards.
        if (maximumMaxCardNumber <= 2)
        {
            return spacingX;
        }

        // tính toán lại spacing
        float newSpacingX = (width - maximumMaxCardNumber * cardWidth) / (maximumMaxCardNumber - 1);

        // Never wider than the configured spacing.
        return newSpacingX < spacingX ? newSpacingX : spacingX;
    }

    /// <summary>
    /// Vertical counterpart of GetSpacingXMin, used by the column layout.
    /// </summary>
    public float GetSpacingYMin(float height, float cardHeight)
    {
        if (height <= cardHeight)
        {
            return -cardHeight;
        }
        if (rows.Count <= 1)
        {
            return spacingY;
        }
        // đếm row lớn nhất
        int maximumMaxCardNumber = rows[0].Count;
        foreach (Row row in rows)
        {
            if (row.Count > maximumMaxCardNumber)
            {
                maximumMaxCardNumber = row.Count;
            }
        }
        if (maximumMaxCardNumber <= 2)
        {
            return spacingY;
        }

        // tính toán lại spacing
        float newSpacingY = (height - maximumMaxCardNumber * cardHeight) / (maximumMaxCardNumber - 1);

        return newSpacingY < spacingY ? newSpacingY : spacingY;
    }

    /// <summary>
    /// Moves each card to the end of the sibling list in row order, so draw order follows layout
    /// order. Reparenting keeps the world transform, so local scale and rotation are reset to the
    /// template's and the local position is put back.
    /// </summary>
    public void resetCardIndex()
    {
        foreach (var row in rows)
        {
            foreach (var card in row)
            {
                Vector3 posiLocal = card.transform.localPosition;
                card.transform.SetParent(null);
                card.transform.SetParent(transform);
                card.transform.localScale = CardDefault.transform.localScale;
                card.transform.localRotation = CardDefault.transform.localRotation;
                card.transform.localPosition = posiLocal;
            }
        }
    }

    /// <summary>
    /// Snaps every child to its default_pos with no animation.
    /// </summary>
    public void CardsToDefaultPos()
    {
        foreach (Transform child in transform)
        {
            child.localPosition = child.gameObject.GetComponent<CardEvent>().default_pos;
        }
    }

    /// <summary>
    /// Hands the move to each child's CardEvent.moveToDefault.
    /// </summary>
    public void CardsMoveToDefaultPos()
    {
        foreach (Transform child in transform)
        {
            child.gameObject.GetComponent<CardEvent>().moveToDefault();
        }
    }

    /// <summary>
    /// Changes a card's pivot without moving it on screen by shifting its local position by the
    /// pivot change times the rect size. A 100 wide rect moving its pivot x from 0.5 to 0 shifts x
    /// by -50.
    /// </summary>
    public void changePivot(GameObject card, Vector2 new_pivot)
    {
        var rectTransform = card.GetComponent<RectTransform>();
        var deltaPosition = card.transform.localPosition;
        deltaPosition.x += rectTransform.rect.width * (new_pivot.x - rectTransform.pivot.x);
        deltaPosition.y += rectTransform.rect.height * (new_pivot.y - rectTransform.pivot.y);
        rectTransform.pivot = new_pivot;
        rectTransform.localPosition = deltaPosition;
    }
}
