/*
 * One chip of the Xoc Dia chip bar: shows whether it is the chip chosen to bet with.
 */
using UnityEngine;

public class XocDiaChipItem : MonoBehaviour
{
    [SerializeField] private GameObject Selected;

    public void SetSelectChip(bool isSelect)
    {
        Selected.SetActive(isSelect);
    }
}
