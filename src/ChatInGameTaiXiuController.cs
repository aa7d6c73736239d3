/*
 * The Tai Xiu chat: as ChatInGameController, but a message goes to everyone in Tai Xiu (105).
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ChatInGameTaiXiuController : MonoBehaviour
{
    [SerializeField] private GameObject ListChat;
    [SerializeField] private InputField _txtChat;
    [SerializeField] public string _matchID;
    [SerializeField] private GameObject RoomChatItem;

    /// <summary>
    /// Only non-empty text is sent, and the field is cleared right after the request goes out, so
    /// pressing send again does not repeat the same message.
    /// </summary>
    public void SendChatAction()
    {
        if (_txtChat.text.Length > 0)
        {
            UDPConnection.getInstance().sendRequest(RequestDataModel.UserChat(_txtChat.text));
            _txtChat.text = string.Empty;
        }
    }

    /// <summary>
    /// Each call adds one item under ListChat; nothing here removes older items, so the list keeps
    /// growing while this chat lives.
    /// </summary>
    public void UpdateChat(RoomChatModel chatdata)
    {
        GameObject chatItem = Instantiate(RoomChatItem, ListChat.transform);
        chatItem.GetComponent<RoomChatItemController>().SetDataChat2(chatdata);
    }
}
