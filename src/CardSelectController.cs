/*
 * One card of the age gate: it knows its card id and suit, and shows whether it is selected.
 */
using UnityEngine;

public class CardSelectController : MonoBehaviour
{
    public int id;
    public CardType type;
    public bool isSelected;
    public GameObject Selected;

    void Awake()
    {
        Selected.SetActive(isSelected);
    }

    public void setId(int id)
    {
        this.id = id;
        type = (CardType)((id - 1) / 13);
    }

    public void ToggleSelected()
    {
        isSelected = !isSelected;
        Selected.SetActive(isSelected);
    }
}
