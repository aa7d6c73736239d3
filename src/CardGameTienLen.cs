/*
 * Drives one table of the game on the client. Server responses arrive in the MATCH_*, KICK_OUT and
 * GET_POKER handlers, which parse the response where they are called and queue the UI work through
 * UnityMainThreadDispatcher. That queued work calls the Action* methods with isAction true to
 * animate what the server reported. Local buttons call the same Action* methods with false, which
 * only send a request; the screen changes when the server's reply comes back. The inherited fields
 * currentTurnId and cardData carry the acting player and their card string from handler to action,
 * so a handler must set both before it calls an action.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Extends CardGame with the table layouts and the four play buttons; inherited state such as
/// isPlaying, currentOwnerId, currentTurnId and cardData is read and written throughout.
/// </summary>
public class CardGameTienLen : CardGame
{
	/// <summary>
	/// Both objects must carry a CardLayout, fetched in Awake; layoutOpen holds the cards last
	/// played on the table and layoutClose receives them when ActionNewRound runs.
	/// </summary>
	[SerializeField] private GameObject cardsOpen;
	[SerializeField] private GameObject cardsClose;
	private CardLayout layoutOpen;
	private CardLayout layoutClose;
	
	/// <summary>
	/// ShowButton shows or hides all four buttons together, but MyTurn toggles only btnBoluot and
	/// btnDanh, so btnBoChon and btnXepBai stay usable out of turn.
	/// </summary>
	[SerializeField] private Button btnBoChon;
	[SerializeField] private Button btnBoluot;
	[SerializeField] private Button btnXepBai;
	[SerializeField] private Button btnDanh;

	protected override void Awake()
	{
		base.Awake();
		// Fetched in Awake so the layouts exist before ResetUI or any queued response uses them;
		// GetComponent yields null when the component is absent, and later layout calls would then
		// throw.
		layoutOpen = cardsOpen.GetComponent<CardLayout>();
		layoutClose = cardsClose.GetComponent<CardLayout>();
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// Runs at the end of match_end before BeforeStart: empties both table layouts and hides the
	/// play buttons until GameStart shows them again.
	/// </summary>
	protected override void ResetUI()
	{
		base.ResetUI();
		layoutOpen.DestroyAllCards();
		layoutClose.DestroyAllCards();
		ShowButton(false);
	}

	/// <summary>
	/// Rebuilds hands and the table instantly from stored match state instead of animating a deal,
	/// then starts the 20 second timer on the player whose turn it is.
	/// </summary>
	protected override void FirstDrawCard()
	{
		FastDrawCard();
		SetCountingDownForPlayerId(currentTurnId, true, 20f);
	}

	protected override void BeforeStart()
	{
		base.BeforeStart();
	}

	protected override void GameStart()
	{
		base.GameStart();
		ShowButton(true);
	}

	protected override void Watching()
	{
		base.Watching();
	}

	/// <summary>
	/// Sets only interactable; whether the buttons are visible stays with ShowButton.
	/// </summary>
	protected override void MyTurn(bool isMyTurn)
	{
		base.MyTurn(isMyTurn);
		btnBoluot.interactable = isMyTurn;
		btnDanh.interactable = isMyTurn;
	}
	
	protected void ShowButton(bool isShow)
	{
		btnBoChon.gameObject.SetActive(isShow);
		btnBoluot.gameObject.SetActive(isShow);
		btnXepBai.gameObject.SetActive(isShow);
		btnDanh.gameObject.SetActive(isShow);
	}

	protected override void BtnAddListener()
	{
		base.BtnAddListener();
		BtnReady.onClick.AddListener(delegate { });
		BtnStart.onClick.AddListener(delegate { });
		btnDanh.onClick.AddListener(delegate { });
		btnBoluot.onClick.AddListener(delegate { });
	}

	#region Action

	/// <summary>
	/// Every Action* method follows one rule: true applies an event the server already confirmed,
	/// false sends the request. Here currentTurnId holds the uid that MATCH_READY just stored,
	/// which is the player who readied and not the turn holder. BtnReady is disabled only when that
	/// player is the local one.
	/// </summary>
	public void ActionReady(bool isAction)
	{
		if (isAction)
		{
			var player = GetPlayerById(currentTurnId);
			if (player == null)
			{
				return;
			}
			var cardPlayer = player.GetComponent<CardPlayer>();
			cardPlayer.ImgReady.SetActive(true);
			if (cardPlayer.Id == MyCardPlayer.Id)
			{
				BtnReady.interactable = false;
			}
			MPSoundManager.getInstance ().PlaySound("ready");
		}
		else
		{
			SendReady();
		}
	}

	public void ActionStart(bool isAction)
	{
		if (isAction)
		{
			// isPlaying is set first so owner handovers during the match skip base.BeforeStart.
			// GameStart shows the buttons before MyTurn sets interactable, and DrawCard deals
			// using the cardData stored by GET_POKER.
			isPlaying = true;
			GameStart();
			MyTurn(currentTurnId == MyCardPlayer.Id);
			MPSoundManager.getInstance ().PlaySound("chiabai");
			DrawCard();
		}
		else
		{
			SendStart();
		}
	}
	/// <summary>
	/// Moves the acting player's cards into layoutOpen. The local hand already holds real card
	/// objects, so it sends by values. Other seats hold only a card count (see FastDrawCard), so
	/// sprites are built from the values instead. The method returns silently when no seat is found
	/// or getSpriteId yields null.
	/// </summary>
	public void ActionDanh(bool isAction)
	{
		if (isAction)
		{
			var player = GetPlayerById(currentTurnId);
			var values = getSpriteId(cardData);
			if (player == null || values == null)
			{
				return;
			}
			CardPlayer cardPlayer = player.GetComponent<CardPlayer>();
			cardPlayer.CountingDown(false, 20f);
			if (currentTurnId == MyCardPlayer.Id)
			{
				MyTurn(false);
				cardPlayer.cardLayout.SendCard(layoutOpen, values);
			}
			else
			{
				cardPlayer.cardLayout.SendCard(layoutOpen, CardLayout.GetSprites(values), true);
			}
		}
		else
		{
			// Nothing is sent without a selection; the selected ids are turned into the outgoing
			// card string by getCardData, and false marks the request as a play rather than a
			// pass.
			var cardSelected = MyCardPlayer.cardLayout.GetCardsSelected();
			if (cardSelected == null || cardSelected.Count == 0)
			{
				return;
			}
			var cardValue = MyCardPlayer.cardLayout.GetCardsSelectedId(cardSelected);
			SendCard(getCardData(cardValue), false);
		}
	}

	/// <summary>
	/// For the local player, MyTurn(false) runs before the seat lookup, so the buttons lock even if
	/// the lookup fails. The player's timer then stops and a 3 second chat bubble is shown.
	/// </summary>
	public void ActionBoLuot(bool isAction)
	{
		if (isAction)
		{
			MPSoundManager.getInstance().PlaySound("fold");
			if (currentTurnId == MyCardPlayer.Id)
			{
				MyTurn(false);
			}
			var player = GetPlayerById(currentTurnId);
			if (player == null)
			{
				return;
			}
			CardPlayer cardPlayer = player.GetComponent<CardPlayer>();
			cardPlayer.CountingDown(false, 20f);
			cardPlayer.ShowChat(true, "Bỏ Lượt", 3f);
		}
		else
		{
			// A pass sends an empty card string with the pass flag set.
			SendCard(string.Empty, true);
		}
	}

	public void ActionNewRound(bool isAction)
	{
		if (isAction)
		{
			// Moves every card on the table into layoutClose, leaving layoutOpen empty for the
			// round's first play.
			layoutOpen.SendCard(layoutClose, false);
		}
		else
		{
			
		}
	}

	public void ActionBoChon(bool isAction)
	{
		if (isAction)
		{
			// Only clears the local selection; no request goes to the server.
			MyCardPlayer.cardLayout.ClearCarsSelected();
		}
		else
		{
			
		}
	}

	public void ActionSapXep(bool isAction)
	{
		if (isAction)
		{
			
		}
		else
		{
			
		}
	}
	#endregion

	#region Game
	/// <summary>
	/// Does nothing when TienLenComponent is null. The local hand is drawn with real sprites and
	/// values; every other seat that is not an observer gets a plain count of 13. lastCards is then
	/// drawn into layoutOpen. Both stored strings are emptied afterwards so a later call cannot
	/// draw them twice, and cardData is left holding lastCards rather than the hand.
	/// </summary>
	protected void FastDrawCard()
	{
		if (_MatchManager.TienLenComponent != null)
		{
			cardData = _MatchManager.TienLenComponent.cards;
			Debug.Log("My Cards: " + cardData);
			List<GameObject> players = GetPlayersPlaying();
			foreach (GameObject playerObject in players)
			{
				CardPlayer player = playerObject.GetComponent<CardPlayer>();
				if (player.IsObserve)
				{
					continue;
				}
				if (player.Id == MyCardPlayer.Id)
				{
					string[] values = getSpriteId(cardData);
					player.cardLayout.FastDrawCard(CardLayout.GetSprites(values), values);
				}
				else
				{
					player.cardLayout.FastDrawCard(13);
				}
			}
			cardData = _MatchManager.TienLenComponent.lastCards;
			var valuesLast = getSpriteId(cardData);
			layoutOpen.FastDrawCard(CardLayout.GetSprites(valuesLast), valuesLast);
			_MatchManager.TienLenComponent.cards = string.Empty;
			_MatchManager.TienLenComponent.lastCards = string.Empty;
		}
	}
	
	/// <summary>
	/// Each animation stage starts only from the previous stage's callback, so the order is fixed.
	/// The hand moves in, then players.Count * 13 cards are added (4 players give 52). They are
	/// dealt round the seats starting at currentTurnId's index, and finally the hand moves out.
	/// </summary>
	protected void DrawCard()
	{
		List<GameObject> players = GetPlayersPlaying();
		List<Transform> transformDraws = GetTransformsDrawCards();
		int indexStart = GetIndexOfPlayer(players, currentTurnId);
		int cardLength = players.Count * 13;

		StartCoroutine(cardFull.moveHand(true, delegate
		{
			StartCoroutine(cardFull.addCards(cardLength, delegate
			{
				StartCoroutine(cardFull.drawCardsFor(transformDraws, indexStart, cardLength, delegate
				{
					StartCoroutine(cardFull.moveHand(false, null));
					foreach (var playerObject in players)
					{
						CardPlayer cardPlayer = playerObject.GetComponent<CardPlayer>();
						var cardDraws = cardPlayer.GetCardsDraw();
						// The local hand turns each dealt card into a real card using the sprites
						// from cardData and destroys each placeholder as it lands. Other seats
						// take all dealt cards at once and then drop their placeholders together.
						if (cardPlayer.Id == MyCardPlayer.Id)
						{
							var values = getSpriteId(cardData);
							var imgs = CardLayout.GetSprites(values);
							StartCoroutine(cardPlayer.cardLayout.DrawMoreOneCard(cardDraws, imgs, values, delegate(GameObject cardDraw)
							{
								cardPlayer.destroyCardDraw(cardDraw);
							}));
						}
						else
						{
							cardPlayer.cardLayout.DrawMoreCard(cardDraws);
							cardPlayer.destroyAllCardsDraw();
						}
					}
				}));
			}));
		}));
	}

	/// <summary>
	/// Reveals the cards of the seat in currentTurnId using cardData; match_end sets both fields
	/// for each result before calling this. spacingY is zeroed only while default positions are
	/// computed, then restored, so the reset positions carry no vertical offset while later layouts
	/// keep the original spacing. The faces are then swapped over 0.5 seconds.
	/// </summary>
	protected void ShowCardsEndGame()
	{
		var player = GetPlayerById(currentTurnId);
		var values = getSpriteId(cardData);
		if (player == null || values == null)
		{
			return;
		}
		CardPlayer cardPlayer = player.GetComponent<CardPlayer>();
		var cardsPlayer = cardPlayer.cardLayout;
		var tempSpacingY = cardsPlayer.spacingY;
		cardsPlayer.spacingY = 0f;
		cardsPlayer.SetCardsPositionDefault();
		cardsPlayer.spacingY = tempSpacingY;
		cardsPlayer.CardsMoveToDefaultPos();
		StartCoroutine(cardsPlayer.SetSprites(cardsPlayer.GetAllCards(), CardLayout.GetSprites(values), 0.5f, null));
	}
	#endregion

	#region Response
	/// <summary>
	/// The response is parsed before queuing; a uid that already has a seat is ignored, and
	/// otherwise a free seat from GetPlayerOutGame is filled.
	/// </summary>
	protected override void MATCH_JOINED(IDictionary response)
	{
		var _playerJoined = new UserModel();
		_playerJoined.PasterDataJoined(response);
		if (GetPlayerById(_playerJoined.Uid) != null)
		{
			return;
		}
		UnityMainThreadDispatcher.Instance().Enqueue(delegate
		{
			MPSoundManager.getInstance().PlaySound("join");
			GameObject playerObject = GetPlayerOutGame();
			CardPlayer player = playerObject.GetComponent<CardPlayer>();
			player.InGame(_playerJoined);
		});
	}

	/// <summary>
	/// A newOwner above zero means ownership passes from uid to newOwner, and both seats keep their
	/// places. Otherwise uid is removed from the table: the local player is flagged as kicked and
	/// sent to RoomScene, while another player's seat is freed with a table notice.
	/// </summary>
	protected override void KICK_OUT(IDictionary response)
	{
		const string ownerTitle = "chủ bàn";
		int id = int.Parse(response["uid"].ToString());
		int newOwnerId = int.Parse(response["newOwner"].ToString());
		UnityMainThreadDispatcher.Instance().Enqueue(delegate
		{
			if (newOwnerId > 0)
			{
				var playerNewOwner = GetPlayerById(newOwnerId);
				var playerObject = GetPlayerById(id);
				if (playerNewOwner == null || playerObject == null)
				{
					return;
				}
				CardPlayer newOwner = playerNewOwner.GetComponent<CardPlayer>();
				CardPlayer playerKick = playerObject.GetComponent<CardPlayer>();
				playerKick.ImgCrown.SetActive(false);
				playerKick.ImgReady.SetActive(false);
				if (playerKick.Id == MyCardPlayer.Id)
				{
					showNotificationmsg("Bạn đã mất quyền " + ownerTitle + " vì không bắt đầu trận đấu.");
				}
				// The local player is told only if they did not already show the crown; anyone
				// else's promotion is announced only when it differs from the stored owner.
				if (newOwner.Id == MyCardPlayer.Id && !MyCardPlayer.ImgCrown.activeSelf)
				{
					showNotificationmsg("Bạn trở thành " + ownerTitle + " mới.");
				}
				else if (newOwner.Id != currentOwnerId)
				{
					ShowNotificatonOnGame("Người chơi " + newOwner.UserName + " đã trở thành " + ownerTitle + ".");
				}
				newOwner.ImgCrown.SetActive(true);
				newOwner.ImgReady.SetActive(true);
				if (!isPlaying)
				{
					base.BeforeStart();
				}
				// Updated last so that the comparison above still sees the previous owner.
				currentOwnerId = newOwner.Id;
			}
			else
			{
				var playerObject = GetPlayerById(id);
				if (playerObject == null)
				{
					return;
				}
				CardPlayer player = playerObject.GetComponent<CardPlayer>();
				if (player.Id == MyCardPlayer.Id)
				{
					BaseGameController.appConfig.kickOut = true;
					UnityEngine.SceneManagement.SceneManager.LoadScene("RoomScene");
				}
				else
				{
					ShowNotificatonOnGame("Người chơi " + player.UserName + " bị kick ra khỏi bàn.");
					player.OutGame();
				}
			}
		});
	}

	/// <summary>
	/// uid has left the table. The local player's balance comes from the first of two response
	/// fields when it is present, otherwise from the second, before the game returns to RoomScene.
	/// For anyone else the seat is freed and ownership passes exactly as in KICK_OUT.
	/// </summary>
	protected override void MATCH_CANCEL(IDictionary response)
	{
		const string ownerTitle = "chủ bàn";
		int id = int.Parse(response["uid"].ToString());
		UnityMainThreadDispatcher.Instance().Enqueue(delegate
		{
			if (id == MyCardPlayer.Id)
			{
				if (response["30"] != null)
				{
					BaseGameController.myPlayer.Money = long.Parse(response["30"].ToString());
				}
				else
				{
					BaseGameController.myPlayer.Money = long.Parse(response["8"].ToString());
				}
				UnityEngine.SceneManagement.SceneManager.LoadScene("RoomScene");
			}
			else
			{
				var playerObject = GetPlayerById(id);
				if (playerObject != null) playerObject.GetComponent<CardPlayer>().OutGame();
				int newOwnerId = int.Parse(response["newOwner"].ToString());
				if (newOwnerId > 0)
				{
					var playerNewOwner = GetPlayerById(newOwnerId);
					if (playerNewOwner == null)
					{
						return;
					}
					CardPlayer newOwner = playerNewOwner.GetComponent<CardPlayer>();
					if (newOwner.Id == MyCardPlayer.Id && !MyCardPlayer.ImgCrown.activeSelf)
					{
						showNotificationmsg("Bạn trở thành " + ownerTitle + " mới.");
					}
					else if (newOwner.Id != currentOwnerId)
					{
						ShowNotificatonOnGame("Người chơi " + newOwner.UserName + " đã trở thành " + ownerTitle + ".");
					}
					newOwner.ImgCrown.SetActive(true);
					newOwner.ImgReady.SetActive(true);
					if (!isPlaying)
					{
						base.BeforeStart();
					}
					currentOwnerId = newOwner.Id;
				}
			}
		});
	}

	protected override void MATCH_READY(IDictionary response)
	{
		// currentTurnId is reused to carry the ready player's uid into ActionReady.
		UnityMainThreadDispatcher.Instance().Enqueue(delegate
		{
			currentTurnId = int.Parse(response["uid"].ToString());
			ActionReady(true);
		});
	}
	/// <summary>
	/// Stores the match number, the uid that plays first and the local hand string, then deals
	/// through get_poker on the main thread.
	/// </summary>
	protected override void GET_POKER(IDictionary response)
	{
		_MatchManager.MatchNumb = int.Parse(response["matchNum"].ToString());
		UnityMainThreadDispatcher.Instance().Enqueue(delegate
		{
			currentTurnId = int.Parse(response["begin_uid"].ToString());
			cardData = response["11"].ToString();
			StartCoroutine(get_poker());
		});
	}

	/// <summary>
	/// Observer flags are cleared before dealing so that every seated player is dealt cards; the
	/// first player's timer starts 3 seconds after the deal begins.
	/// </summary>
	private IEnumerator get_poker()
	{
		SetPlayersObserve(false);
		ActionStart(true);
		yield return new WaitForSeconds(3f);
		SetCountingDownForPlayerId(currentTurnId, true, 20f);
	}
	/// <summary>
	/// Order matters here. currentTurnId and cardData first point at the player who acted, because
	/// ActionBoLuot and ActionDanh read them. The table is cleared for a new round only after that
	/// play is animated. Finishing ranks and fight money are shown next. Only then does
	/// currentTurnId move to nextId, so if A plays and nextId is B, B's timer starts and B's
	/// buttons unlock if B is local.
	/// </summary>
	protected override void MATCH_TURN(IDictionary response)
	{
		var _turnModel = new TienLenTurnModel();
		_turnModel.PasterdataMatchTurn(response);
		UnityMainThreadDispatcher.Instance().Enqueue(delegate
		{
			currentTurnId = _turnModel.currID;
			cardData = _turnModel.cards;
			if (_turnModel.isGiveUp)
			{
				ActionBoLuot(true);
			}
			else
			{
				ActionDanh(true);
			}
			if (_turnModel.isNewRound)
			{
				ActionNewRound(true);
			}
			if (_turnModel.toiList.Count > 0)
			{
				for (int i = 0; i < _turnModel.toiList.Count; i++)
				{
					TienLenToiListModel _toiModel = _turnModel.toiList[i];
					var player = GetPlayerById(_toiModel.uid);
					if (player == null)
					{
						continue;
					}
					CardPlayer cardPlayer = player.GetComponent<CardPlayer>();
					cardPlayer.WinImg.sprite = CardPlayer.GetSpriteByRank(_toiModel.rank);
					cardPlayer.BgWin.GetComponent<Animator>().SetTrigger("Show");
					cardPlayer.WinImg.GetComponent<Animator>().SetTrigger("Show");
				}
			}
			// One formatted amount is shown as a gain on the fighter and a loss on the player
			// fought; nothing is shown if either seat is missing.
			if (_turnModel.isFight)
			{
				var playerFighter = GetPlayerById(_turnModel.fighterID);
				var playerBeFighted = GetPlayerById(_turnModel.beFightedId);
				if (playerFighter != null && playerBeFighted != null)
				{
					CardPlayer fighter = playerFighter.GetComponent<CardPlayer>();
					CardPlayer beFighted = playerBeFighted.GetComponent<CardPlayer>();
					var money = MPHelper.FormatGameMoney(_turnModel.money);
					fighter.WinMoney.text = "+" + money;
					beFighted.LoseMoney.text = "-" + money;
					fighter.WinMoney.GetComponent<Animator>().SetTrigger("Show");
					beFighted.LoseMoney.GetComponent<Animator>().SetTrigger("Show");
				}
			}
			currentTurnId = _turnModel.nextId;
			if (currentTurnId == MyCardPlayer.Id)
			{
				MyTurn(true);
			}
			SetCountingDownForPlayerId(currentTurnId, true, 20f);
		});
	}

	protected override void MATCH_END(IDictionary response)
	{
		var _endModel = new TienLenMatchEndModel();
		_endModel.PasterdataMatchEnd(response);
		UnityMainThreadDispatcher.Instance().Enqueue(delegate
		{
			StartCoroutine(match_end(_endModel));
		});
	}
	/// <summary>
	/// The final play is animated from uidTurn, or from uidWin when uidTurn is zero or less. Each
	/// result then sets currentTurnId and cardData so ShowCardsEndGame reveals that seat. The local
	/// player instead hears a sound chosen by the sign of money, with zero taking the winning
	/// sound.
	/// </summary>
	private IEnumerator match_end(TienLenMatchEndModel _endModel)
	{
		cardData = _endModel.lastCards;
		if (_endModel.uidTurn > 0)
		{
			currentTurnId = _endModel.uidTurn;
			ActionDanh(true);
		}
		else
		{
			currentTurnId = (int)_endModel.uidWin;
			ActionDanh(true);
		}
		bool show = _endModel.toiList.Count == 0;
		for (int i = 0; i < _endModel.ListPlayerResult.Count; i++)
		{
			EndResultModel _endResult = _endModel.ListPlayerResult[i];
			currentTurnId = (int)_endResult.uid;
			cardData = _endResult.cards;
			var player = GetPlayerById(( int )_endResult.uid);
			if (player == null)
			{
				continue;
			}
			CardPlayer cardPlayer = player.GetComponent<CardPlayer>();
			if (cardPlayer.Id == MyCardPlayer.Id)
			{
				if (_endResult.money >= 0)
				{
					MPSoundManager.getInstance().PlaySound("thangroi");
				}
				else
				{
					MPSoundManager.getInstance().PlaySound("thua");
				}
			}
			else
			{
				ShowCardsEndGame();
			}
			// A positive amount shows the win image with a plus sign; zero or less shows the lose
			// image with no prefix added. A perfectType of -1 selects the alternate sprites in
			// both branches.
			if (_endResult.money > 0)
			{
				if (_endModel.perfectType == -1)
				{
					cardPlayer.WinImg.sprite = Resources.Load<Sprite>("AlreRio/Poker/thang_trang");
					show = true;
				}
				else
				{
					cardPlayer.WinImg.sprite = Resources.Load<Sprite>("AlreRio/Poker/thang");
				}
				cardPlayer.WinMoney.text = "+" + MPHelper.FormatGameMoney(_endResult.money);
				if (show)
				{
					cardPlayer.BgWin.GetComponent<Animator>().SetTrigger("Show");
					cardPlayer.WinImg.GetComponent<Animator>().SetTrigger("Show");
					cardPlayer.WinMoney.GetComponent<Animator>().SetTrigger("Show");
				}
			}
			else
			{
				if (_endModel.perfectType == -1)
				{
					cardPlayer.LoseImg.sprite = Resources.Load<Sprite>("AlreRio/Poker/cong");
					show = true;
				}
				else
				{
					cardPlayer.LoseImg.sprite = Resources.Load<Sprite>("AlreRio/Poker/thua");
				}
				cardPlayer.LoseMoney.text = MPHelper.FormatGameMoney(_endResult.money);
				if (show)
				{
					cardPlayer.LoseImg.GetComponent<Animator>().SetTrigger("Show");
					cardPlayer.LoseMoney.GetComponent<Animator>().SetTrigger("Show");
				}
			}
		}
		if (!show)
		{
			for (int i = 0; i < _endModel.toiList.Count; i++)
			{
				TienLenToiListModel _toiListModel = _endModel.toiList[i];
				var playerFinish = GetPlayerById(_toiListModel.uid);
				if (playerFinish == null)
				{
					continue;
				}
				CardPlayer cardPlayerFinish = playerFinish.GetComponent<CardPlayer>();
				if (_toiListModel.rank <= 2)
				{
					cardPlayerFinish.WinImg.sprite = CardPlayer.GetSpriteByRank(_toiListModel.rank);
					cardPlayerFinish.BgWin.GetComponent<Animator>().SetTrigger("Show");
					cardPlayerFinish.WinImg.GetComponent<Animator>().SetTrigger("Show");
				}
				else
				{
					cardPlayerFinish.LoseImg.sprite = CardPlayer.GetSpriteByRank(_toiListModel.rank);
					cardPlayerFinish.LoseImg.GetComponent<Animator>().SetTrigger("Show");
				}
			}
		}
		// After a 5 second pause, final balances are applied. The local player's cash and outGame
		// flag go into myPlayer, and an outGame local player returns to RoomScene. Other players
		// who left have their seats freed, and everyone remaining gets their new money shown.
		yield return new WaitForSeconds(5f);
		for (int i = 0; i < _endModel.ListEndPlayer.Count; i++)
		{
			EndPlayerModel _endData = _endModel.ListEndPlayer[i];
			var player = GetPlayerById(( int )_endData.uid);
			if (player == null)
			{
				continue;
			}
			CardPlayer cardPlayer = player.GetComponent<CardPlayer>();
			if (cardPlayer.Id == MyCardPlayer.Id)
			{
				BaseGameController.myPlayer.Money = (long)_endData.cash;
				BaseGameController.myPlayer.IsOutGame = _endData.outGame;
				if (_endData.outGame)
				{
					UnityEngine.SceneManagement.SceneManager.LoadScene("RoomScene");
				}
				else
				{
					cardPlayer.Money.text = MPHelper.FormatMoney(_endData.cash);
				}
			}
			else
			{
				if (_endData.outGame)
				{
					cardPlayer.OutGame();
				}
				else
				{
					cardPlayer.Money.text = MPHelper.FormatMoney(_endData.cash);
				}
			}
		}
		// isPlaying is cleared before ResetUI and BeforeStart, so owner changes between matches
		// run base.BeforeStart again.
		isPlaying = false;
		ResetUI();
		BeforeStart();
	}
	#endregion
}
