/*
 * Runs the client side of a card table: it shows and hides the play, pass, sort and deselect
 * buttons, sends play and pass requests over UDP, and applies server replies to the seats, hands
 * and center pile. Replies arrive through pasterDataResponse and are routed by their "mid" field.
 * Deal, turn and match-end payloads are parsed on a worker task, then handed to Unity's main
 * thread through UnityMainThreadDispatcher, where coroutines update the UI. The sendData flag
 * links the send actions to the reply handler, so the loading overlay appears only when no reply
 * clears it quickly. UpdateMatchStatus waits for loading to finish, restores the table from the
 * match state, then replays the buffered replies.
 */
using BeardedManStudios.Threading;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayTienLenController : BaseGamePlayController<IngamePlayerController> {

	/// <summary>
	/// These buttons are shown and hidden together in UpdateMatchStatus and TienLenMatchEnd; only
	/// BtnDanh and BtnBoLuot also have their interactable state tied to whose turn it is.
	/// </summary>
	[SerializeField] public GameObject BtnDanh;
	[SerializeField] public GameObject BtnXepBai;
	[SerializeField] public GameObject BtnBoLuot;
	[SerializeField] GameObject BtnBoChon;

	/// <summary>
	/// Set to true by DanhAction and BoLuotAction just before sending. Any reply with code 0, or a
	/// non-zero reply whose mid is not 97, clears it. TienLenShowLoading checks it after its delay.
	/// </summary>
	bool sendData;
	/// <summary>
	/// Counts turns since the last new round: it is reset to 0 on a new-round turn, otherwise
	/// incremented, and passed to CheckCardPlaySound with the played cards.
	/// </summary>
	int turnCount;

	protected override void Start() {
		base.Start();
		// The same coroutine is started again after each deal (mid 1112), so the button and hand
		// restore also runs when a match begins.
		StartCoroutine(UpdateMatchStatus());
	}

	protected override void Update() {
		base.Update();
	}

	IEnumerator UpdateMatchStatus() {
		// Yielding false waits one frame; polling continues until isFinishLoad is set, because the
		// player UIs used below must exist first.
		while (!isFinishLoad) {
			yield return false;
		}

		if (_MatchManager.IsPlaying == false) {
			BtnDanh.SetActive(false);
			BtnBoLuot.SetActive(false);
			BtnXepBai.SetActive(false);
			BtnBoChon.SetActive(false);
		} else {
			UserModel _myPlayer = _MatchManager.GetPlayerByUid(myPlayer.Uid);
			// An observer sees no buttons, only a notice, until the hand ends.
			if (_myPlayer.IsObserve) {
				BtnDanh.SetActive(false);
				BtnBoLuot.SetActive(false);
				BtnXepBai.SetActive(false);
				BtnBoChon.SetActive(false);
				ShowNotificatonOnGame("Bàn đang chơi vui lòng đợi hết ván.");
			}
            else {
				BtnDanh.SetActive(true);
				BtnBoLuot.SetActive(true);
				BtnXepBai.SetActive(true);
				BtnBoChon.SetActive(true);
				// Only the player whose uid matches curTurnId gets play and pass enabled.
				// Otherwise both stay visible but disabled, and the thinking indicator goes on the
				// current turn's player if that uid is found.
				if (_MatchManager.curTurnId == _myPlayer.Uid) {
					_myPlayer.PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(true);
					BtnDanh.GetComponent<Button>().interactable = true;
					BtnBoLuot.GetComponent<Button>().interactable = true;
				} else {
					BtnDanh.GetComponent<Button>().interactable = false;
					BtnBoLuot.GetComponent<Button>().interactable = false;

					var currentPlayer = _MatchManager.GetPlayerByUid(_MatchManager.curTurnId);
					if (currentPlayer != null) {
						currentPlayer.PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(true);
					}
				}
			}
		}

		// Restores hands from the snapshot in TienLenComponent: the local player gets face-up
		// cards from the cards string, and each other non-observing player gets 13 face-down
		// cards.
		if (_MatchManager.TienLenComponent != null) {
			if(_MatchManager.TienLenComponent.cards.Length > 0) {
				Debug.Log("Chia bài: " + _MatchManager.TienLenComponent.cards);
				for (int lv = 0; lv < _MatchManager.ListPlayer.Count; lv++) {
					var player = _MatchManager.ListPlayer[lv];
					if (player.Uid == myPlayer.Uid) {
						if (!player.IsObserve) {
							Debug.Log("chia bài cho mình: " + _MatchManager.TienLenComponent.cards);
							player.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView
								.GetComponent<OnhandCardController>().DrawCard(CenterCard, _MatchManager.TienLenComponent.cards);
						}
					} else {
						if (!player.IsObserve) {
							Debug.Log("chia bài cho người chơi khác");
							player.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView
								.GetComponent<OnhandCardController>().DrawBlindCard(CenterCard, 13);
						}
					}
				}
			}
			// Cleared even when it was already empty, so a later run of this coroutine does not
			// deal the same snapshot again.
			_MatchManager.TienLenComponent.cards = string.Empty;

			// The last played cards go to the center from the CenterCard position, with no hand
			// objects to move.
			if (_MatchManager.TienLenComponent.lastCards.Length > 0) {
				CenterPlayingCard.GetComponent<CenterCardPlaying>().SetPlayingCard(
							_MatchManager.TienLenComponent.lastCards, null,
							CenterCard.transform.position);

				_MatchManager.TienLenComponent.lastCards = string.Empty;
			}
		}
		
		// Replies that arrived before loading finished sit in listRespone. Replaying them in order
		// after the restore applies them on top of the snapshot. The list is cleared only after
		// the whole loop.
		if (listRespone.Count > 0) {
			foreach (var respone in listRespone) {
				pasterDataResponse(respone);
			}
			listRespone.Clear();
		}
	}

	IEnumerator TienLenShowLoading(string msg)
	{
		// The short delay lets a fast reply clear sendData first, so the overlay appears only for
		// slower replies.
		yield return new WaitForSeconds(0.15f);

		if (sendData)
		{
			showProgressLoadingIngame(msg);
		}
	}

	public void DanhAction() {
		UserModel _myPlayer = _MatchManager.GetPlayerByUid(myPlayer.Uid);
		string _listCardPlaying = _myPlayer.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView
			.GetComponent<OnhandCardController>().GetListCardSelect();

		// An empty selection sends nothing and shows no overlay.
		if (_listCardPlaying.Length == 0) {
			return;
		}
		
		sendData = true;
		StartCoroutine(TienLenShowLoading("Đánh bài"));

		// false marks a play. BoLuotAction sends the same request with an empty card string and
		// true.
		UDPConnection.getInstance().sendRequest(RequestDataModel.PlayerPlayCard(_MatchManager.Match_id, _listCardPlaying, false));
	}

	public void BoLuotAction() {
		sendData = true;
		StartCoroutine(TienLenShowLoading("Bỏ lượt"));

		UDPConnection.getInstance().sendRequest(RequestDataModel.PlayerPlayCard(_MatchManager.Match_id, string.Empty, true));
	}

	/// <summary>
	/// Resets every seat before dealing: clears its UI and thinking indicator and marks the player
	/// as neither observing nor out. Unlike the restore in UpdateMatchStatus it skips nobody, since
	/// the reset has just cleared IsObserve.
	/// </summary>
	private void drawCardGetPokerTienLen(string Cards)
	{
        for (int i = 0; i < _MatchManager.ListPlayer.Count; i++)
        {
            _MatchManager.ListPlayer[i].PlayerUI.GetComponent<IngamePlayerController>().ResetUI();
            _MatchManager.ListPlayer[i].PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(false);

            _MatchManager.ListPlayer[i].IsObserve = false;
            _MatchManager.ListPlayer[i].IsOutGame = false;
        }

        Debug.Log("Chia bài: " + Cards);
		for (int i = 0; i < _MatchManager.ListPlayer.Count; i++) {
			var player = _MatchManager.ListPlayer[i];
			if (player.Uid == myPlayer.Uid) {
				Debug.Log("chia bài cho mình: " + Cards);
				player.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView
					.GetComponent<OnhandCardController>().DrawCard(CenterCard, Cards);
			}
			else {
				Debug.Log("chia bài cho người chơi khác");
				player.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView
					.GetComponent<OnhandCardController>().DrawBlindCard(CenterCard, 13);
			}
		}
	}

	public override void pasterDataResponse(IDictionary response) {
		base.pasterDataResponse(response);

		// A reply without a code stops here, after the base class has handled it.
		if (response["code"] == null) {
			return;
		}

		int result = System.Convert.ToInt32(response["code"].ToString());
		string _mid = response["mid"].ToString();

		// Code 0 only clears sendData; none of the cases below run for it.
		if(result == 0)
        {
			sendData = false;
			return;
        }

		// This keeps a pending send's overlay from appearing once any non-zero reply other than
		// mid 97 arrives.
		if (int.Parse(_mid) != 97) {
			sendData = false;
		}

		switch (int.Parse(_mid)) {
			case 1112:
				Debug.Log("GET_POKER: ");
				// Only parsing runs on the worker task. All work on Unity objects is queued to the
				// main thread, because the Unity API is meant to be used from there.
				Task.Run(() => {
					_MatchManager.MatchNumb = int.Parse(response["matchNum"].ToString());
					string _cards = response["11"].ToString();
					int begin_uid = int.Parse(response["begin_uid"].ToString());
					IList _orderList = (IList)response["order"];

					UnityMainThreadDispatcher.Instance().Enqueue(() => {
						MPSoundManager.getInstance().PlaySound("chiabai");

						// Order matters here. Seats are resorted and the turn is set before
						// UpdateUI and the deal. UpdateMatchStatus runs last, so it sees IsPlaying
						// as true and enables the buttons.
						_MatchManager.ResortPlayerWithOrder(_orderList);

						_MatchManager.IsPlaying = true;
						_MatchManager.curTurnId = begin_uid;
						UpdateUI(_MatchManager);
						drawCardGetPokerTienLen(_cards);

						UserModel currPlayerTurn = _MatchManager.GetPlayerByUid(begin_uid);
                        if (currPlayerTurn != null)
                        {
							currPlayerTurn.PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(true);
						}

						StartCoroutine(UpdateMatchStatus());
						updateMatchDetail();
					});
				});
				break;
			case 1104:
				Task.Run(() => {
					// A turn reply is parsed off the main thread, and TienLenMatchTurn applies it
					// on the main thread.
					TienLenTurnModel _turnModel = new TienLenTurnModel();
					_turnModel.PasterdataMatchTurn(response);
					UnityMainThreadDispatcher.Instance().Enqueue(() => {
						StartCoroutine(TienLenMatchTurn(_turnModel));
					});
				});

				break;
			case 1114:
				Task.Run(() => {
					// A match-end reply is parsed the same way and shown by TienLenMatchEnd.
					TienLenMatchEndModel _endModel = new TienLenMatchEndModel();
					_endModel.PasterdataMatchEnd(response);
					UnityMainThreadDispatcher.Instance().Enqueue(() => {
						StartCoroutine(TienLenMatchEnd(_endModel));
					});
				});

				break;
		}
	}

	/// <summary>
	/// Called at the end of every normal turn, after curTurnId has been moved to the next player.
	/// </summary>
	void checkMyturn() {
		if (_MatchManager.curTurnId == myPlayer.Uid) {
			BtnDanh.GetComponent<Button>().interactable = true;
			BtnBoLuot.GetComponent<Button>().interactable = true;
		} else {
			BtnDanh.GetComponent<Button>().interactable = false;
			BtnBoLuot.GetComponent<Button>().interactable = false;
		}
	}

	IEnumerator TienLenMatchTurn(TienLenTurnModel _turnModel) {
		// Waits one frame before applying the turn.
		yield return true;

		// Action 10 does not move the turn: RedrawLostCard treats its cards as the local player's
		// hand and resyncs the display.
		if (_turnModel.action == 10) {
			RedrawLostCard(_turnModel);
		}
		else {
			UserModel currPlayerTurn = _MatchManager.GetPlayerByUid(_turnModel.currID);
			// curTurnId is updated before the UI work, so checkMyturn at the end sees the new
			// turn.
			_MatchManager.curTurnId = _turnModel.nextId;
			if (currPlayerTurn != null) {
				currPlayerTurn.PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(false);

				if (_turnModel.cards.Length > 0) {
					_MatchManager.CheckCardPlaySound(_turnModel.cards, turnCount);

					// For the local player, the matching card objects are taken out of the hand
					// and moved to the center. For others, cards are drawn fresh from their hand's
					// position.
					if (_turnModel.currID == myPlayer.Uid) {
						List<GameObject> _listCardPlaying = currPlayerTurn.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView
							.GetComponent<OnhandCardController>().GetListCardPlay(_turnModel.cards);

						CenterPlayingCard.GetComponent<CenterCardPlaying>().SetPlayingCard(
							_turnModel.cards, _listCardPlaying,
							currPlayerTurn.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.transform.position);
					}
					else {
						CenterPlayingCard.GetComponent<CenterCardPlaying>().SetPlayingCard(
							_turnModel.cards, null,
							currPlayerTurn.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.transform.position);
					}
				}
			}
			
			UserModel nextPlayerTurn = _MatchManager.GetPlayerByUid(_turnModel.nextId);
			if (nextPlayerTurn != null) {
				nextPlayerTurn.PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(true);
				if (nextPlayerTurn.Uid == myPlayer.Uid) {
					// When the turn reaches the local player, the server's hand count is compared
					// with the shown hand to catch a mismatch.
					ChecklostCard(_turnModel.nextNumbCard);
				}
			}
			
			// The player who passed gets bet status 5 on their seat, if their uid is known.
			if (_turnModel.isGiveUp) {				
				MPSoundManager.getInstance().PlaySound("fold");
				if (currPlayerTurn != null) currPlayerTurn.PlayerUI.GetComponent<IngamePlayerController>().UpdateBetStatus(5);
			}

			// A new round clears every seat's status and the center. If this turn also played
			// cards, RemoveCardTLMN is used, otherwise ResetCardPlay. Example: isNewRound true
			// with empty cards runs ResetCardPlay and sets turnCount to 0, and the next normal
			// turn makes it 1.
			if (_turnModel.isNewRound) {
				turnCount = 0;
				for (int i = 0; i < ListPlayerUI.Length; i++) {
					ListPlayerUI[i].GetComponent<IngamePlayerController>().RemoveBetStatus();
				}
				if (_turnModel.cards.Length > 0) {
					CenterPlayingCard.GetComponent<CenterCardPlaying>().RemoveCardTLMN();
				}
                else {
					CenterPlayingCard.GetComponent<CenterCardPlaying>().ResetCardPlay();
				}
			} else {
				turnCount += 1;
			}

			// Each entry is a player who finished on this turn: their rank badge is shown and
			// their hand is cleared.
			if (_turnModel.toiList.Count > 0) {
				for (int i = 0; i < _turnModel.toiList.Count; i++) {
					TienLenToiListModel _toiListModel = _turnModel.toiList[i];
					UserModel _userFinish = _MatchManager.GetPlayerByUid(_toiListModel.uid);
					if (_userFinish != null) {
						_userFinish.PlayerUI.GetComponent<IngamePlayerController>().TLMNEndRank(_toiListModel.rank);
						_userFinish.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView
										.GetComponent<OnhandCardController>().ClearOnHandCard();
					}
				}
			}

			// The fighter is shown +money and the other player -money. For example, money 500
			// shows 500 and -500. Nothing is shown if either uid is unknown.
			if (_turnModel.isFight) {
				UserModel playerFight = _MatchManager.GetPlayerByUid(_turnModel.fighterID);
				UserModel playerBeFight = _MatchManager.GetPlayerByUid(_turnModel.beFightedId);
				if (playerFight != null && playerBeFight != null) {
					Debug.Log("Bị chặt + " + _turnModel.money
						+ "player chat: " + playerFight.UserName + "  Player bi chat: " + playerBeFight.UserName);
					playerFight.PlayerUI.GetComponent<IngamePlayerController>().ShowMoney(_turnModel.money);
					playerBeFight.PlayerUI.GetComponent<IngamePlayerController>().ShowMoney((_turnModel.money * -1));
				}
			}

			checkMyturn();
		}
	}

	IEnumerator TienLenMatchEnd(TienLenMatchEndModel _endModel) {
		// Nothing here waits between steps; the single yield at the end only satisfies the
		// coroutine form.
		UserModel currPlayerTurn = _MatchManager.GetPlayerByUid((int)_endModel.uidWin);
		if (currPlayerTurn != null) {
			currPlayerTurn.PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(false);
			if (_endModel.lastCards.Length > 0) {
				// A positive uidTurn credits the final cards to that player rather than the
				// winner, and the local-player branch reuses its hand objects. Otherwise the
				// winner's hand is the source.
				if (_endModel.uidTurn > 0) {
					UserModel lastTurnPlayer = _MatchManager.GetPlayerByUid(_endModel.uidTurn);
					if (_endModel.uidTurn == myPlayer.Uid) {
						List<GameObject> _listCardPlaying = lastTurnPlayer.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView
							.GetComponent<OnhandCardController>().GetListCardPlay(_endModel.lastCards);

						CenterPlayingCard.GetComponent<CenterCardPlaying>().SetPlayingCard(
							_endModel.lastCards, _listCardPlaying,
							lastTurnPlayer.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.transform.position);
					}
					else if (lastTurnPlayer != null) {
						CenterPlayingCard.GetComponent<CenterCardPlaying>().SetPlayingCard(
							_endModel.lastCards, null,
							lastTurnPlayer.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.transform.position);
					}
				}
				else if (_endModel.uidWin == myPlayer.Uid) {
					List<GameObject> _listCardPlaying = currPlayerTurn.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView
							.GetComponent<OnhandCardController>().GetListCardPlay(_endModel.lastCards);

					CenterPlayingCard.GetComponent<CenterCardPlaying>().SetPlayingCard(
						_endModel.lastCards, _listCardPlaying,
						currPlayerTurn.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.transform.position);
				}
				else {
					CenterPlayingCard.GetComponent<CenterCardPlaying>().SetPlayingCard(
						_endModel.lastCards, null,
						currPlayerTurn.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.transform.position);

				}
			}
		}

		// Cash and out-of-game flags are written to the match's player records, and copied to
		// myPlayer for the local user, before any results are drawn.
		for (int i = 0; i < _endModel.ListEndPlayer.Count; i++) {
			EndPlayerModel _endData = _endModel.ListEndPlayer[i];
			UserModel playerData = _MatchManager.GetPlayerByUid((int)_endData.uid);
			if (playerData != null) {
				playerData.IsOutGame = _endData.outGame;
				playerData.Money = (long)_endData.cash;

				playerData.PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(false);

				if (playerData.Uid == myPlayer.Uid) {
					myPlayer.Money = playerData.Money;
					myPlayer.IsOutGame = playerData.IsOutGame;
				}
			}
		}

		// With perfectType -1, the local hand is redrawn face up, money is shown, and ranks 100
		// and 101 split the winner from the rest. Other values clear seats with no cards left and
		// show EndgameStatus unless GameId is 8.
		if (_endModel.perfectType == -1) {
			for (int i = 0; i < _endModel.ListPlayerResult.Count; i++) {
				EndResultModel _endResult = _endModel.ListPlayerResult[i];
				UserModel _userModel = _MatchManager.GetPlayerByUid((int)_endResult.uid);
				if (_userModel == null) continue;

				Debug.Log("cards: " + _endResult.cards);
				if (_endResult.uid == myPlayer.Uid) {
					// A result of exactly 0 picks the win sound.
					if (_endResult.money >= 0) {
						MPHelper.DebugLog("Winnnnnnnnn");
						MPSoundManager.getInstance().PlaySound("thangroi");
					} else {
						MPHelper.DebugLog("loseeeeeeeee");
						MPSoundManager.getInstance().PlaySound("thua");
					}
					if (_endResult.cards.Length > 0) {
						_userModel.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView
							.GetComponent<OnhandCardController>().DrawCard(CenterCard, _endResult.cards);
					}
				} else {
					if (_endResult.cards.Length > 0) {
						_userModel.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView
							.GetComponent<OnhandCardController>().DrawCardEndGame(_endResult.cards, CenterCard);
					}
				}

				_userModel.PlayerUI.GetComponent<IngamePlayerController>().PlayerChat(_endResult.note);

				_userModel.PlayerUI.GetComponent<IngamePlayerController>().ShowMoney(_endResult.money);

				if (_userModel.Uid == _endModel.uidWin) {
					_userModel.PlayerUI.GetComponent<IngamePlayerController>().TLMNEndRank(100);
                }
                else {
					_userModel.PlayerUI.GetComponent<IngamePlayerController>().TLMNEndRank(101);
				}
			}
		}else {
			for (int i = 0; i < _endModel.ListPlayerResult.Count; i++) {
				EndResultModel _endResult = _endModel.ListPlayerResult[i];
				UserModel _userModel = _MatchManager.GetPlayerByUid((int)_endResult.uid);
				if (_userModel == null) continue;

				Debug.Log("cards: " + _endResult.cards);
				if (_endResult.uid == myPlayer.Uid) {
					if (_endResult.money >= 0) {
						MPHelper.DebugLog("Winnnnnnnnn");
						MPSoundManager.getInstance().PlaySound("thangroi");
					} else {
						MPHelper.DebugLog("loseeeeeeeee");
						MPSoundManager.getInstance().PlaySound("thua");
					}
					
				} else {
					if (_endResult.cards.Length > 0) {
						_userModel.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView
							.GetComponent<OnhandCardController>().DrawCardEndGame(_endResult.cards, CenterCard);
                    }
                    else {
						_userModel.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().ClearOnHandCard();
					}
				}

				_userModel.PlayerUI.GetComponent<IngamePlayerController>().PlayerChat(_endResult.note);

				if (_MatchManager.GameId != 8)
				{
					_userModel.PlayerUI.GetComponent<IngamePlayerController>().EndgameStatus(_endResult.money);
				}

				_userModel.PlayerUI.GetComponent<IngamePlayerController>().ShowMoney(_endResult.money);
			}
		}

		// Ranks from toiList are used only outside the -1 path. A rank of 0 for anyone but the
		// winner is changed to 4 in the model itself before it is shown.
		if (_endModel.toiList.Count > 0 && _endModel.perfectType != -1) {
			for (int i = 0; i < _endModel.toiList.Count; i++) {
				TienLenToiListModel _toiListModel = _endModel.toiList[i];
				UserModel _userFinish = _MatchManager.GetPlayerByUid(_toiListModel.uid);
				if (_userFinish != null) {
					if (_toiListModel.rank == 0 && _toiListModel.uid != _endModel.uidWin) {
						_toiListModel.rank = 4;
					}
					_userFinish.PlayerUI.GetComponent<IngamePlayerController>().TLMNEndRank(_toiListModel.rank);
				}
			}
		}

		// Every player ends observing and not ready. The next deal clears IsObserve again through
		// drawCardGetPokerTienLen.
		_MatchManager.IsPlaying = false;
		for (int i = 0; i < _MatchManager.ListPlayer.Count; i++) {
			var _userData = _MatchManager.ListPlayer[i];
			_userData.IsObserve = true;
			_userData.Ready = false;
		}
		UpdateUI(_MatchManager);

		BtnDanh.SetActive(false);
		BtnBoLuot.SetActive(false);
		BtnXepBai.SetActive(false);
		BtnBoChon.SetActive(false);

		// Both coroutines run side by side after the buttons are hidden.
		StartCoroutine(UpdatePlayerEnd());
		StartCoroutine(ResetMatchUI());

		yield return true;
	}

	public void BoChonAction() {
		UserModel _myPlayer = _MatchManager.GetPlayerByUid(myPlayer.Uid);
		_myPlayer.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView
					.GetComponent<OnhandCardController>().DeSelectListCardSelect();
	}

	public void ResortCardAction() {
		UserModel _myPlayer = _MatchManager.GetPlayerByUid(myPlayer.Uid);
		_myPlayer.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView
					.GetComponent<OnhandCardController>().ResortListCardPlayer();
	}

	/// <summary>
	/// If the shown hand count differs from the server's count, a loading overlay appears and the
	/// hand is requested again. The start and ready buttons are hidden meanwhile.
	/// </summary>
	private void ChecklostCard(int numCardOnHand) {
		UserModel _myPlayer = _MatchManager.GetPlayerByUid(myPlayer.Uid);
		int _numCardOnHand = _myPlayer.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView
					.GetComponent<OnhandCardController>().ListCard.Count;

		if (_numCardOnHand != numCardOnHand) {
			showProgressLoading("Đang tải dữ liệu...");
			UDPConnection.getInstance().sendRequest(RequestDataModel.GetOnHandCardPlayer(_MatchManager.Match_id));

			BtnStart.SetActive(false);
			BtnReady.SetActive(false);
		}
	}

	/// <summary>
	/// The hand count is read before UpdateMyPlayerStatus runs. The cards string is split on "#"
	/// with empty entries dropped. Example: "a#b#c" gives 3 entries, so a shown hand of 2 is
	/// cleared and fully redrawn, while a hand of 3 or more goes to CheckTlmnCard with the list.
	/// </summary>
	private void RedrawLostCard(TienLenTurnModel _turnModel) {
		UserModel _myPlayer = _MatchManager.GetPlayerByUid(myPlayer.Uid);
		int _numCardOnHand = _myPlayer.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView
					.GetComponent<OnhandCardController>().ListCard.Count;
		UpdateMyPlayerStatus(_MatchManager);

		string[] separatingStrings = { "#" };
		string[] listCardLost = _turnModel.cards.Split(separatingStrings, System.StringSplitOptions.RemoveEmptyEntries);

		if (_numCardOnHand < listCardLost.Length) {
			_myPlayer.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView
						.GetComponent<OnhandCardController>().ClearOnHandCard();
			_myPlayer.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView
						.GetComponent<OnhandCardController>().DrawCard(CenterCard, _turnModel.cards);
		} else {
			_myPlayer.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView
						.GetComponent<OnhandCardController>().CheckTlmnCard(listCardLost);
		}
	}
}
