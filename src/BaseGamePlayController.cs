/*
 * Runs the in-table screen of a multiplayer card game: it builds the match state, binds each
 * player to a seat object, sets which action buttons are shown, and reacts to server responses.
 * Start creates a MatchManager, puts placeholders into missing buttons, then LoadUIStartScene
 * fills the match either from a new-game record or from a prepared join, draws the seats, and sets
 * isFinishLoad 0.2 s later. Responses that arrive before isFinishLoad is set are kept in
 * listRespone and replayed when OnApplicationPause reports a resume. pasterDataResponse dispatches
 * on the numeric "mid", parses the payload inside Task.Run and applies UI changes through
 * UnityMainThreadDispatcher. The shared state is _MatchManager.ListPlayer, whose UserModel entries
 * each point back to their seat through PlayerUI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using BeardedManStudios.Threading;


/// <summary>
/// T is the seat controller type that ResetMatchUI looks up on each seat; every other seat lookup
/// uses IngamePlayerController directly.
/// </summary>
public class BaseGamePlayController<T> : BaseGameController where T : IngamePlayerController
{
	/// <summary>
	/// Start replaces whatever the scene assigned here with a fresh MatchManager, and
	/// LoadUIStartScene may then swap in GlobalData.matchManager.
	/// </summary>
	[SerializeField]
	public MatchManager _MatchManager;

	/// <summary>
	/// Seat objects in table order. Index 0 holds the local player after a new game (and after the
	/// join swap for game ids 17 and 10), and getEmtySlotOnTable never hands it out.
	/// </summary>
	[SerializeField]
	public GameObject[] ListPlayerUI;

	[SerializeField]
	public GameObject CenterCard;

	[SerializeField]
	private Text TxtMatchDetail;

	[SerializeField] 
	private Text TxtMatchMinbet;

	/// <summary>
	/// BtnUpBo, BtnXemBai, BtnTo, BtnStart, BtnReady and BtnAllIn may be left empty in a scene;
	/// checkButton points any empty one at btnTemd so later SetActive and GetComponent calls still
	/// have an object.
	/// </summary>
	[SerializeField]
	public GameObject BtnUpBo;

	[SerializeField]
	public GameObject BtnXemBai;

	[SerializeField]
	public GameObject BtnTo;

	[SerializeField]
	public GameObject BtnStart;

	[SerializeField]
	public GameObject BtnReady;

	[SerializeField]
	public GameObject BtnAllIn;

	[SerializeField]
	private GameObject notification;

	[SerializeField]
	private GameObject LoadingIngame;

	[SerializeField]
	private GameObject btnTemd;

	[SerializeField]
	private GameObject PopupChatInGame;

	[SerializeField]
	public GameObject CenterPlayingCard;

	/// <summary>
	/// Responses held while the table is not ready; they are handled in arrival order when the app
	/// resumes.
	/// </summary>
	public List<System.Collections.IDictionary> listRespone = new List<System.Collections.IDictionary>();

	protected override void Start ()
	{
		// Created before base.Start so that _MatchManager is never null, even if neither
		// GlobalData source provides a match.
		_MatchManager = new MatchManager ();
		base.Start ();	
		if (MusicBg != null) {
			MusicBg.SetActive (false);
		}
		// StartCoroutine runs checkButton's body right away up to its yield, so the placeholder
		// buttons are in place before LoadUIStartScene calls UpdateMyPlayerStatus.
		StartCoroutine (checkButton ()); 
		// The UI is filled during this call up to the 0.2 s wait; only isFinishLoad is set later.
		StartCoroutine(LoadUIStartScene());
		if (popupLoading != null) {
			// The loading popup left from the previous scene is told to close and is destroyed 0.4
			// s later.
			DialogManager _d = popupLoading.GetComponent<CanvasManager> ().Dialog.GetComponent<DialogManager> ();
			_d.CloseAction ();
			Destroy (popupLoading, 0.4f);
		}
	}

	protected override void Update() {
		// Until loading completes, the base per-frame logic is skipped entirely.
		if (!isFinishLoad) {
			return;
		} 
		else { 
			base.Update ();
		}
	}

	/// <summary>
	/// Pausing blocks response handling, so incoming data is buffered. Resuming sets isFinishLoad
	/// to true whether or not LoadUIStartScene has finished.
	/// </summary>
	void OnApplicationPause(bool paused) {
		if (paused) {
			isFinishLoad = false;
		}
		else {
			isFinishLoad = true;
			// isFinishLoad must be true before replaying; otherwise pasterDataResponse would add
			// each response back into listRespone while it is being enumerated, and the foreach
			// would throw.
			if (listRespone.Count > 0) {
				foreach (System.Collections.IDictionary response in listRespone) {
					pasterDataResponse (response);
				}
				listRespone.Clear ();
			}
		}
	}


	/// <summary>
	/// Only btnTemd is substituted. If btnTemd is also empty, the buttons stay null.
	/// </summary>
	private IEnumerator checkButton() {
		if (BtnReady == null) {
			BtnReady = btnTemd;
		} 
		if (BtnStart == null) {
			BtnStart = btnTemd;
		}
		if (BtnTo == null) {
			BtnTo = btnTemd;
		}
		if (BtnAllIn == null) {
			BtnAllIn = btnTemd;
		}   
		if (BtnUpBo == null) {
			BtnUpBo = btnTemd;
		}		
		if (BtnXemBai == null) {
			BtnXemBai = btnTemd;
		}														
		yield return true;
	}
	IEnumerator LoadUIStartScene(){
		// New table: the local player becomes the only entry in ListPlayer, marked owner and
		// ready, and the match id, capacity and minimum bet come from the new-game record.
		if(GlobalData.newGame != null){//newgame
			_MatchManager.GameId = appConfig.gameID;
			_MatchManager.Capacity = GlobalData.newGame.Capacity;
			_MatchManager.OwnerID = myPlayer.Uid;
			_MatchManager.Match_id = GlobalData.newGame.Match_id;
			_MatchManager.MinBet = GlobalData.newGame.MinBet;
			myPlayer.Money = GlobalData.newGame.OwnerCash;
			UserModel _userModel = new UserModel ();
			_userModel.Uid = myPlayer.Uid;
			_userModel.Avatar = myPlayer.Avatar;
			_userModel.Money = myPlayer.Money;
			_userModel.Level = myPlayer.Level;
			_userModel.UserName = myPlayer.UserName;
			_userModel.Ready = true;
			_userModel.Owner = true;
			_MatchManager.ListPlayer.Add (_userModel);
			// Game id 17 needs its XocdiaComponent created and initialised before the UI is drawn.
			if (_MatchManager.GameId == 17) {
				_MatchManager.XocdiaComponent = new XocDiaComponent ();
				_MatchManager.XocdiaComponent.Initcommon ();
			}
			Debug.Log ("newGame" + _MatchManager.ListPlayer.Count); 
			// Cleared so a later load of this scene does not rebuild the same new game.
			GlobalData.newGame = null;
		}else{
			// Joining: adopt the MatchManager that was prepared for this table.
			if(GlobalData.matchManager != null){//joincuop
				_MatchManager = GlobalData.matchManager;
				// For game ids 17 and 10 the local player is swapped into index 0 so UpdateUI
				// places them in the first seat; for example [A, B, me] becomes [me, B, A]. Other
				// games keep the incoming order.
				if (_MatchManager.GameId == 17 || _MatchManager.GameId == 10) {
					for (int i = 0; i < _MatchManager.ListPlayer.Count; i++) {
						UserModel _user = _MatchManager.ListPlayer [i];
						if (_user.Uid == myPlayer.Uid) {
							UserModel _userTemp = _MatchManager.ListPlayer [0];
							_MatchManager.ListPlayer [0] = _user;
							_MatchManager.ListPlayer[i] = _userTemp;
							break;
						}
					}
				}
				GlobalData.matchManager = null;
			}
		}
		// If neither GlobalData source was set, this draws the empty MatchManager created in
		// Start.
		UpdateUI (_MatchManager);
		updateMatchDetail ();
		if(PopupChatInGame != null){
			PopupChatInGame.GetComponent<ChatInGameController> ()._matchID = _MatchManager.Match_id;
		}
		yield return new UnityEngine.WaitForSeconds (0.2f);
		UnityEngine.Debug.Log ("isFinishLoad");
		isFinishLoad = true;
	}


	/// <summary>
	/// Hides every seat first (and also resets Phom state for game id 4), then shows one seat per
	/// player by list index and links PlayerUI back to it. With 3 players and 4 seats, seats 0–2
	/// are shown and seat 3 stays hidden. Players beyond the seat count get no PlayerUI. The
	/// parameter shadows the field of the same name.
	/// </summary>
	public void UpdateUI(MatchManager _MatchManager)
	{
		for (int i = 0; i < ListPlayerUI.Length; i++) {
			GameObject _Player = ListPlayerUI [i];
			_Player.GetComponent<IngamePlayerController> ().UserUI.SetActive (false);
			if (_MatchManager.GameId == 4) {
				_Player.GetComponent<PhomPlayerController> ().ResetPhomPlayer ();
			}
		}
		for (int j = 0; j < _MatchManager.ListPlayer.Count; j++) {
			if (j < ListPlayerUI.Length) {
				GameObject _Player = ListPlayerUI [j];
				_Player.GetComponent<IngamePlayerController> ().UserUI.SetActive (true);
				_Player.GetComponent<IngamePlayerController> ().UpdateData (_MatchManager.ListPlayer [j]);
				_MatchManager.ListPlayer [j].PlayerUI = _Player;
			}
		}
		UpdateMyPlayerStatus (_MatchManager);
	}



	public void updateMatchDetail()
	{	
		// Uses appConfig.gameID, not _MatchManager.GameId, for the detail text.
		if(TxtMatchDetail != null)
			TxtMatchDetail.text = MPHelper.getMatchDetailText (appConfig.gameID, _MatchManager.MatchNumb, _MatchManager.Match_id, _MatchManager.MinBet);
		if(TxtMatchMinbet != null)
			TxtMatchMinbet.text = MPHelper.FormatGameMoney (_MatchManager.MinBet);
	}

	/// <summary>
	/// Clones the notification template at its own position under the same parent, so several
	/// notices can be shown at once while the template is left as it is.
	/// </summary>
	public void ShowNotificatonOnGame(string content) {
		GameObject noti =  GameObject.Instantiate(notification, notification.transform.position, Quaternion.identity); 
		noti.SetActive (true);
		noti.transform.SetParent(notification.transform.parent.transform);
		noti.GetComponent<NotificationController> ().ChangeContent (content);
	}


	/// <summary>
	/// Returns the first hidden seat from index 1 upward, or null when every seat is in use.
	/// </summary>
	public GameObject getEmtySlotOnTable(){
		for (int i = 1; i < ListPlayerUI.Length; i++) {
			if (!ListPlayerUI [i].GetComponent<IngamePlayerController> ().UserUI.activeSelf) {
				return ListPlayerUI [i];
			}
		}
		return null;
	}

	/// <summary>
	/// Sets button visibility for the local player. It does nothing when that player is not in the
	/// list, and leaves the buttons untouched for game id 17.
	/// </summary>
	public virtual void UpdateMyPlayerStatus(MatchManager _MatchManager) {
		UserModel _myplayer = _MatchManager.GetPlayerByUid (myPlayer.Uid);
		if (_myplayer == null) {
			MPHelper.DebugLog ("UpdateMyPlayerStatus: ==>>> nulll " + _MatchManager.ListPlayer.Count);
			return;
		}
		if (_MatchManager.GameId == 17) {
			
		} else {
			// During a match, Ready and Start are hidden. An observer sees no action buttons. A
			// seated player sees all four, but they are clickable only while curTurnId equals the
			// local uid.
			if (_MatchManager.IsPlaying) {					
				BtnReady.SetActive (false);
				BtnStart.SetActive (false);	
				if (_myplayer.IsObserve == true) {//xem chơi	
					BtnTo.SetActive (false);
					BtnAllIn.SetActive (false);
					BtnUpBo.SetActive (false);
					BtnXemBai.SetActive (false);							
				} else {
					BtnTo.SetActive (true);
					BtnAllIn.SetActive (true);	
					BtnUpBo.SetActive (true);	
					BtnXemBai.SetActive (true);												
					BtnTo.GetComponent<Button> ().interactable = _myplayer.Uid == _MatchManager.curTurnId;
					BtnAllIn.GetComponent<Button> ().interactable = _myplayer.Uid == _MatchManager.curTurnId;
					BtnUpBo.GetComponent<Button> ().interactable = _myplayer.Uid == _MatchManager.curTurnId;
					BtnXemBai.GetComponent<Button> ().interactable = _myplayer.Uid == _MatchManager.curTurnId;
				}
			} else {
				// Between matches, the owner sees Start and everyone else sees Ready. Ready stays
				// visible but is disabled once the player is already ready.
				BtnReady.SetActive (!_myplayer.Owner);
				BtnStart.SetActive (_myplayer.Owner);			
				BtnTo.SetActive (false);
				BtnAllIn.SetActive (false);
				BtnUpBo.SetActive (false);
				BtnXemBai.SetActive (false);	
				BtnReady.GetComponent<Button> ().interactable = !_myplayer.Ready;
				BtnStart.GetComponent<Button> ().interactable = true;
			}
		}
	}

	/// <summary>
	/// Buffers everything until the table is loaded, then always lets the base class handle the
	/// response first. Responses without a "code" stop after the base call.
	/// </summary>
	public override void pasterDataResponse (System.Collections.IDictionary response)
	{
		if (!isFinishLoad) {
			listRespone.Add (response);
			return;
		}
		base.pasterDataResponse (response);
		if (response ["code"] == null) {
			return;
		}
		string mid = response ["mid"].ToString ();
		int mCode = System.Convert.ToInt32 (response ["code"].ToString ());

		// Any response except mid 97 hides the in-game loading overlay, including one with code 0.
		if (int.Parse (mid) != 97) {
			UnityMainThreadDispatcher.Instance ().Enqueue (() => {
				LoadingIngame.SetActive (false);
			});
		}

		// Code 0 stops here, so the switch below only handles non-zero codes.
		if (mCode == 0) {
			return;
		}		
		switch (int.Parse (mid)) {
		// Marks the player ready, plays the sound and redraws their seat. If it is the local
		// player, the Ready button is disabled. An unknown uid is ignored.
		case 1110: 
			Task.Run (() => {
				int uid = int.Parse (response["uid"].ToString());
				UserModel _playerReady = _MatchManager.GetPlayerByUid(uid);
				if (_playerReady != null)
					UnityMainThreadDispatcher.Instance ().Enqueue (() => {

						MPSoundManager.getInstance().PlaySound("ready");
						_playerReady.Ready = true;
						_playerReady.PlayerUI.GetComponent<IngamePlayerController> ().UpdateData (_playerReady);
						if (_playerReady.Uid == myPlayer.Uid) {
							BtnReady.GetComponent<Button> ().interactable = false;
						}
					});
			}, 0);
			break;
		// A uid that is already listed is only flagged as back in the game, with no UI change. A
		// new player is appended and placed in the first free seat.
		case 1106: 
			Task.Run (() => {
				UserModel _playerJoined = new UserModel();
				_playerJoined.PasterDataJoined (response);
				UserModel u = _MatchManager.GetPlayerByUid(_playerJoined.Uid);
				if(u != null){
					u.IsOutGame = false;
					return;
				}
				_MatchManager.ListPlayer.Add (_playerJoined);
				MPHelper.DebugLog ("MATCH_JOINED: " + _playerJoined.UserName);					
				UnityMainThreadDispatcher.Instance ().Enqueue (() => {																				
					MPSoundManager.getInstance().PlaySound("join");
					GameObject _obPlayerUI = getEmtySlotOnTable ();
					_obPlayerUI.GetComponent<IngamePlayerController> ().UserUI.SetActive (true);
					_obPlayerUI.GetComponent<IngamePlayerController> ().UpdateData (_playerJoined);
					_playerJoined.PlayerUI = _obPlayerUI;
				});

			}, 0);
		break;
		// With newOwner > 0, ownership moves to newOwner and the player named by uid loses it. For
		// game id 1 that player is also removed from the table; for other games their seat is
		// redrawn. With newOwner <= 0, the uid is simply kicked: the local player is sent to
		// RoomScene with kickOut set, and anyone else is removed. Buttons are refreshed at the
		// end.
		case 1117: 
			Task.Run (() => {
				// Game id 1 uses its own title for the owner in every notification below; the same
				// choice is repeated in cases 1103 and 1114/112.
				string ownerTitle = "chủ bàn";
				if (_MatchManager.GameId == 1)
				{
					ownerTitle = "CHƯƠNG";
				}
				int newOwner = int.Parse (response["newOwner"].ToString());
				int uidKick = int.Parse (response["uid"].ToString ());
				UnityMainThreadDispatcher.Instance ().Enqueue (() => { 	
					//set quyền chủ phòng				
					if (newOwner > 0) {
						for (int i = 0; i < _MatchManager.ListPlayer.Count; i++) {
							_MatchManager.ListPlayer [i].Owner = _MatchManager.ListPlayer [i].Uid == newOwner;
						}
						UserModel _newOwner = _MatchManager.GetPlayerByUid(newOwner);
						UserModel _playerKick = _MatchManager.GetPlayerByUid(uidKick);
						// This return also skips the OwnerID update and the button refresh below.
						if(_newOwner == null || _playerKick == null){
							return;
						}
						_newOwner.Ready = true;
						_newOwner.Owner = true;
						_playerKick.Ready = false;
						_playerKick.Owner = false;
						_newOwner.PlayerUI.GetComponent<IngamePlayerController> ().UpdateData (_newOwner);
						if(_MatchManager.GameId == 1){
							if(_playerKick.Uid == myPlayer.Uid){
								showNotificationmsg("Bạn đã bị đuổi vì không bắt đầu trận đấu.");
								myPlayer.Owner = false;
							}else if(_newOwner.Uid == myPlayer.Uid && !myPlayer.Owner){
								showNotificationmsg("Bạn trở thành "+ownerTitle+" mới.");
								myPlayer.Owner = true;
							}else if(_newOwner.Uid != _MatchManager.OwnerID){
								ShowNotificatonOnGame ("Người chơi " + _newOwner.UserName + " đã trở thành " + ownerTitle + ".");
							}	
							_MatchManager.RemovePlayerOut(_playerKick);							
						}else{
							_playerKick.PlayerUI.GetComponent<IngamePlayerController> ().UpdateData (_playerKick);
							if(_playerKick.Uid == myPlayer.Uid){
								showNotificationmsg("Bạn đã mất quyền "+ownerTitle+" vì không bắt đầu trận đấu.");
								myPlayer.Owner = false;
							}else if(_newOwner.Uid == myPlayer.Uid && !myPlayer.Owner){
								showNotificationmsg("Bạn trở thành "+ownerTitle+" mới.");
								myPlayer.Owner = true;
							}else if(_newOwner.Uid != _MatchManager.OwnerID){
								ShowNotificatonOnGame ("Người chơi " + _newOwner.UserName + " đã trở thành " + ownerTitle + ".");
							}
						}
						// Updated only after the notifications, because their last branch compares
						// against the previous OwnerID.
						_MatchManager.OwnerID = newOwner;
					}else {
						UserModel _playerKick = _MatchManager.GetPlayerByUid(uidKick);
						if(_playerKick.Uid == myPlayer.Uid)
						{
							appConfig.kickOut = true;
							UnityEngine.SceneManagement.SceneManager.LoadScene("RoomScene");
						}
						else
						{
							ShowNotificatonOnGame (string.Concat("Người chơi ", _playerKick.UserName, " bị kick ra khỏi bàn."));
							_MatchManager.RemovePlayerOut(_playerKick);
						}
					}
					UpdateMyPlayerStatus (_MatchManager);	
				});


			}, 0);			
			break;
		// When the local player leaves, the balance is read from key "30" if present, otherwise
		// from "8", and the scene returns to RoomScene. For another player, ownership is
		// reassigned when newOwner > 0, and the leaver is removed.
		case 1103: 
			Task.Run (() => {
				string ownerTitle = "chủ bàn";
				if (_MatchManager.GameId == 1)
				{
					ownerTitle = "CHƯƠNG";
				}
				int uidQuit = int.Parse (response ["uid"].ToString ());
				if (uidQuit == myPlayer.Uid) {
					UnityMainThreadDispatcher.Instance ().Enqueue (() => {
						if (response ["30"] != null) {
							myPlayer.Money = long.Parse (response ["30"].ToString ());
						} else {
							myPlayer.Money = long.Parse (response ["8"].ToString ());
						}
						UnityEngine.SceneManagement.SceneManager.LoadScene ("RoomScene");
					});
				} else {	
					UnityMainThreadDispatcher.Instance ().Enqueue (() => {					
						UserModel _playerQuit = _MatchManager.GetPlayerByUid (uidQuit);
						int newOwner = int.Parse (response ["newOwner"].ToString ());

						if (newOwner > 0) {
							for (int i = 0; i < _MatchManager.ListPlayer.Count; i++) {
								_MatchManager.ListPlayer [i].Owner = _MatchManager.ListPlayer [i].Uid == newOwner;
							}
							// For game ids 17 and 10 the leaver is removed at once, and OwnerID
							// and the buttons are not updated.
							if (_MatchManager.GameId == 17 || _MatchManager.GameId == 10) {
								_MatchManager.RemovePlayerOut (_playerQuit);
								return;
							}
							UserModel _newOwner = _MatchManager.GetPlayerByUid (newOwner);
							UserModel _playerKick = _MatchManager.GetPlayerByUid (uidQuit);
							if (_newOwner == null || _playerKick == null) {
								return;
							}
							_newOwner.Ready = true;
							_newOwner.Owner = true;
							_playerKick.Ready = false;
							_playerKick.Owner = false;
							_newOwner.PlayerUI.GetComponent<IngamePlayerController> ().UpdateData (_newOwner);
							_playerKick.PlayerUI.GetComponent<IngamePlayerController> ().UpdateData (_playerKick);
							if (_playerKick.Uid == myPlayer.Uid) {
								showNotificationmsg ("Bạn đã mất quyền " + ownerTitle + " vì không bắt đầu trận đấu.");
								myPlayer.Owner = false;
							} else if (_newOwner.Uid == myPlayer.Uid && !myPlayer.Owner) {
								showNotificationmsg("Bạn trở thành "+ownerTitle+" mới.");
								myPlayer.Owner = true;
							} else if (_newOwner.Uid != _MatchManager.OwnerID) {
								ShowNotificatonOnGame ("Người chơi " + _newOwner.UserName + " đã trở thành " + ownerTitle + ".");
							}

							UpdateMyPlayerStatus (_MatchManager);
						}					
						// This runs whether or not newOwner > 0, so a newOwner of 0 is stored as
						// the owner id.
						_MatchManager.OwnerID = newOwner;
						_MatchManager.RemovePlayerOut (_playerQuit);

					});

				}
			}, 0);
			break;
		// Both mids announce an owner, under "newOwner" for 1114 and under "a" for 112. Nothing
		// happens for game ids 17 and 10, when the key is missing, when the id equals the current
		// owner, or when the id is not a listed player.
		case 1114:
		case 112: //Thong bao tran dau bat dau
			Task.Run (() => {		
				string ownerTitle = "chủ bàn";
				if (_MatchManager.GameId == 1)
				{
					ownerTitle = "CHƯƠNG";
				}				
				if (_MatchManager.GameId == 17 || _MatchManager.GameId == 10)
					return;
				string key = "newOwner";
				if (int.Parse (mid) == 112)
					key = "a";
				if (response [key] != null) {
					int newOwner = int.Parse (response [key].ToString ());

					if (newOwner == _MatchManager.OwnerID)
						return;					
					UserModel _newOwner = _MatchManager.GetPlayerByUid (newOwner);
					if (_newOwner != null) {
						// Owner flags are changed in the background task; ready state and
						// notifications are applied on the main thread.
						for (int i = 0; i < _MatchManager.ListPlayer.Count; i++) {
							_MatchManager.ListPlayer [i].Owner = _MatchManager.ListPlayer [i].Uid == newOwner;
						}
						UnityMainThreadDispatcher.Instance ().Enqueue (() => {
							_newOwner.Ready = true;
							_newOwner.Owner = true;
							// OwnerID still holds the previous owner here, so this branch means
							// the local player was the owner and has just lost the role.
							if (_MatchManager.OwnerID == myPlayer.Uid && _newOwner.Uid != myPlayer.Uid) {
								ShowNotificatonOnGame ("Bạn đã mất quyền "+ownerTitle+".");		
								myPlayer.Owner = false;
							} else if (_newOwner.Uid == myPlayer.Uid && !myPlayer.Owner) {
								showNotificationmsg("Bạn trở thành "+ownerTitle+" mới.");
								myPlayer.Owner = true;
							} else if (_newOwner.Uid != _MatchManager.OwnerID) {
								ShowNotificatonOnGame ("Người chơi " + _newOwner.UserName + " đã trở thành " + ownerTitle + ".");
							}
							// For game id 1 this case leaves OwnerID unchanged, so a later
							// announcement of the same id is not treated as a repeat.
							if(_MatchManager.GameId != 1){
								_MatchManager.OwnerID = newOwner;
							}
						});	
					}
				}

			}, 0);
			break;
		// Chat: the message is added to the chat popup, and a bubble is shown on the seat of the
		// sender, who is found by user name. An unknown sender gets no bubble.
		case 1300: 
			Task.Run (() => {
				RoomChatModel chatModel = new RoomChatModel ();
				chatModel.userName = response ["sender"].ToString ();
				chatModel.msg = response ["msg"].ToString ();		

				UserModel _playerChat = _MatchManager.GetPlayerByName(chatModel.userName);

				UnityMainThreadDispatcher.Instance ().Enqueue (() => {
					if(PopupChatInGame != null){
						PopupChatInGame.GetComponent<ChatInGameController> ().UpdateChat (chatModel);
					}
					if (_playerChat != null) {
						_playerChat.PlayerUI.GetComponent<IngamePlayerController>().PlayerChat(chatModel.msg);
					}
				});

			}, 0);
			break;
		// Key "5" holds the new total and key "6" the amount added. During a match only the top
		// bar and a message are updated; between matches the local player's seat money is
		// refreshed too.
		case 99: 
			Task.Run (() => {							
				long cash = long.Parse (response ["5"].ToString ());
				long MoneyAdd = long.Parse (response ["6"].ToString ());

				UnityMainThreadDispatcher.Instance ().Enqueue (() => {
				
					myPlayer.Money = cash;

					if (topController.PlayerUI != null && myPlayer != null) {									
						topController.PlayerUI.GetComponent<OutGamePlayerController>().UpdatePlayerMoney(myPlayer);
					}
					if (_MatchManager.IsPlaying) {
						showNotificationmsg ("Bạn đã nạp " + MPHelper.FormatGameMoney (MoneyAdd) + " " + appConfig.gameConFig.Currency + " thành công, số tiền sẽ được cập nhật sau khi kết thúc ván chơi.");
					} else {
						showNotificationmsg ("Bạn đã nạp " + MPHelper.FormatGameMoney (MoneyAdd) + appConfig.gameConFig.Currency + " thành công. Số dư hiện tại là " + MPHelper.FormatGameMoney (cash) + appConfig.gameConFig.Currency);						
						UserModel u = _MatchManager.GetPlayerByUid (myPlayer.Uid);
						u.Money = myPlayer.Money;
						u.PlayerUI.GetComponent<IngamePlayerController>().UpdatePlayerMoney(u);
					}											
				});

			}, 0);
			break;
		// Opens a profile popup. For the listed game ids, the owner viewing another player also
		// gets a kick button bound to this match id.
		case 1210: 
			Task.Run (() => {
				ProfileModel profileModel = new ProfileModel ();
				profileModel.PasterDataInGame (response);
				UnityMainThreadDispatcher.Instance ().Enqueue (() => {													
					GameObject _popupProfile = UnityEngine.Object.Instantiate (GameUIInstance.GetPopupUserProfile ());
					_popupProfile.GetComponent<CanvasManager> ().Dialog.GetComponent<DialogManager> ().showDialog (true);
					_popupProfile.GetComponent<CanvasManager> ().Dialog.GetComponent<ProfileCompoment> ().setDataProfile (profileModel);
					if (_MatchManager.GameId == 13 
						|| _MatchManager.GameId == 8
						|| _MatchManager.GameId == 7 
						|| _MatchManager.GameId == 12 
						|| _MatchManager.GameId == 2
						|| _MatchManager.GameId == 1) {
						if (_MatchManager.OwnerID == myPlayer.Uid && profileModel.Uid != myPlayer.Uid) {
							_popupProfile.GetComponent<CanvasManager> ().Dialog.GetComponent<ProfileCompoment> ().btnKick.SetActive (true);
							_popupProfile.GetComponent<CanvasManager> ().Dialog.GetComponent<ProfileCompoment> ()._matchID = _MatchManager.Match_id;
						}
					}
				});
			}, 0);
			break;
		}
	}
	/// <summary>
	/// Sends the ready request and clears every seat and the centre cards straight away, without
	/// waiting for the server's reply. Game id 4 seats use the Phom reset instead of ResetUI.
	/// </summary>
	public void ReadyAction() {
		UDPConnection.getInstance ().sendRequest (RequestDataModel.ReadyAction (_MatchManager.Match_id));
		for (int i = 0; i < _MatchManager.ListPlayer.Count; i++) {
			if (_MatchManager.GameId == 4) {
				_MatchManager.ListPlayer [i].PlayerUI.GetComponent<PhomPlayerController> ().ResetPhomPlayer ();
			} else {
				_MatchManager.ListPlayer [i].PlayerUI.GetComponent<IngamePlayerController> ().ResetUI ();
			}
		}
		if(CenterPlayingCard != null){
			CenterPlayingCard.GetComponent<CenterCardPlaying> ().ResetCardPlay ();
		}
	}
	/// <summary>
	/// Same local reset as ReadyAction, but sends the start-match request.
	/// </summary>
	public void StartAction() {
		UDPConnection.getInstance ().sendRequest (RequestDataModel.StartMatchAction (_MatchManager.Match_id));
		for (int i = 0; i < _MatchManager.ListPlayer.Count; i++) {
			if (_MatchManager.GameId == 4) {
				_MatchManager.ListPlayer [i].PlayerUI.GetComponent<PhomPlayerController> ().ResetPhomPlayer ();
			} else {
				_MatchManager.ListPlayer [i].PlayerUI.GetComponent<IngamePlayerController> ().ResetUI ();
			}
		}
		if(CenterPlayingCard != null){
			CenterPlayingCard.GetComponent<CenterCardPlaying> ().ResetCardPlay ();
		}
	}

	/// <summary>
	/// Only the OK button gets a listener; it sends the quit request.
	/// </summary>
	public override void BackAction () {
		GameObject popup = UnityEngine.Object.Instantiate (GameUIInstance.GetPopup());
		popup.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().setNotificationText("Bạn có muốn thoát game không?");
		popup.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().showDialog(true);	
		Button btnDialogOk = popup.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().btn1.GetComponent<Button>();
		btnDialogOk.onClick.AddListener(() => {	
			QuitMatch ();
		});
	}

	/// <summary>
	/// The scene only changes when the server's mid 1103 reply for the local uid arrives.
	/// </summary>
	public void QuitMatch() {
		UDPConnection.getInstance ().sendRequest (RequestDataModel.QuitMatch (_MatchManager.Match_id));	
		showProgressLoading ("Thoát game...");
	}

	public void ChatAction() {
		if (PopupChatInGame != null) {
			if (PopupChatInGame.activeSelf) {
				PopupChatInGame.SetActive (false);
			} else {
				PopupChatInGame.SetActive (true);
			}
		}
	}

	public void MoneyAction() {
	}

	/// <summary>
	/// The overlay is hidden again by the next response whose mid is not 97.
	/// </summary>
	public void showProgressLoadingIngame(String msg){
		LoadingIngame.SetActive(true);
		DialogManager _dia = LoadingIngame.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>();
		_dia.contentText.text = msg;
	}

	/// <summary>
	/// After the delay, spawns the money_text prefab under the target object, starts it with the
	/// amount, and destroys it 4 s later.
	/// </summary>
	public IEnumerator ShowWinMoney(long moneyWin, GameObject _gameObject, float delay){
		yield return new WaitForSeconds(delay);
		UnityEngine.Debug.Log("win money:  " + moneyWin);
		GameObject moneyPref = Resources.Load ("prefab/money_text") as GameObject;
		GameObject money = GameObject.Instantiate(moneyPref, _gameObject.transform.position, Quaternion.identity); 
		money.name = "money_text";
		money.SetActive(true);
		money.transform.SetParent(_gameObject.transform);
		money.GetComponent<NumberController>().Init(moneyWin);
		Destroy(money, 4);

	}
	public void InGameAction(int _action){
		// The int from the UI is cast to InGameTag. TagBack opens the same confirmation as
		// BackAction; TagChat, TagMoney, TagNetWork and TagInvited do nothing.
		InGameTag at = (InGameTag)_action;
		switch(at){
		case InGameTag.TagBack:
			GameObject popup = UnityEngine.Object.Instantiate (GameUIInstance.GetPopup());
			popup.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().setNotificationText("Bạn có muốn thoát game không?");
			popup.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().showDialog(true);	
			Button btnDialogOk = popup.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().btn1.GetComponent<Button>();	
			btnDialogOk.onClick.AddListener(() => {	
				QuitMatch ();
			});
			break;
		case InGameTag.TagChat:
			break;
		case InGameTag.TagMoney:
			
			break;	
		case InGameTag.TagNetWork:
			break;
		case InGameTag.TagInvited:
			break;
		case InGameTag.TagBackBacay:
			BackAction();
			break;	
		case InGameTag.TagSetting:								
			GameObject _setting = GameObject.Instantiate (GameUIInstance.GetPopupSetting());
			_setting.SetActive(true);
			_setting.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().showDialog(true);
			break;

		}
	}
	/// <summary>
	/// After 1.5 s, refreshes every seat's money and zeroes MoneyBet. Players flagged out of the
	/// game are removed, or the scene returns to RoomScene if that player is local.
	/// </summary>
	public IEnumerator UpdatePlayerEnd(){
		yield return new WaitForSeconds (1.5f);
		// Iterates a copy so that any change RemovePlayerOut makes to ListPlayer does not disturb
		// the loop.
		List<UserModel> newList = new List<UserModel>( _MatchManager.ListPlayer);	
		for (int i = 0; i < newList.Count; i++) {
			UserModel _user = newList [i];			
			_user.PlayerUI.GetComponent<IngamePlayerController>().UpdatePlayerMoney(_user);
			_user.MoneyBet = 0;
			if (_user.IsOutGame) {
				if (_user.Uid == myPlayer.Uid) {                                           
					goToScecen("RoomScene");
				} else {					
					_MatchManager.RemovePlayerOut (_user);					
				}	
			}		
		}
		Resources.UnloadUnusedAssets ();
	}
	/// <summary>
	/// After 5 s, seats and centre cards are reset only if no new match has started in the
	/// meantime.
	/// </summary>
	public IEnumerator ResetMatchUI(){
		yield return new WaitForSeconds (5);
		if (!_MatchManager.IsPlaying) {
			for (int i = 0; i < _MatchManager.ListPlayer.Count; i++) {
				_MatchManager.ListPlayer [i].PlayerUI.GetComponent<T> ().ResetUI ();
			}
			if (CenterPlayingCard != null) {
				CenterPlayingCard.GetComponent<CenterCardPlaying> ().ResetCardPlay ();
			}
		}
	}	
	public void moveChip(GameObject from, GameObject to){
	}
		
	/// <summary>
	/// The interpolation factor grows by each frame's deltaTime. Once about one second has built up
	/// it reaches 1, Lerp returns the target, and the equality check ends the loop. At 60 fps the
	/// factor grows by about 0.017 per frame, and since each step starts from the current position,
	/// the object closes in faster than linearly.
	/// </summary>
	IEnumerator MoveFunction (GameObject chipmove, Vector3 to) {       
		float timeSinceStarted = 0f;
		while (true)  {
			timeSinceStarted += Time.deltaTime;                
			chipmove.transform.position = Vector3.Lerp (chipmove.transform.position, to, timeSinceStarted);

		
			// If the object has arrived, stop the coroutine
			if (chipmove.transform.position == to){   
				yield break;
			}

			// Otherwise, continue next frame
			yield return null;
		}
	}

}
