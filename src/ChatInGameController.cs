/*
 * Sends chat from the in-game chat panel over UDPConnection and shows the chat lines that come
 * back. Typed text, a tapped quick message and a chosen emoticon all go out as
 * RequestDataModel.UserChat tagged with _matchID. Incoming RoomChatModel data arrives through
 * UpdateChat, which appends a RoomChatItem clone to ListChat and then moves the scrollbar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ChatInGameController : MonoBehaviour
{
    [SerializeField] private GameObject ListChat;
    [SerializeField] private GameObject ListEmoji;
    [SerializeField] private GameObject ListTextForm;
    [SerializeField] private InputField _txtChat;
    [SerializeField] public string _matchID;
    [SerializeField] private GameObject RoomChatItem;
    [SerializeField] private Scrollbar _scrollChat;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SendChatAction()
    {
        // Empty input sends nothing, and the field is cleared only after a send.
        if (_txtChat.text.Length > 0)
        {
            UDPConnection.getInstance().sendRequest(RequestDataModel.UserChat(_matchID, this._txtChat.text));
            _txtChat.text = string.Empty;
        }
    }

    public void ChatNhanh()
    {
        // Reads the text of whatever UI object the EventSystem has selected, so this must be wired
        // to a clicked object that carries a Text component.
        var quickMessage = EventSystem.current.currentSelectedGameObject.GetComponent<Text>().text;
        UDPConnection.getInstance().sendRequest(RequestDataModel.UserChat(_matchID, quickMessage));
    }

    public void EmojiSelect()
    {
        ListEmoji.SetActive(true);
    }

    public void FormChatSelect()
    {

    }
    public void ChatEmojiAction(int idEmotion)
    {
        // An id of 3 gives "[emoticon3]".
        var emojiMessage = "[emoticon" + idEmotion + "]";
        UDPConnection.getInstance().sendRequest(RequestDataModel.UserChat(_matchID, emojiMessage));
    }
    public void CloseEmojiPopup()
    {
        ListEmoji.SetActive(false);
    }

    public void UpdateChat(RoomChatModel chatdata)
    {
        GameObject chatItem = Instantiate(RoomChatItem, RoomChatItem.transform.position, Quaternion.identity);
        chatItem.GetComponent<RoomChatItemController>().SetDataChat2(chatdata);
        chatItem.transform.SetParent(ListChat.transform);
        chatItem.transform.localScale = new Vector3(1f, 1f, 1f);
        // The scrollbar is set to 0 after a 0.1 s delay rather than at once, which gives the new
        // item time to join the layout.
        StartCoroutine(UpdateScroolBarChat());
    }

    IEnumerator UpdateScroolBarChat()
    {
        yield return new WaitForSeconds(0.1f);
        _scrollChat.value = 0f;
    }
}
