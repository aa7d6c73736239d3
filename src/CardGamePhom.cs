/*
 * Runs the client side of a Phom card table: server messages arrive through pasterDataResponse and
 * the overridden MATCH_*, KICK_OUT and GET_POKER handlers, which parse the payload and then
 * enqueue all Unity work on UnityMainThreadDispatcher. Each Action* method has two modes: with
 * true it shows a server-confirmed action on the table, and with false it sends the matching
 * request over UDPConnection. The handlers talk to the Action* methods through shared inherited
 * state, currentTurnId, nextTurnID and cardData, so these must be set before an Action*(true) call
 * that reads them. Dealing is a chain of coroutines on cardFull, and match_end shows the results,
 * waits, applies final money, then resets the table.
 */
using System.Collections.Generic;
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using BeardedManStudios.Threading;

/// <summary>
/// Phom table controller built on CardGame; the turn, card and player fields it uses are inherited.
/// </summary>
public class CardGamePhom : CardGame
{
	/// <summary>
	/// The five buttons are assigned in the inspector; ShowButton sets whether all of them are
	/// visible, while MyTurn sets whether three of them can be clicked.
	/// </summary>
	[SerializeField]
	private Button btnBoChon;
	[SerializeField]
	private Button btnXepBai;
	[SerializeField]
	private Button btnAn;
	[SerializeField]
	private Button btnBocBai;
	[SerializeField]
	private Button btnDanh;

	protected override void Awake() {
		base.Awake ();
	}

	protected override void Start () {
        base.Start();
	}
	
	protected override void Update () {
        base.Update();
    }

	/// <summary>
	/// After the base reset all five buttons are hidden; match_end calls this when a match
	/// finishes.
	/// </summary>
	protected override void ResetUI() {
		base.ResetUI ();
		ShowButton (false);
	}

	/// <summary>
	/// Lays the hands out at once instead of animating a deal, then gives the turn holder a
	/// 20-second countdown.
	/// </summary>
	protected override void FirstDrawCard() {
		FastDrawCard ();

		SetCountingDownForPlayerId (currentTurnId, true, 20f);
	}

	// Event callback
    protected override void BeforeStart() {
        base.BeforeStart();
    }

	/// <summary>
	/// Buttons appear only once a match starts, and ResetUI hides them again.
	/// </summary>
	protected override void GameStart() {
		base.GameStart ();
		ShowButton (true);
	}

	protected override void Watching() {
		base.Watching ();
	}

	/// <summary>
	/// Only btnAn, btnBocBai and btnDanh follow the turn; btnBoChon and btnXepBai stay clickable
	/// whenever they are shown.
	/// </summary>
	protected override void MyTurn(bool isMyTurn) {
		base.MyTurn (isMyTurn);

		btnAn.interactable = isMyTurn;
		btnBocBai.interactable = isMyTurn;
		btnDanh.interactable = isMyTurn;
	}

	protected void ShowButton(bool isShow) {
		btnBoChon.gameObject.SetActive (isShow);
		btnXepBai.gameObject.SetActive (isShow);
		btnAn.gameObject.SetActive (isShow);
		btnBocBai.gameObject.SetActive (isShow);
		btnDanh.gameObject.SetActive (isShow);
	}

	protected override void BtnAddListener() {
		base.BtnAddListener ();

		BtnReady.onClick.AddListener (delegate {
		});

		BtnStart.onClick.AddListener (delegate {
		});

		btnDanh.onClick.AddListener (delegate {
		});
	}
    // ------

    /// <summary>
    /// Action for UI && Action for Send Request var action.
    /// isAction param for UI.
    /// !isAction for send request.
    /// </summary>
	public void ActionReady (bool isAction) {
		// In this branch currentTurnId holds the player who just readied, as set by MATCH_READY,
		// not necessarily the turn holder.
		if (isAction) {
			GameObject player = GetPlayerById (currentTurnId);
			if (player == null) {
				return;
			}

			CardPlayer cardPlayer = player.GetComponent<CardPlayer> ();
			cardPlayer.ImgReady.SetActive (true);
			// Once the server confirms the local player's ready, the ready button is disabled so
			// it cannot be pressed again.
			if (cardPlayer.Id == MyCardPlayer.Id) {
				BtnReady.interactable = false;
			}

			MPSoundManager.getInstance ().PlaySound ("ready");
		} else {
			SendReady ();
		}
	}

	/// <summary>
	/// The order matters: isPlaying and GameStart show the buttons, MyTurn enables them only for
	/// the starting player, and DrawCard then animates the deal using cardData.
	/// </summary>
	public void ActionStart(bool isAction) {
		if (isAction) {
			isPlaying = true;
			GameStart ();
			MyTurn (currentTurnId == MyCardPlayer.Id);

			MPSoundManager.getInstance ().PlaySound ("chiabai");
			DrawCard ();
		} else {
			SendStart ();
		}
	}

	/// <summary>
	/// With true, moves the cards in cardData from the acting player's hand into the next player's
	/// cardsNhanLayout and passes the 20-second countdown from one to the other. It returns early
	/// if either player is missing or cardData yields no sprite ids.
	/// </summary>
	public void ActionDanh(bool isAction) {
		if (isAction) {
			GameObject player = GetPlayerById (currentTurnId);
			GameObject nextPlayer = GetPlayerById (nextTurnID);

			string[] spriteIds = getSpriteId (cardData);
			if (player == null || nextPlayer == null || spriteIds == null) {
				return;
			}

			CardPlayer cardPlayer = player.GetComponent<CardPlayer> ();
			cardPlayer.CountingDown (false, 20f);

			CardPlayer nextCardPlayer = nextPlayer.GetComponent<CardPlayer> ();
			nextCardPlayer.CountingDown (true, 20f);

			// For the local player only the ids are passed, whereas an opponent's played cards get
			// their faces built from the ids.
			if (currentTurnId == MyCardPlayer.Id) {
				// The local player's action buttons are disabled as soon as they play; the caller
				// re-enables them only when the turn comes back.
				MyTurn (false);
				cardPlayer.cardLayout.SendCardPhom (nextCardPlayer.cardsNhanLayout, spriteIds);
			} else {
				cardPlayer.cardLayout.SendCardPhom (nextCardPlayer.cardsNhanLayout, CardLayout.GetSprites(spriteIds), spriteIds, true);
			}
		} else {
			// Nothing is sent when no card is selected.
			List<GameObject> cards = MyCardPlayer.cardLayout.GetCardsSelected ();
			if (cards == null || cards.Count == 0) {
				return;
			}

			string[] spriteIds = MyCardPlayer.cardLayout.GetCardsSelectedId (cards);
			// The selected cards' sprite ids are turned back into the server's card string by
			// getCardData.
			UDPConnection.getInstance ().sendRequest (RequestDataModel.PhomDanhBai(_MatchManager.Match_id, getCardData (spriteIds)));
		}
	}

	public void ActionAn(bool isAction) {
		if (isAction) {
			GameObject player = GetPlayerById (currentTurnId);

			string[] spriteIds = getSpriteId (cardData);
			if (player == null || spriteIds == null) {
				return;
			}

			CardPlayer cardPlayer = player.GetComponent<CardPlayer> ();

			// The taken cards leave the player's cardsNhanLayout; the local player gets them back
			// in the hand layout, while an opponent's go to cardsAnLayout.
			if(currentTurnId == MyCardPlayer.Id) {
				cardPlayer.cardsNhanLayout.SendCardPhom (cardPlayer.cardLayout, spriteIds);
			} else {
				cardPlayer.cardsNhanLayout.SendCardPhom (cardPlayer.cardsAnLayout, spriteIds);
			}
		} else {
			UDPConnection.getInstance ().sendRequest (RequestDataModel.PhomAnBai (_MatchManager.Match_id));
		}
	}

	// Bốc bài
	public void ActionBocBai(bool isAction) {
		if (isAction) {
			GameObject player = GetPlayerById (currentTurnId);

			string[] spriteIds = getSpriteId (cardData);
			if (player == null || spriteIds == null) {
				return;
			}

			CardPlayer cardPlayer = player.GetComponent<CardPlayer> ();

			// One card object is taken from the deck; only the local player's copy gets a face
			// from cardData, so opponents receive an unrevealed card.
			List<GameObject> cardsDraw = CardLayout.GetCards(cardFull.transform, 1);
			if (currentTurnId == MyCardPlayer.Id) {
				cardPlayer.cardLayout.DrawMoreCard (cardsDraw, CardLayout.GetSprites (spriteIds), spriteIds);
			} else {
				cardPlayer.cardLayout.DrawMoreCard (cardsDraw);
			}
		} else {
			UDPConnection.getInstance ().sendRequest (RequestDataModel.PhomBocBai (_MatchManager.Match_id));
		}
	}

	// Chuyển bài
	public void ActionChuyenBai(bool isAction) {
		if (isAction) {
			MPSoundManager.getInstance ().PlaySound ("fold");

			// The local player's buttons are disabled when the current turn is theirs.
			if (currentTurnId == MyCardPlayer.Id) {
				MyTurn (false);
			}

			GameObject player = GetPlayerById (currentTurnId);
			if (player == null) {
				return;
			}
		} else {
		}
	}

	// Chơi bài mới
	public void ActionNewRound(bool isAction) {
		if (isAction) {
		} else {
		}
	}

	// Bỏ chọn
	public void ActionBoChon(bool isAction) {
		if (isAction) {
			// Clears the local player's current card selection.
			MyCardPlayer.cardLayout.ClearCarsSelected ();
		} else {

		}
	}

	// Sắp xếp bài
	public void ActionSapXep(bool isAction) {
		if (isAction) {
		} else {

		}
	}
    // ------

    protected void FastDrawCard() {
		// Rebuilds hands from _MatchManager.TienLenComponent when it is present: the local player
		// gets real faces, each other non-observer gets 13 cards without faces.
		if (_MatchManager.TienLenComponent != null) {
			cardData = _MatchManager.TienLenComponent.cards;
			Debug.Log ("My Cards: " +  cardData);

			string[] spriteIds;

			List<GameObject> playersPlaying = GetPlayersPlaying ();
			foreach (GameObject player in playersPlaying) {
				CardPlayer cardPlayer = player.GetComponent<CardPlayer> ();
				if (cardPlayer.IsObserve) {
					continue;
				}

				if (cardPlayer.Id == MyCardPlayer.Id) {
					spriteIds = getSpriteId (cardData);
					cardPlayer.cardLayout.FastDrawCard (CardLayout.GetSprites (spriteIds), spriteIds);
				} else {
					cardPlayer.cardLayout.FastDrawCard (13);
				}
			}

			// After dealing, cardData switches to the last played cards and both component strings
			// are emptied, so a later call finds empty strings rather than the same data again.
			cardData = _MatchManager.TienLenComponent.lastCards;
			_MatchManager.TienLenComponent.cards = string.Empty;
			_MatchManager.TienLenComponent.lastCards = string.Empty;
		}
	}

	/// <summary>
	/// Deal animation: the hand moves in, 52 cards are added to the deck, cardLength cards are
	/// dealt starting at the turn holder's index, then the hand leaves and the dealt objects become
	/// hand cards.
	/// </summary>
	protected void DrawCard () {
		List<GameObject> playersPlaying = GetPlayersPlaying ();
		List<Transform> transformDraws = GetTransformsDrawCards ();
		int indexStart = GetIndexOfPlayer (playersPlaying, currentTurnId);
		// Nine cards per player plus one; with 4 players that is 4 * 9 + 1 = 37.
		int cardLength = playersPlaying.Count * 9 + 1;

		StartCoroutine (
			cardFull.moveHand (true, delegate {
				StartCoroutine(
					cardFull.addCards(52, delegate {
						StartCoroutine(
							cardFull.drawCardsFor(transformDraws, indexStart, cardLength, delegate {
								// The hand retreat is started but not awaited, so the conversion
								// below runs in the same frame.
								StartCoroutine(
									cardFull.moveHand(false, null)
								);

								foreach (GameObject player in playersPlaying) {
									CardPlayer cardPlayer = player.GetComponent<CardPlayer> ();
									List<GameObject> cardsDraw = cardPlayer.GetCardsDraw ();

									// The local player's cards are revealed one at a time from
									// cardData, and each dealt object is destroyed in the per-card
									// callback. An opponent's cards are added in one go, then all
									// dealt objects are removed.
									if (cardPlayer.Id == MyCardPlayer.Id) {
										string[] spriteIds = getSpriteId(cardData);
										List<Sprite> sprites = CardLayout.GetSprites(spriteIds);

										StartCoroutine (
											cardPlayer.cardLayout.DrawMoreOneCard (cardsDraw, sprites, spriteIds, delegate(GameObject cardDraw) {
												cardPlayer.destroyCardDraw(cardDraw);
											})
										);
									} else {
										cardPlayer.cardLayout.DrawMoreCard (cardsDraw);
										cardPlayer.destroyAllCardsDraw();
									}
								}
							})
						);
					})
				);
			}
		));
	}

	/// <summary>
	/// Reveals the hand of the player in currentTurnId using cardData; match_end sets both for each
	/// result before calling it. The faces change over 0.5 seconds.
	/// </summary>
	protected void ShowCardsEndGame () {
		GameObject player = GetPlayerById (currentTurnId);
		string[] spriteIds = getSpriteId (cardData);
		if (player == null || spriteIds == null) {
			return;
		}

		CardLayout cardLayout = player.GetComponent<CardPlayer> ().cardLayout;
		StartCoroutine(cardLayout.SetSprites(cardLayout.GetAllCards(), CardLayout.GetSprites(spriteIds), 0.5f, null));

		float spacingY = cardLayout.spacingY;
		// spacingY is zeroed only for this default-position pass and restored right after, so
		// later layouts keep the original spacing.
		cardLayout.spacingY = 0;
		cardLayout.SetCardsPositionDefault ();
		cardLayout.spacingY = spacingY;
		cardLayout.CardsMoveToDefaultPos ();
	}


	// Event receive data from UDP
	protected override void MATCH_JOINED (IDictionary response) {
		// The joined user is parsed before dispatching; a uid already seated is ignored, so a
		// repeated join message adds no second seat.
		UserModel _playerJoined = new UserModel ();
		_playerJoined.PasterDataJoined (response);

		if (GetPlayerById (_playerJoined.Uid) != null) {
			return;
		}

		// Scene objects, sound and seat changes happen only inside the enqueued delegate on
		// Unity's main thread.
		UnityMainThreadDispatcher.Instance ().Enqueue (delegate() {
			MPSoundManager.getInstance().PlaySound ("join");
			GameObject player = GetPlayerOutGame();
			player.GetComponent<CardPlayer>().InGame(_playerJoined);
		});
	}

	protected override void KICK_OUT (IDictionary response) {
		string ownerTitle = "chủ bàn";

		// int.Parse throws on non-numeric text, and here that happens before anything is enqueued.
		int id = int.Parse (response ["uid"].ToString());
		int newOwnerId = int.Parse (response ["newOwner"].ToString ());

		UnityMainThreadDispatcher.Instance ().Enqueue (delegate () {
			// A positive newOwner means ownership moves: the old owner loses crown and ready
			// images and the new owner gains both. Otherwise the uid is removed from the table.
			if(newOwnerId > 0) {
				// Get Data GameObject
				GameObject newOwnerPlayer = GetPlayerById (newOwnerId);
				GameObject kickPlayer = GetPlayerById (id);
				if(newOwnerPlayer == null || kickPlayer == null) {
					return;
				}
				CardPlayer newOwnerCardPlayer = newOwnerPlayer.GetComponent<CardPlayer> ();
				CardPlayer kickCardPlayer = kickPlayer.GetComponent<CardPlayer> ();

				// Kich button and image
				kickCardPlayer.ImgCrown.SetActive(false);
				kickCardPlayer.ImgReady.SetActive(false);

				if (kickCardPlayer.Id == MyCardPlayer.Id) {
					// Show notify
					showNotificationmsg("Bạn đã mất quyền " + ownerTitle + " vì không bắt đầu trận đấu.");
				}

				// Show button and image
				if(newOwnerCardPlayer.Id == MyCardPlayer.Id && !MyCardPlayer.ImgCrown.activeSelf) {
					showNotificationmsg("Bạn trở thành " + ownerTitle + " mới.");
				} else if(newOwnerCardPlayer.Id != currentOwnerId) {
					ShowNotificatonOnGame("Người chơi " + newOwnerCardPlayer.UserName + " đã trở thành " + ownerTitle + ".");
				}
				newOwnerCardPlayer.ImgCrown.SetActive(true);
				newOwnerCardPlayer.ImgReady.SetActive(true);

				if(!isPlaying) {
					BeforeStart();
				}

				// currentOwnerId is updated last so that the comparison above still sees the
				// previous owner.
				currentOwnerId = newOwnerCardPlayer.Id;

			} else {
				GameObject player = GetPlayerById (id);
				if (player == null) {
					return;
				}
				CardPlayer cardPlayer = player.GetComponent<CardPlayer>();

				if (cardPlayer.Id == MyCardPlayer.Id) {
					// Kich mình khỏi bàn
					BaseGameController.appConfig.kickOut = true;
					SceneManager.LoadScene("RoomScene");
				} else {
					ShowNotificatonOnGame("Người chơi " + cardPlayer.UserName + " bị kick ra khỏi bàn.");
					cardPlayer.OutGame();
				}
			}
		});
	}

	protected override void MATCH_CANCEL(IDictionary response) {
		string ownerTitle = "chủ bàn";

		// If the leaving uid is the local player, their money is refreshed from key "30" when
		// present, else from "8", and the game returns to RoomScene; otherwise the seat is cleared
		// and ownership may move, as in KICK_OUT.
		int id = int.Parse (response ["uid"].ToString());

		UnityMainThreadDispatcher.Instance ().Enqueue (delegate () {
			// Get Data GameObject
			if (id == MyCardPlayer.Id) {
				// Hủy bàn
				if (response ["30"] != null) {
					BaseGameController.myPlayer.Money = long.Parse (response ["30"].ToString ());
				} else {
					BaseGameController.myPlayer.Money = long.Parse (response ["8"].ToString ());
				}
				SceneManager.LoadScene ("RoomScene");
			} else {
				GameObject player = GetPlayerById (id);
				if (player != null) player.GetComponent<CardPlayer>().OutGame ();

				// Unlike KICK_OUT, newOwner is parsed inside the main-thread delegate and only
				// when someone else left.
				int newOwnerId = int.Parse(response ["newOwner"].ToString());
				if(newOwnerId > 0) {
					GameObject newOwnerPlayer = GetPlayerById (newOwnerId);
					if (newOwnerPlayer == null) {
						return;
					}
					CardPlayer newOwnerCardPlayer = newOwnerPlayer.GetComponent<CardPlayer> ();
					// Show button and image
					if(newOwnerCardPlayer.Id == MyCardPlayer.Id && !MyCardPlayer.ImgCrown.activeSelf) {
						showNotificationmsg("Bạn trở thành " + ownerTitle + " mới.");
					} else if(newOwnerCardPlayer.Id != currentOwnerId) {
						ShowNotificatonOnGame("Người chơi " + newOwnerCardPlayer.UserName + " đã trở thành " + ownerTitle + ".");
					}
					newOwnerCardPlayer.ImgCrown.SetActive(true);
					newOwnerCardPlayer.ImgReady.SetActive(true);

					if(!isPlaying) {
						BeforeStart();
					}

					currentOwnerId = newOwnerCardPlayer.Id;
				}
			}
		});
	}

	protected override void MATCH_READY(IDictionary response) {
		UnityMainThreadDispatcher.Instance ().Enqueue (delegate () {
			// currentTurnId is reused to carry the readied player's uid because ActionReady reads
			// it from there.
			currentTurnId = int.Parse (response ["uid"].ToString());
			ActionReady (true);
		});
	}

	protected override void GET_POKER(IDictionary response) {
		// MatchNumb is set before dispatching; the turn holder and dealt cards are set on the main
		// thread just before the deal starts.
		_MatchManager.MatchNumb = int.Parse (response["matchNum"].ToString());

		UnityMainThreadDispatcher.Instance ().Enqueue (delegate () {
			currentTurnId = int.Parse (response ["begin_uid"].ToString());
			cardData = response ["11"].ToString ();
			StartCoroutine (get_poker ());
		});
	}

	private IEnumerator get_poker() {
		SetPlayersObserve (false);

		ActionStart (true);
		// The countdown starts 3 seconds after the deal begins.
		yield return new WaitForSeconds (3f);

		SetCountingDownForPlayerId (currentTurnId, true, 20f);
	}

	protected override void MATCH_TURN (IDictionary response) {
		TienLenTurnModel _turnModel = new TienLenTurnModel ();
		_turnModel.PasterdataMatchTurn (response);

		// currentTurnId, cardData and nextTurnID must describe the acting player while ActionAn or
		// ActionDanh runs; only afterwards is currentTurnId advanced to nextId.
		UnityMainThreadDispatcher.Instance ().Enqueue (delegate {
			currentTurnId = _turnModel.currID;
			cardData = _turnModel.cards;
			nextTurnID = _turnModel.nextId;

			if (_turnModel.isGiveUp) {
				ActionAn(true);
			} else {
				ActionDanh (true);
			}

			if (_turnModel.isNewRound) {
				ActionNewRound (true);
			}

			if (_turnModel.toiList.Count > 0) {
				for (int i = 0; i < _turnModel.toiList.Count; i++) {
					TienLenToiListModel phomToiListModel = _turnModel.toiList [i];
					GameObject playerObject = GetPlayerById (phomToiListModel.uid);
					if (playerObject == null) {
						continue;
					}

					CardPlayer cardPlayer = playerObject.GetComponent<CardPlayer> ();
					// Each listed player gets a rank sprite, and the background and image
					// animations are triggered.
					cardPlayer.WinImg.sprite = CardPlayer.GetSpriteByRank (phomToiListModel.rank);
					cardPlayer.BgWin.GetComponent<Animator> ().SetTrigger ("Show");
					cardPlayer.WinImg.GetComponent<Animator> ().SetTrigger ("Show");
				}
			}

			// The fighter is shown gaining and the other player losing the same formatted amount.
			if (_turnModel.isFight) {
				GameObject playerFighterObject = GetPlayerById (_turnModel.fighterID);
				GameObject playerBeFightedObject = GetPlayerById (_turnModel.beFightedId);
				if (playerFighterObject != null && playerBeFightedObject != null) {
					CardPlayer playerWin = playerFighterObject.GetComponent<CardPlayer> ();
					CardPlayer playerLose = playerBeFightedObject.GetComponent<CardPlayer> ();

					String win_money = MPHelper.FormatGameMoney (_turnModel.money);
					playerWin.WinMoney.text = "+" + win_money;
					playerLose.LoseMoney.text = "-" + win_money;

					playerWin.WinMoney.GetComponent<Animator> ().SetTrigger ("Show");
					playerLose.LoseMoney.GetComponent<Animator> ().SetTrigger ("Show");
				}
			}

			currentTurnId = _turnModel.nextId;
			// Buttons are re-enabled only when the new turn is the local player's; the countdown
			// starts for whoever holds it.
			if (currentTurnId == MyCardPlayer.Id) {
				MyTurn (true);
			}
			SetCountingDownForPlayerId (currentTurnId, true, 20f);
		});
	}

	protected override void MATCH_END (IDictionary response) {
		TienLenMatchEndModel _endModel = new TienLenMatchEndModel ();
		_endModel.PasterdataMatchEnd (response);

		// The end model is parsed before dispatching, and the whole result sequence runs as a
		// main-thread coroutine.
		UnityMainThreadDispatcher.Instance ().Enqueue (delegate () {
			StartCoroutine (match_end(_endModel));
		});
	}

	private IEnumerator match_end(TienLenMatchEndModel _endModel) {
		cardData = _endModel.lastCards;
		// The last play is animated for uidTurn when it is positive, otherwise for uidWin.
		if (_endModel.uidTurn > 0) {
			// Có người đánh lá cuối cùng
			currentTurnId = _endModel.uidTurn;
			ActionDanh (true);
		} else {
			// Tính điểm tới trắng trước
			currentTurnId = (int) _endModel.uidWin;
			ActionDanh (true);
		}
			
		// show starts true only when toiList is empty. For example, with two toiList entries it
		// stays false unless a result with perfectType -1 turns it on, and from then on every
		// later result animates too.
		bool show = _endModel.toiList.Count == 0;

        for (int i = 0; i < _endModel.ListPlayerResult.Count; i++) {
			EndResultModel _endResult = _endModel.ListPlayerResult [i];
			// currentTurnId and cardData are set per result so ShowCardsEndGame reveals that
			// player's hand.
			currentTurnId = (int)_endResult.uid;
			cardData = _endResult.cards;

			GameObject player = GetPlayerById ((int)_endResult.uid);
            if (player == null) {
                continue;
            }

            CardPlayer cardPlayer = player.GetComponent<CardPlayer>();
			// The local hand is not revealed again; the local player only hears a sound, where a
			// money of 0 counts as a win.
			if (cardPlayer.Id == MyCardPlayer.Id) {
                // Play Sound
                if (_endResult.money >= 0) {
                    MPSoundManager.getInstance().PlaySound("thangroi");
                } else {
                    MPSoundManager.getInstance().PlaySound("thua");
                }
			} else {
                // Show Cards
                ShowCardsEndGame ();
            }

            // Texture Money
            if (_endResult.money > 0) {
				// Show Win Image
				if (_endModel.perfectType == -1) {
					// perfectType -1 picks the alternate win sprite and forces show to true for
					// this and every later result.
					cardPlayer.WinImg.sprite = Resources.Load<Sprite> ("DoThanh/Poker/thang_trang");
					show = true;
				} else {
					cardPlayer.WinImg.sprite = Resources.Load<Sprite> ("DoThanh/Poker/thang");
				}

				cardPlayer.WinMoney.text = "+" + MPHelper.FormatGameMoney (_endResult.money);

				if (show) {
					cardPlayer.BgWin.GetComponent<Animator>().SetTrigger("Show");

					cardPlayer.WinImg.GetComponent<Animator>().SetTrigger("Show");

					cardPlayer.WinMoney.GetComponent<Animator>().SetTrigger("Show");
				}
			} else { 
				// Show Lose Image
				if (_endModel.perfectType == -1) {
					// A money of exactly 0 also ends up in this lose branch.
					cardPlayer.LoseImg.sprite = Resources.Load<Sprite> ("DoThanh/Poker/cong");
					show = true;
				} else {
					cardPlayer.LoseImg.sprite = Resources.Load<Sprite> ("DoThanh/Poker/thua");
				}

				cardPlayer.LoseMoney.text = MPHelper.FormatGameMoney (_endResult.money);

				if (show) {
					cardPlayer.LoseImg.GetComponent<Animator>().SetTrigger("Show");
					cardPlayer.LoseMoney.GetComponent<Animator>().SetTrigger("Show");	
				}
			}
		}

		// The rank images from toiList are used only when the money results were not animated.
		if (!show) {
			for (int i = 0; i < _endModel.toiList.Count; i++){
				TienLenToiListModel _toiListModel = _endModel.toiList[i];
				GameObject playerFinish = GetPlayerById (_toiListModel.uid);
				if (playerFinish == null) {
					continue;
				}
				CardPlayer cardPlayerFinish = playerFinish.GetComponent<CardPlayer>();

				// rank = 0: An trang, 1: 3 doi thong, 2: tu quy, >= 3: not
				if (_toiListModel.rank <= 2) {
					cardPlayerFinish.WinImg.sprite = CardPlayer.GetSpriteByRank (_toiListModel.rank);
					cardPlayerFinish.BgWin.GetComponent<Animator>().SetTrigger("Show");
					cardPlayerFinish.WinImg.GetComponent<Animator>().SetTrigger("Show");
				} else {
					cardPlayerFinish.LoseImg.sprite = CardPlayer.GetSpriteByRank (_toiListModel.rank);
					cardPlayerFinish.LoseImg.GetComponent<Animator>().SetTrigger("Show");
				}
			}
		}

		// Results stay on screen for 5 seconds before the final cash and leave flags are applied.
		yield return new WaitForSeconds (5f);

		for (int i = 0; i < _endModel.ListEndPlayer.Count; i++) {
			EndPlayerModel _endData = _endModel.ListEndPlayer[i];

			GameObject player = GetPlayerById ((int)_endData.uid);
			if (player == null) {
				continue;
			}

			CardPlayer cardPlayer = player.GetComponent<CardPlayer>();
			// The local player's cash and leave flag go to BaseGameController.myPlayer. LoadScene
			// does not stop this loop, so the remaining entries are still processed.
			if (cardPlayer.Id == MyCardPlayer.Id) {
                // Money
                BaseGameController.myPlayer.Money = (long)_endData.cash;
                BaseGameController.myPlayer.IsOutGame = _endData.outGame;
                if (_endData.outGame) {
                    // Load RoomScene
					SceneManager.LoadScene("RoomScene");
                } else {
                    cardPlayer.Money.text = MPHelper.FormatMoney(_endData.cash);
                }
			} else if (_endData.outGame) {
                // Logout
                cardPlayer.OutGame();
			} else {
                // Money
                cardPlayer.Money.text = MPHelper.FormatMoney(_endData.cash);
            }
		}

		// Clearing isPlaying before ResetUI and BeforeStart puts the table back in the pre-match
		// state used by the ownership handlers.
		isPlaying = false;

		ResetUI ();
		BeforeStart ();
	}
	// ------

	public override void pasterDataResponse(IDictionary response) {
		// The base class handles the message first; then the "mid" value picks a Phom-specific
		// case, and unmatched values do nothing here.
		base.pasterDataResponse (response);

		switch (int.Parse (response ["mid"].ToString ())) {
		case (int)ActionTypes.ACTION_GAME_CHIA_BAI:
			Debug.Log ("GET_POKER_NEW: ");
			// Same deal sequence as GET_POKER, but read from keys "f", "b" and "c", with the deal
			// sound also played here.
			Task.Run (delegate () {
				_MatchManager.MatchNumb = int.Parse (response ["f"].ToString ());

				UnityMainThreadDispatcher.Instance ().Enqueue (delegate () {
					cardData = response ["b"].ToString ();
					currentTurnId = int.Parse (response ["c"].ToString ());
					MPSoundManager.getInstance ().PlaySound ("chiabai");
					StartCoroutine (get_poker ());
				});
			}, 0);
			break;
		case (int)ActionTypes.ACTION_GAME_PHOM_DANH:
			// Same order as MATCH_TURN: set the acting and next player, animate the play, then
			// move the turn and countdown to the next player.
			Task.Run (delegate () {
				UnityMainThreadDispatcher.Instance ().Enqueue (delegate () {
					cardData = response ["a"].ToString ();
					currentTurnId = int.Parse (response ["3"].ToString ());
					nextTurnID = int.Parse (response ["b"].ToString ());
					ActionDanh (true);
					currentTurnId = nextTurnID;
					if (currentTurnId == MyCardPlayer.Id) {
						MyTurn (true);
					}
					SetCountingDownForPlayerId (currentTurnId, true, 20f);
				});
			}, 0);
			break;
		// uidFight becomes the acting player so ActionAn moves cardData for them; the turn and
		// countdown are not changed here.
		case (int)ActionTypes.ACTION_GAME_PHOM_ANBAI:
			Task.Run (delegate () {
				PhomAnBaiModel anBaiModel = new PhomAnBaiModel ();
				anBaiModel.PasterDataModel (response);
				UnityMainThreadDispatcher.Instance ().Enqueue (delegate () {
					currentTurnId = anBaiModel.uidFight;
					cardData = anBaiModel.card;
					ActionAn (true);
				});
			}, 0);
			break;
		case (int)ActionTypes.ACTION_GAME_PHOM_BOCBAI:
			// One drawn card is shown for the given uid; the turn and countdown are not changed
			// here.
			Task.Run (delegate () {
				PhomBocBaiModel bocBaiModel = new PhomBocBaiModel ();
				bocBaiModel.PasterDataModel (response);
				UnityMainThreadDispatcher.Instance ().Enqueue (delegate () {
					currentTurnId = bocBaiModel.uid;
					cardData = bocBaiModel.card;
					ActionBocBai (true);
				});
			}, 0);
			break;
		}
	}
}
