/*
 * The dealer's panel at the Xoc Dia table: while a round ends its buttons (BtnBoCai gives up the
 * dealer seat) turn back on; during betting they are off.
 */
using UnityEngine;
using UnityEngine.UI;

public class XocDiaDealerController : MonoBehaviour
{
    [SerializeField] public Button BtnBoCai;
    [SerializeField] public Button BtnBanCua;

    public void UpdateUIMatchEnd(bool isEnd)
    {
        BtnBoCai.interactable = isEnd;
        BtnBanCua.interactable = !isEnd;
    }
}
