/*
 * Shows played card groups stacked in the middle of the table. SetPlayingCard instantiates the
 * prefab as a child, sets its cards, places it at the given world position and tweens it to the
 * parent's origin. When that tween finishes, SortListCardPlay trims the oldest group once there
 * are more than three, fades all but the newest, and stacks them upward. ResetCardPlay clears
 * every group at once, while RemoveCardTLMN does the same after one second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CenterCardPlaying : MonoBehaviour
{

    [SerializeField]
    private GameObject _TienLenCardPlaying;

    [SerializeField]
    private List<GameObject> ListCardPlay = new List<GameObject>();

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    [ContextMenu("PlayingCard")]
    public void SetPlayingCard(string card, List<GameObject> listCard, Vector3 startPos)
    {
        // A null card fills in sample values so the context-menu entry can be run without
        // arguments.
        if (card == null)
        {
            card = "1#2#4#8";
            startPos = new Vector3(100, 0, 0);
        }

        GameObject cardPlay = Instantiate(_TienLenCardPlaying);

        cardPlay.transform.SetParent(gameObject.transform);

        cardPlay.transform.localScale = new Vector3(1, 1, 1);

        cardPlay.GetComponent<TienLenCardPlaying>().setCardPlaying(card);

        cardPlay.transform.position = startPos;
        ListCardPlay.Add(cardPlay);

        TweenPosition tp = TweenPosition.Begin(cardPlay, 0.3f, new Vector3(0, 0, 0));
        tp.onFinished.Clear();
        EventDelegate.Add(tp.onFinished, SortListCardPlay);
    }

    [ContextMenu("SortCard")]
    void SortListCardPlay() // Xếp lại những cây bài đánh ra giữa bàn
    {
        // Removes only the single oldest group per call, even if the count is above four.
        if (ListCardPlay.Count > 3)
        {
            Destroy(ListCardPlay[0]);
            ListCardPlay.Remove(ListCardPlay[0]);
        }

        for (int i = 0; i < ListCardPlay.Count; i++)
        {

            // The list is walked in reverse, so i = 0 is the newest group. It stays unfaded at y
            // 0, and older groups fade and sit at y 30, 60 and so on.
            GameObject cardPlay = ListCardPlay[ListCardPlay.Count - i - 1]; // Lấy những cây bài sắp xếp ngược lại do card đánh ra được để lên đầu list

            if (i > 0 && cardPlay != null)
            {
                cardPlay.GetComponent<TienLenCardPlaying>().FadeCard();
            }

            if (cardPlay != null)
            {
                TweenPosition tp = TweenPosition.Begin(cardPlay, 0.2f, new Vector3(0, i * 30, 0));
                tp.onFinished.Clear();
            }

        }
    }

    public void ResetCardPlay()
    {
        for (int i = 0; i < ListCardPlay.Count; i++)
        {
            Destroy(ListCardPlay[i]);
        }
        ListCardPlay.Clear();
    }

    IEnumerator RemoveCardTLMNDelayed()
    {
        yield return new WaitForSeconds(1);

        for (int i = 0; i < ListCardPlay.Count; i++)
        {
            Destroy(ListCardPlay[i]);
        }
        ListCardPlay.Clear();
    }

    public void RemoveCardTLMN()
    {
        StartCoroutine(RemoveCardTLMNDelayed());
    }

}
