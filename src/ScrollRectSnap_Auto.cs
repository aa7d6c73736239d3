/*
 * The headline marquee: the message runs from the right edge to the left, then starts again.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollRectSnap_Auto : MonoBehaviour
{
    [SerializeField] private Text TxtMsg;
    [SerializeField] private float Speed = 80f;
    [SerializeField] private float Width = 800f;

    public void updateMsg(string msg)
    {
        TxtMsg.text = msg;
        TxtMsg.transform.localPosition = new Vector3(Width / 2, 0, 0);
    }

    void Update()
    {
        Vector3 pos = TxtMsg.transform.localPosition;
        pos.x -= Speed * Time.deltaTime;
        if (pos.x < -Width / 2 - TxtMsg.preferredWidth)
        {
            pos.x = Width / 2;
        }
        TxtMsg.transform.localPosition = pos;
    }
}
