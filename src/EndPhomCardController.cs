/*
 * Routes meld cards to one of the meld slots in ListPhom, chosen by phomID, and hands them to that
 * slot's PhomPlayCardController. The local player passes card objects; other players pass a card
 * string plus a card prefab and a start position.
 */
using System.Collections.Generic;
using UnityEngine;

public class EndPhomCardController : MonoBehaviour
{
    [SerializeField] public List<GameObject> ListPhom = new List<GameObject>();

    public void AddPhomCard(List<GameObject> _listCard, int phomID)
    {
        // phomID is a zero-based index into ListPhom, and a value outside the list throws.
        GameObject mPhom = ListPhom[phomID];
        mPhom.GetComponent<PhomPlayCardController>().SetPhomCard(_listCard);
    }
    public void AddPhomCardOtherPlayer(string Cards, int phomID, GameObject cardInstance, Vector3 startPos)
    {
        GameObject mPhom = ListPhom[phomID];
        mPhom.GetComponent<PhomPlayCardController>().SetPhomCardOtherPlayer(Cards, cardInstance, startPos);
    }

    public void AddGuiPhomCard(List<GameObject> _listCard, int phomID)
    {
        GameObject mPhom = ListPhom[phomID];
        mPhom.GetComponent<PhomPlayCardController>().AddPhomGuiCard(_listCard);
    }

    public void AddGuiPhomCardOtherPlayer(string Cards, int phomID, GameObject cardInstance, Vector3 startPos)
    {
        GameObject mPhom = ListPhom[phomID];
        mPhom.GetComponent<PhomPlayCardController>().SetPhomGuiCardOtherPlayer(Cards, cardInstance, startPos);
    }
}
