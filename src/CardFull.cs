/*
 * Animates a deck of card objects and a hand that deals them. Cards are instantiated as children
 * of this object and stacked diagonally, then reparented one at a time to players' CardsDraw
 * transforms, each with a random position and rotation tween. The handPosDefault field is the
 * hand's resting local position: it moves up 0.2 per card added and down 0.2 per card dealt or
 * destroyed, so the hand follows the top of the stack. Each public deal method chains coroutines
 * through callbacks: the hand tweens in, cards are added or dealt, CardPlayer fills each player's
 * cards, and the hand tweens out. handIn records whether the hand is shown, so moveHand skips a
 * tween that would change nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CardFull : MonoBehaviour {
    public GameObject Canvas;
    public GameObject CardDefault;
    public GameObject Hand;
    public GameObject[] Players;

    /// <summary>
    /// Resting local position of the hand, shifted by 0.2 on x and y for every card added or
    /// removed.
    /// </summary>
    Vector2 handPosDefault;
    /// <summary>
    /// True once moveHand(true) has run and until moveHand(false); it starts false in Awake because
    /// the hand is parked off-screen there.
    /// </summary>
    bool handIn;
    /// <summary>
    /// Upper bound on the length of the nudge vector in the list overload of drawCardsFor.
    /// </summary>
    public float handLength = 50;
    /// <summary>
    /// Every duration and delay is divided by this, so speed 2 turns the 0.5 s hand tween into 0.25
    /// s.
    /// </summary>
    public float speed = 1;

    /// <summary>
    /// Shared by all instances; getRandom draws from it.
    /// </summary>
    public static System.Random random = new System.Random();

    /// <summary>
    /// Detaches the CardDefault template from its parent, restoring its local scale and rotation
    /// after the move so copies keep the same look. It then stores the hand's rest position and
    /// parks the hand below view.
    /// </summary>
    void Awake() {
        Vector3 scale = CardDefault.transform.localScale;
        Quaternion rotation = CardDefault.transform.localRotation;
        CardDefault.transform.SetParent(null);
        CardDefault.transform.localScale = scale;
        CardDefault.transform.localRotation = rotation;

        handPosDefault = Hand.transform.localPosition;
        Vector3 handPos = Hand.transform.position;
        // The world y becomes minus half the hand's rect height times the canvas x scale, the same
        // off-screen target that moveHand(false) uses.
        handPos.y = -Hand.GetComponent<RectTransform>().rect.height / 2 * Canvas.transform.localScale.x;
        Hand.transform.position = handPos;

        handIn = false;
    }

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }


    /// <summary>
    /// Clears cards on this object, on every player's draw area and in every player's hand, then
    /// moves the hand in, adds 52 cards and moves the hand out. The clearing lowers handPosDefault
    /// first, so the hand lands at the empty-stack position.
    /// </summary>
    [ContextMenu("draw cards")]
    public void DrawCards() {
        destroyAllCards();
        destroyPlayerCardsDraw();
        destroyPayerCards();
        StartCoroutine(moveHand(true, () => {
            StartCoroutine(addCards(52, () => {
                StartCoroutine(moveHand(false, null));
            }));
        }));
    }

    /// <summary>
    /// Adds 52 cards on top of any already present, deals the top 13 children to the first player
    /// only, then moves drawn cards into hands for all players.
    /// </summary>
    [ContextMenu("Draw Cards For Player")]
    public void DrawCardsForPlayer() {
        StartCoroutine(moveHand(true, () => {
            StartCoroutine(addCards(52, () => {
                StartCoroutine(drawCardsFor(Players[0].GetComponent<CardPlayer>().CardsDraw.transform, 13, () => {
                    setPayerCards();
                    StartCoroutine(moveHand(false, null));
                }));
            }));
        }));
    }

    /// <summary>
    /// Deals existing cards without adding new ones. With 12 and at least 12 children, the top 12
    /// go round-robin, e.g. 3 each for 4 players, starting with Players[0].
    /// </summary>
    [ContextMenu("Draw Cards For Full Player")]
    public void DrawCardsForFullPlayer() {
        List<Transform> cardsDraw = new List<Transform>();
        foreach (GameObject player in Players) {
            cardsDraw.Add(player.GetComponent<CardPlayer>().CardsDraw.transform);
        }
        StartCoroutine(moveHand(true, () => {
            StartCoroutine(drawCardsFor(cardsDraw, 0, 12, () => {
                setPayerCards();
                StartCoroutine(moveHand(false, null));
            }));
        }));
    }

    /// <summary>
    /// A count of 0 makes drawCardsFor deal every child card.
    /// </summary>
    [ContextMenu("Draw Full Cards For Full Player")]
    public void DrawFullCardsForFullPlayer() {
        List<Transform> cardsDraw = new List<Transform>();
        foreach (GameObject player in Players) {
            cardsDraw.Add(player.GetComponent<CardPlayer>().CardsDraw.transform);
        }
        StartCoroutine(moveHand(true, () => {
            StartCoroutine(drawCardsFor(cardsDraw, 0, 0, () => {
                setPayerCards();
                StartCoroutine(moveHand(false, null));
            }));
        }));
    }

    /// <summary>
    /// Same deal as DrawFullCardsForFullPlayer, but hands are filled through
    /// AddCardsDrawToMyCards2.
    /// </summary>
    [ContextMenu("Draw Full Cards For Full Player 2")]
    public void DrawFullCardsForFullPlayer2() {
        List<Transform> cardsDraw = new List<Transform>();
        foreach (GameObject player in Players) {
            cardsDraw.Add(player.GetComponent<CardPlayer>().CardsDraw.transform);
        }
        StartCoroutine(moveHand(true, () => {
            StartCoroutine(drawCardsFor(cardsDraw, 0, 0, () => {
                setPayerCards2();
                StartCoroutine(moveHand(false, null));
            }));
        }));
    }

    /// <summary>
    /// Tweens the hand in or out over 0.5/speed seconds and passes onFinish to the tween. If the
    /// hand is already in the requested state, onFinish runs at once, so callback chains still go
    /// on.
    /// </summary>
    public IEnumerator moveHand(bool isIn, EventDelegate.Callback onFinish) {
        yield return new WaitForSeconds(0);
        if (isIn != handIn) {
            handIn = isIn;
            TweenPosition twP;
            if (isIn) {
                twP = TweenPosition.Begin(Hand, 0.5f / speed, handPosDefault);
                if (onFinish != null) {
                    twP.SetOnFinished(onFinish);
                } else {
                    // The tweener returned by Begin may be one already on Hand, so leftover finish
                    // callbacks are cleared when none is given.
                    twP.onFinished.Clear();
                }
            } else {
                Vector3 handPos = Hand.transform.position;
                handPos.y = -Hand.GetComponent<RectTransform>().rect.height / 2 * Canvas.transform.localScale.x;
                // The last argument makes the off-screen target a world position, matching how
                // Awake computed it.
                twP = TweenPosition.Begin(Hand, 0.5f / speed, handPos, true);
                if (onFinish != null) {
                    twP.SetOnFinished(onFinish);
                } else {
                    twP.onFinished.Clear();
                }
            }
        } else {
            if (onFinish != null) {
                onFinish();
            }
        }
    }

    /// <summary>
    /// Spawns cards 0.01/speed seconds apart. Card i sits at local (0.2i, 0.2i), so the 52nd card
    /// is at (10.2, 10.2), and the hand moves up 0.2 with each card. With no callback, the hand is
    /// sent out afterwards.
    /// </summary>
    public IEnumerator addCards(int cardsLength, EventDelegate.Callback onFinish) {
        Vector3 handPos = Vector3.zero;
        for (int i = 0; i < cardsLength; i++) {
            yield return new WaitForSeconds(0.01f / speed);
            GameObject card = Instantiate(CardDefault);
            card.transform.SetParent(transform);
            card.transform.localScale = CardDefault.transform.localScale;
            card.transform.localRotation = CardDefault.transform.localRotation;
            handPos.x = i * 0.2f;
            handPos.y = handPos.x;
            card.transform.localPosition = handPos;
            handPosDefault.x += 0.2f;
            handPosDefault.y += 0.2f;
            Hand.transform.localPosition = handPosDefault;
        }
        if (onFinish != null) {
            onFinish();
        } else {
            StartCoroutine(moveHand(false, null));
        }
    }

    /// <summary>
    /// Deals children from the last index downward, since the top card was added last. With 52
    /// children and count 13, min is 39, so children 51 to 39 are dealt. A count of 0, a negative
    /// count or more than childCount deals them all.
    /// </summary>
    public IEnumerator drawCardsFor(Transform cardDraw, int cardsLength, EventDelegate.Callback onFinish) {
        int childCount = transform.childCount;
        int min = (cardsLength > childCount || cardsLength <= 0) ? 0 : childCount - cardsLength;
        for (int i = childCount - 1; i >= min; i--) {
            yield return new WaitForSeconds(0.05f / speed);
            GameObject card = transform.GetChild(i).gameObject;
            card.transform.SetParent(cardDraw);
            // Each card lands within ±20 units of its new parent's origin, turned by up to ±45
            // degrees.
            TweenPosition twP = TweenPosition.Begin(card, 0.2f / speed, new Vector3(getRandom(-20, 20), getRandom(-20, 20), 0));
            twP.method = UITweener.Method.EaseOut;
            TweenRotation twR = TweenRotation.Begin(card, 0.2f / speed, Quaternion.Euler(0, 0, getRandom(-45, 45)));
            twR.onFinished.Clear();
            twP.onFinished.Clear();

            // The hand-to-target direction is scaled to length 30 in x and y. The hand jolts that
            // far toward the player, then tweens back to the lowered handPosDefault.
            Vector3 vt3 = getVector(Hand.transform, cardDraw);
            float length = 30;
            float lengthVt3 = Mathf.Sqrt(Mathf.Pow(vt3.x, 2) + Mathf.Pow(vt3.y, 2));
            float ratio = length / lengthVt3;
            vt3.x *= ratio;
            vt3.y *= ratio;
            handPosDefault.x -= 0.2f;
            handPosDefault.y -= 0.2f;
            MoveByLocal(Hand, 0.01f / speed, vt3, () => {
                TweenPosition twP2 = TweenPosition.Begin(Hand, 0.01f / speed, handPosDefault);
                twP2.onFinished.Clear();
            });
        }
        // Waits one card-tween length so the last card settles before the callback.
        yield return new WaitForSeconds(0.2f / speed);
        if (onFinish != null) {
            onFinish();
        } else {
            StartCoroutine(moveHand(false, null));
        }
    }

    /// <summary>
    /// Deals round-robin to several targets. Adding childCount-1 to indexStart makes the first
    /// dealt card (i = childCount-1) go to indexStart % count. With 4 targets and 52 cards,
    /// children 51, 50, 49, 48 go to targets 0, 1, 2, 3, and child 47 goes to target 0 again.
    /// cardsDraw needs at least one transform, because the index is taken modulo its count.
    /// </summary>
    public IEnumerator drawCardsFor(List<Transform> cardsDraw, int indexStart, int cardsLength, EventDelegate.Callback onFinish) {
        int childCount = transform.childCount;
        int min = (cardsLength > childCount || cardsLength <= 0) ? 0 : childCount - cardsLength;
        indexStart += childCount - 1;
        List<Vector2> vt2s = new List<Vector2>();
        foreach (Transform cardDraw in cardsDraw) {
            Vector2 vt2 = getVector(Hand.transform, cardDraw);
            // Nudge vectors are computed once per target and limited to handLength, so a far seat
            // gives at most a 50-unit jolt by default.
            vt2 = Vector2.ClampMagnitude(vt2, handLength);
            vt2s.Add(vt2);
        }
        for (int i = childCount - 1; i >= min; i--) {
            yield return new WaitForSeconds(0.03f / speed);
            int index = (indexStart - i) % cardsDraw.Count;
            Transform cardDraw = cardsDraw[index];
            GameObject card = transform.GetChild(i).gameObject;
            card.transform.SetParent(cardDraw);
            TweenPosition twP = TweenPosition.Begin(card, 0.2f / speed, new Vector3(getRandom(-20, 20), getRandom(-20, 20), 0));
            twP.method = UITweener.Method.EaseOut;
            TweenRotation twR = TweenRotation.Begin(card, 0.2f / speed, Quaternion.Euler(0, 0, getRandom(-45, 45)));
            twR.onFinished.Clear();
            twP.onFinished.Clear();

            handPosDefault.x -= 0.2f;
            handPosDefault.y -= 0.2f;
            //back
            Hand.transform.localPosition = (handPosDefault + vt2s[index]);
            yield return new WaitForSeconds(0.02f / speed);
            //in
            Hand.transform.localPosition = handPosDefault;
        }
        yield return new WaitForSeconds(0.2f / speed);
        if (onFinish != null) {
            onFinish();
        } else {
            StartCoroutine(moveHand(false, null));
        }
    }

    /// <summary>
    /// Builds the same diagonal stack at once. It only updates handPosDefault, so the hand reaches
    /// the new top at the next moveHand(true).
    /// </summary>
    public void addCards(int cardsLength) {
        Vector3 handPos = Vector3.zero;
        for (int i = 0; i < cardsLength; i++) {
            GameObject card = Instantiate(CardDefault);
            card.transform.SetParent(transform);
            card.transform.localScale = CardDefault.transform.localScale;
            card.transform.localRotation = CardDefault.transform.localRotation;
            handPos.x = i * 0.2f;
            handPos.y = handPos.x;
            card.transform.localPosition = handPos;
            handPosDefault.x += 0.2f;
            handPosDefault.y += 0.2f;
        }
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so destroyAllCards can loop over children
    /// while removing them. Each removal lowers the hand rest position by 0.2.
    /// </summary>
    public void destroyCard(GameObject card) {
        Destroy(card);
        handPosDefault.x -= 0.2f;
        handPosDefault.y -= 0.2f;
    }

    public void destroyCards(List<GameObject> cards) {
        foreach (GameObject card in cards) {
            destroyCard(card);
        }
    }

    public void destroyAllCards() {
        foreach (Transform card in transform) {
            destroyCard(card.gameObject);
        }
    }

    public void destroyPlayerCardsDraw() {
        foreach (GameObject player in Players) {
            player.GetComponent<CardPlayer>().destroyAllCardsDraw();
        }
    }

    public void destroyPayerCards() {
        foreach (GameObject player in Players) {
            player.GetComponent<CardPlayer>().destroyMyCards();
        }
    }

    public void showPayerCards(bool isShow) {
        foreach (GameObject player in Players) {
            player.GetComponent<CardPlayer>().MyCards.SetActive(isShow);
        }
    }

    public void setPayerCards() {
        foreach (GameObject player in Players) {
            player.GetComponent<CardPlayer>().AddCardsDrawToMyCards();
        }
    }

    public void setPayerCards2() {
        foreach (GameObject player in Players) {
            player.GetComponent<CardPlayer>().AddCardsDrawToMyCards2();
        }
    }

    /// <summary>
    /// The target is the current local position plus the offset, so the move is relative.
    /// </summary>
    public static void MoveByLocal(GameObject gameObject, float duration, Vector3 position, EventDelegate.Callback onFinish) {
        Vector3 pos = gameObject.transform.localPosition;
        position.x += pos.x;
        position.y += pos.y;
        position.z += pos.z;
        TweenPosition twP = TweenPosition.Begin(gameObject, duration, position);
        if (onFinish != null) {
            twP.SetOnFinished(onFinish);
        } else {
            twP.onFinished.Clear();
        }
    }

    /// <summary>
    /// Returns degrees counter-clockwise from +x. Atan covers (-90, 90), and 180 is added when x
    /// &lt; 0. So (-1, 1) gives 135, (1, -1) gives -45, and (0, 0) gives 0.
    /// </summary>
    public static float getAngle(Vector3 vecter3) {
        if (vecter3.x == 0) {
            if (vecter3.y == 0) {
                return 0;
            }
            return vecter3.y > 0 ? 90 : 270;
        }
        float angleTemp = RadianToAngle(Mathf.Atan(vecter3.y / vecter3.x));
        if (vecter3.x < 0) {
            angleTemp += 180;
        }
        return angleTemp;
    }

    /// <summary>
    /// Angle in the xy plane from the arccos of the dot product over the product of lengths, from 0
    /// to 180. For example, (1, 0) and (0, 1) give 90.
    /// </summary>
    public static float getAngle(Vector3 vecterStart, Vector3 vecterEnd) {
        float lengthStart = Mathf.Sqrt(Mathf.Pow(vecterStart.x, 2) + Mathf.Pow(vecterStart.y, 2));
        float lengthEnd = Mathf.Sqrt(Mathf.Pow(vecterEnd.x, 2) + Mathf.Pow(vecterEnd.y, 2));
        float vt3Tich = vecterStart.x * vecterEnd.x + vecterStart.y * vecterEnd.y;
        return RadianToAngle(Mathf.Acos(vt3Tich / (lengthStart * lengthEnd)));
    }

    /// <summary>
    /// Difference of world positions; z is dropped by the conversion to Vector2.
    /// </summary>
    public static Vector2 getVector(Transform transformStart, Transform transformEnd) {
        return (transformEnd.position - transformStart.position);
    }

    /// <summary>
    /// Uniform in [start, end), because NextDouble is in [0, 1).
    /// </summary>
    public static float getRandom(float start, float end) {
        return start + (end - start) * (float)random.NextDouble();
    }

    public static float RadianToAngle(float radian) {
        return radian * 180 / Mathf.PI;
    }

    public static float AngleToRadian(float angle) {
        return angle * Mathf.PI / 180;
    }
}
