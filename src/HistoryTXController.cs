/*
 * The Tai Xiu history popup: asks for my past rounds of the table (108) and lists them, one
 * HistoryTxComponent row each.
 */
using System.Collections;
using UnityEngine;

public class HistoryTXController : MonoBehaviour
{
    [SerializeField] private GameObject ListHistory;
    [SerializeField] private GameObject HistoryItem;
    public string MatchID;

    /// <summary>
    /// This only sends the request for MatchID. The rows are built later, when the reply is passed
    /// to pasterDataResponse.
    /// </summary>
    public void GetListHistory()
    {
        UDPConnection.getInstance().sendRequest(RequestDataModel.GetHistoryTaiXiu(MatchID));
    }

    public void pasterDataResponse(IDictionary response)
    {
        // The reply can arrive off the main thread, so the work is queued onto Unity's main
        // thread, the only thread that may create or destroy objects.
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            // Old rows are destroyed first, so reopening the history does not stack a second copy
            // of the list.
            foreach (Transform child in ListHistory.transform)
            {
                Destroy(child.gameObject);
            }
            foreach (IDictionary data in (IList)response["list"])
            {
                HistoryTXModel model = new HistoryTXModel();
                model.PasterData(data);
                GameObject item = Instantiate(HistoryItem, ListHistory.transform);
                item.GetComponent<HistoryTxComponent>().SetData(model);
            }
        });
    }
}
