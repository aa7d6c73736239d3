/*
 * Fills one chat row: sender and message, the local player's name in yellow, and an emoji image in
 * place of the text when MPHelper.checkEmojiChat accepts the message. The two setters differ only
 * in how the text is formatted.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RoomChatItemController : MonoBehaviour
{

	[SerializeField]
	private Text UserName;

	[SerializeField]
	private Text MsgChat;

	[SerializeField]
	private Image EmojiIcon;
		void Start () {
			
		}
		
		// Update is called once per frame
		void Update () {
			
		}

		/// <summary>
		/// The message text repeats the sender, as "name: msg", while the name label shows "name:".
		/// </summary>
		public void SetDataChat(RoomChatModel chatData){
			this.UserName.text = chatData.userName + ":";
			this.MsgChat.text = chatData.userName + ": " + chatData.msg;
			if (chatData.userName == BaseGameController.myPlayer.UserName) {
				// The colour is set only for the local player and never set back, so a reused row
				// keeps yellow.
				this.UserName.color = Color.yellow;
			}
			// Without an EmojiIcon, emoji checks are skipped and the text stays shown.
			if (this.EmojiIcon != null) {
				bool _check = MPHelper.checkEmojiChat (chatData.msg);
				if (_check) {
					this.EmojiIcon.transform.gameObject.SetActive (true);
					this.MsgChat.transform.gameObject.SetActive(false);
					// The sprite name is the message with every '[' and ']' removed, so "[smile]"
					// loads Image/Emotion/smile.
					Sprite spr = Resources.Load<Sprite>("Image/Emotion/"+chatData.msg.Replace("[",string.Empty).Replace("]",string.Empty));
					this.EmojiIcon.sprite = spr;

				} else {
					this.EmojiIcon.transform.gameObject.SetActive (false);
					this.MsgChat.transform.gameObject.SetActive(true);
				}
			}
		}

		/// <summary>
		/// Same as SetDataChat, but the message label holds only the message, with the sender in
		/// the name label alone.
		/// </summary>
		public void SetDataChat2(RoomChatModel chatData){
			this.UserName.text = chatData.userName + ": ";
			this.MsgChat.text = chatData.msg;
			if (chatData.userName == BaseGameController.myPlayer.UserName) {
				this.UserName.color = Color.yellow;
			}
			if (this.EmojiIcon != null) {
				bool _check = MPHelper.checkEmojiChat (chatData.msg);
				if (_check) {
					this.EmojiIcon.transform.gameObject.SetActive (true);
					this.MsgChat.transform.gameObject.SetActive(false);
					Sprite spr = Resources.Load<Sprite>("Image/Emotion/"+chatData.msg.Replace("[",string.Empty).Replace("]",string.Empty));
					this.EmojiIcon.sprite = spr;

				} else {
					this.EmojiIcon.transform.gameObject.SetActive (false);
					this.MsgChat.transform.gameObject.SetActive(true);
				}
			}
		}

}
