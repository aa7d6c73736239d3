/*
 * Copies the given string into one UI Text field, replacing its contents.
 */
using UnityEngine;
using UnityEngine.UI;

class DealerPokerControler : MonoBehaviour
{
    [SerializeField] public Text data;

    public void updateText(string text)
    {
        data.text = text;
    }
}
