/*
 * Colours one history dot: a true argument shows the red sprite and false shows the green one.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemHistoryXdController : MonoBehaviour
{
    [SerializeField] private Image ImgDot;
    [SerializeField] private Sprite dot_red;
    [SerializeField] private Sprite dot_green;

    public void setHistoryItemData(bool chan)
    {
        if (chan)
        {
            ImgDot.sprite = dot_red;
        }
        else
        {
            ImgDot.sprite = dot_green;
        }
    }
}
