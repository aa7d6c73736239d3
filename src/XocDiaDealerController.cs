/*
 * The dealer's panel at the Xoc Dia table: BtnBoCai (gives up the dealer seat) is on while a round
 * ends and off during betting.
 */
using UnityEngine;
using UnityEngine.UI;

public class XocDiaDealerController : MonoBehaviour
{
    [SerializeField] public Button BtnBoCai;

    public void UpdateUIMatchEnd(bool isEnd)
    {
        BtnBoCai.interactable = isEnd;
    }
}
