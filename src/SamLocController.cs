/*
 * Runs the client side of a card match: it turns server responses into seat, hand and button
 * updates, and turns button presses into requests over UDPConnection. pasterDataResponse
 * dispatches on the numeric "mid". For each handled message, parsing runs on a Task.Run worker and
 * Unity work is queued back through UnityMainThreadDispatcher. Turn messages go through BaoSam,
 * which handles the sam-call flags and then usually starts the TienLenMatchTurn coroutine. End
 * messages start TienLenMatchEnd. UpdateMatchStatus waits for loading, rebuilds buttons and hands
 * from _MatchManager, and replays buffered responses. The pieces share _MatchManager.curTurnId,
 * each player's IsObserve, SamAlert and isHuySam flags, and turnCount.
 */
using System.Collections;
using BeardedManStudios.Threading;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SamLocController : BaseGamePlayController<IngamePlayerController>
{
    /// <summary>
    /// Play-related buttons; their visibility and interactable state are switched as groups by
    /// UpdateMatchStatus, showUISamCall, showUISamGetPoker, checkMyturn and TienLenMatchEnd.
    /// </summary>
    [SerializeField]
    GameObject BtnDanh;
    [SerializeField]
    GameObject BtnXepBai;

    [SerializeField]
    GameObject BtnBoLuot;

    [SerializeField]
    GameObject BtnBoChon;

    [SerializeField]
    GameObject BtnBaoSam;

    [SerializeField]
    GameObject BtnHuySam;

    /// <summary>
    /// Holds a CounterLabel, started with a count of 20 after dealing and hidden once a sam call is
    /// resolved.
    /// </summary>
    [SerializeField]
    GameObject CounterTime;

    /// <summary>
    /// Status panel that holds TxtBaoSam: it shows the waiting text after dealing and the caller's
    /// name after a sam call.
    /// </summary>
    [SerializeField]
    GameObject BaoSamText;
    [SerializeField]
    Text TxtBaoSam;
    /// <summary>
    /// Number of plays since the last new round: reset to 0 when isNewRound is set, otherwise
    /// incremented, and passed to CheckCardPlaySound.
    /// </summary>
    private int turnCount = 0;
    protected override void Start()
    {
        base.Start();
        // Runs as a coroutine so the button state is only rebuilt after the base controller
        // reports loading finished.
        StartCoroutine(UpdateMatchStatus());
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();

    }
    IEnumerator UpdateMatchStatus()
    {
        // Waits one frame per pass until isFinishLoad is set; the yielded value itself is not
        // used.
        while (!isFinishLoad)
        {
            yield return false;
        }
        // Outside a match, no action button is shown.
        if (!_MatchManager.IsPlaying)
        {
            BtnDanh.SetActive(false);
            BtnBoLuot.SetActive(false);

            BtnXepBai.SetActive(false);
            BtnBoChon.SetActive(false);
            BtnBaoSam.SetActive(false);
            BtnHuySam.SetActive(false);

        }
        else
        {
            // The local player must be in the match list; a null result would throw on the
            // IsObserve check below.
            UserModel _myPlayer = _MatchManager.GetPlayerByUid(BaseGameController.myPlayer.Uid);

            // Observers joining a running table get no buttons, only the notice.
            if (_myPlayer.IsObserve)
            {
                BtnDanh.SetActive(false);
                BtnBoLuot.SetActive(false);

                BtnXepBai.SetActive(false);
                BtnBoChon.SetActive(false);
                BtnBaoSam.SetActive(false);
                BtnHuySam.SetActive(false);

                ShowNotificatonOnGame("Bàn đang chơi vui lòng đợi hết ván.");
            }
            else
            {
                BtnDanh.SetActive(true);
                BtnBoLuot.SetActive(true);

                BtnXepBai.SetActive(true);
                BtnBoChon.SetActive(true);

				// nếu tới lượt của mình
				if (_MatchManager.curTurnId == _myPlayer.Uid)
				{
					// Only the seat whose uid matches curTurnId shows the thinking indicator, and
					// BtnDanh and BoLuot are usable only on the local player's own turn.
					_myPlayer.PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(true);
					BtnDanh.GetComponent<Button>().interactable = true;
                	BtnBoLuot.GetComponent<Button>().interactable = true;
				}
                else
				{
					// k phải lượt của mình
					BtnDanh.GetComponent<Button>().interactable = false;
                	BtnBoLuot.GetComponent<Button>().interactable = false;
					// curTurnId may not match a listed player, so the indicator is only set when
					// the lookup succeeds.
					UserModel currentPlayer = _MatchManager.GetPlayerByUid(_MatchManager.curTurnId);
					if (currentPlayer != null)
					{
						currentPlayer.PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(true);
					}
				}

                 
                
            }
        }
		// TienLenComponent carries a hand that is still pending when this runs, for example on
		// rejoining. Its cards are cleared after dealing, so a later run of this coroutine does
		// not deal them again.
		if (_MatchManager.TienLenComponent != null)
		{
			if (_MatchManager.TienLenComponent.cards.Length > 0)
			{
				Debug.Log("Chia bài: " + _MatchManager.TienLenComponent.cards);
				for (int i = 0; i < _MatchManager.ListPlayer.Count; i++)
				{
					UserModel player = _MatchManager.ListPlayer[i];
					// Only the local, non-observing player gets face-up cards from the string.
					// Other non-observers get 10 face-down cards, and observers get none.
					if (player.Uid == BaseGameController.myPlayer.Uid && !player.IsObserve)
					{
						Debug.Log("chia bài cho mình: " + _MatchManager.TienLenComponent.cards);
						player.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().DrawCard(CenterCard, _MatchManager.TienLenComponent.cards);
					}
					else if(!player.IsObserve)
					{
						Debug.Log("chia bài cho người chơi khác");
						player.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().DrawBlindCard(CenterCard, 10);
					}
				}
				_MatchManager.TienLenComponent.cards = string.Empty;
				if (_MatchManager.TienLenComponent.lastCards.Length > 0)
				{
					// The last played cards are placed in the centre without source card objects
					// and from the origin, so there is no hand-to-table animation.
					CenterPlayingCard.GetComponent<CenterCardPlaying>().SetPlayingCard(_MatchManager.TienLenComponent.lastCards, null, new Vector3(0, 0, 0));
					_MatchManager.TienLenComponent.lastCards = string.Empty;
				}
			}
			// A positive samCallId means someone has already called. The panel is shown either
			// way, but the name is filled in only if that uid is still listed.
			if (_MatchManager.TienLenComponent.samCallId > 0)
			{
				UserModel _samCallPlayer = _MatchManager.GetPlayerByUid(_MatchManager.TienLenComponent.samCallId);
				BaoSamText.SetActive(true);
				if (_samCallPlayer != null) TxtBaoSam.text = "Người chơi " + _samCallPlayer.UserName + " đã báo sâm";
			}
		}
        // Responses buffered in listRespone are replayed in order through pasterDataResponse and
        // then cleared, so none is handled twice.
        if (listRespone.Count > 0)
        {
            foreach (IDictionary respone in listRespone)
            {
                pasterDataResponse(respone);
            }
            listRespone.Clear();
        }
    }
    /// <summary>
    /// Sends the selected cards as the string returned by OnhandCardController. An empty selection
    /// returns before the loader appears, so nothing is sent.
    /// </summary>
    public void DanhAction()
    {
        UserModel _mainPlayer = _MatchManager.GetPlayerByUid(BaseGameController.myPlayer.Uid);
        
        string _listCardSelect = _mainPlayer.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().GetListCardSelect();
        if (_listCardSelect.Length == 0)
        {
            return;
        }
        showProgressLoadingIngame("Đánh bài");
        UDPConnection.getInstance().sendRequest(RequestDataModel.PlayerPlayCard(_MatchManager.Match_id, _listCardSelect, false));
    }


    /// <summary>
    /// Passing reuses the play request, with an empty card string and the flag set to true.
    /// </summary>
    public void BoLuotAction()
    {
        showProgressLoadingIngame("Bỏ lượt");
        UDPConnection.getInstance().sendRequest(RequestDataModel.PlayerPlayCard(_MatchManager.Match_id, string.Empty, true));
    }

    /// <summary>
    /// The sam call and HuySamAction send the same request, differing only in the boolean.
    /// </summary>
    public void BaoSamAction()
    {
        showProgressLoadingIngame("Báo Sâm");
        UDPConnection.getInstance().sendRequest(RequestDataModel.GetBaoSam(_MatchManager.Match_id, true));
    }

    public void HuySamAction()
    {
        showProgressLoadingIngame("Hủy Sâm");
        UDPConnection.getInstance().sendRequest(RequestDataModel.GetBaoSam(_MatchManager.Match_id, false));
    }
    /// <summary>
    /// Used for a fresh deal. Every seat is reset, marked thinking, and cleared of IsObserve and
    /// IsOutGame first, which is why, unlike UpdateMatchStatus, no observer is skipped. The local
    /// player then gets the real cards, and every other seat gets 10 face-down cards.
    /// </summary>
    void drawCardGetPokerTienLen(string Cards)
    {

        for (int i = 0; i < _MatchManager.ListPlayer.Count; i++)
        {
            _MatchManager.ListPlayer[i].PlayerUI.GetComponent<IngamePlayerController>().ResetUI();
            _MatchManager.ListPlayer[i].PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(true);
            _MatchManager.ListPlayer[i].IsObserve = false;
            _MatchManager.ListPlayer[i].IsOutGame = false;

        }
        Debug.Log("Chia bài: " + Cards);
        for (int i = 0; i < _MatchManager.ListPlayer.Count; i++)
        {
            UserModel player = _MatchManager.ListPlayer[i];
            if (player.Uid == BaseGameController.myPlayer.Uid)
            {
                Debug.Log("chia bài cho mình: " + Cards);
                player.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().DrawCard(CenterCard, Cards);
            }
            else
            {
                Debug.Log("chia bài cho người chơi khác");
                player.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().DrawBlindCard(CenterCard, 10);
            }
        }

    }
    /// <summary>
    /// The base handler always runs first. This class then does nothing when "code" is missing or
    /// is 0. A missing "mid" or a non-numeric "mid" or "code" throws here.
    /// </summary>
    public override void pasterDataResponse(IDictionary response)
    {
        base.pasterDataResponse(response);
        if (response["code"] == null)
        {
            return;
        }
        string mid = response["mid"].ToString();
        int code = Convert.ToInt32(response["code"].ToString());
        if (code == 0)
        {
            return;
        }
        switch (int.Parse(mid))
        {
            //Chia bài
            case 1112:
                {
                    Debug.Log("GET_POKER: ");
                    // Parsing happens on a worker thread, and every scene object is touched only
                    // inside the enqueued action. MatchNumb is assigned on the worker thread.
                    Task.Run(() =>
                   {

                       _MatchManager.MatchNumb = int.Parse(response["matchNum"].ToString());
                       string cards = response["11"].ToString();
                       IList orderList = (IList)response["order"];
                       UnityMainThreadDispatcher.Instance().Enqueue(() =>
                       {
                           MPSoundManager.getInstance().PlaySound("chiabai");
                           // Players are re-sorted by the server order before UpdateUI and
                           // dealing, so hands are drawn at the re-sorted seats. IsPlaying is set
                           // before UpdateMatchStatus so that coroutine takes its playing branch.
                           _MatchManager.ResortPlayerWithOrder(orderList);
                           _MatchManager.IsPlaying = true;

                           UpdateUI(_MatchManager);
                           drawCardGetPokerTienLen(cards);
                           StartCoroutine(UpdateMatchStatus());
                           CounterTime.SetActive(true);
                           BaoSamText.SetActive(true);
                           CounterTime.GetComponent<CounterLabel>().CounterToGameStart(20);
                           TxtBaoSam.text = "Chờ người chơi báo sâm.";
                           // Runs after UpdateMatchStatus has been started. If that coroutine
                           // finishes at once, the sam-call layout set here (play buttons hidden,
                           // sam buttons shown) is what remains.
                           showUISamGetPoker(true);
                           updateMatchDetail();
                       });
                   });
                    break;
                }
            //Đánh bài tiến lên
            case 1104:
                {
                    // Turn messages are parsed into TienLenTurnModel off the main thread and then
                    // routed through BaoSam on the main thread.
                    Task.Run(() =>
                    {
                        TienLenTurnModel _turnModel = new TienLenTurnModel();
                        _turnModel.PasterdataMatchTurn(response);
                        UnityMainThreadDispatcher.Instance().Enqueue(() =>
                        {
                            BaoSam(_turnModel);
                        });
                    });

                    break;
                }
            //Kết thúc ván tiến lên
            case 1114:
                {
                    // The end model is parsed off the main thread. The sam status panel is hidden
                    // before the end coroutine starts.
                    Task.Run(() =>
                    {
                        TienLenMatchEndModel _endModel = new TienLenMatchEndModel();
                        _endModel.PasterdataMatchEnd(response);
                        UnityMainThreadDispatcher.Instance().Enqueue(() =>
                        {
                            BaoSamText.SetActive(false);
                            StartCoroutine(TienLenMatchEnd(_endModel));
                        });
                    });
                    break;

                }
        }
    }

    /// <summary>
    /// Routes a turn message by its flags, in priority order: callSam, then samNonCall (everyone
    /// declined, or a single decline), then samAlert, and otherwise an ordinary turn. Only a
    /// positive nextId moves the turn in the sam branches.
    /// </summary>
    public void BaoSam(TienLenTurnModel turnModel)
    {

        //Player báo sâm
        if (turnModel.callSam)
        {
            // In this branch the caller's name is taken from nextId, not currID.
            UserModel playerSam = _MatchManager.GetPlayerByUid(turnModel.nextId);

            // showUISamCall(false) makes BtnDanh interactable, but showUISamGetPoker(false) then
            // disables it again. BtnDanh stays disabled until checkMyturn runs at the end of
            // TienLenMatchTurn.
            showUISamCall(false);
            showUISamGetPoker(false);

            CounterTime.SetActive(false);
            BaoSamText.SetActive(true);
            if (playerSam != null) TxtBaoSam.text = "Người chơi " + playerSam.UserName + " đã báo sâm";

            // Every thinking indicator is cleared, and only the turn started below turns one back
            // on.
            for (int i = 0; i < _MatchManager.ListPlayer.Count; i++)
            {
                _MatchManager.ListPlayer[i].PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(false);
            }

            if (turnModel.nextId > 0)
            {
                _MatchManager.curTurnId = turnModel.nextId;
                StartCoroutine(TienLenMatchTurn(turnModel));
            }
        }
        else if (turnModel.samNonCall)
        {
            // Player hủy sâm
            //Reset UI hủy sâm
            if (turnModel.samAllNonCall)
            {
                // Everyone has declined. The sam UI and counter close, and the local player shows
                // the decline bubble only if it was not already shown through isHuySam on an
                // earlier single decline.
                showUISamCall(false);
                CounterTime.SetActive(false);
                BaoSamText.SetActive(false);
                UserModel playerModel = _MatchManager.GetPlayerByUid(BaseGameController.myPlayer.Uid);
                //Hủy báo sâm
                for (int i = 0; i < _MatchManager.ListPlayer.Count; i++)
                {
                    _MatchManager.ListPlayer[i].PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(false);
                }
                if (playerModel != null)
                {
                    if (!playerModel.IsObserve && !playerModel.isHuySam)
                    {
                        playerModel.PlayerUI.GetComponent<IngamePlayerController>().PlayerChat("Hủy sâm");
                    }
                }
                showUISamGetPoker(false);

                if (turnModel.nextId > 0)
                {
                    _MatchManager.curTurnId = turnModel.nextId;
                    StartCoroutine(TienLenMatchTurn(turnModel));
                }

            }
            else
            {
                // A single decline marks that player isHuySam, so the later all-declined message
                // does not repeat the bubble. Only the local player's sam buttons are hidden;
                // other seats just show the bubble if they are not observing.
                UserModel uiPlayer = _MatchManager.GetPlayerByUid(turnModel.currID);
                if (uiPlayer != null)
                {
                    uiPlayer.PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(false);
                    uiPlayer.isHuySam = true;
                    if (uiPlayer.Uid == BaseGameController.myPlayer.Uid)
                    {
                        //Reset UI chia bài báo sâm
                        showUISamCall(false);
                        showUISamGetPoker(false);
                        if (!uiPlayer.IsObserve)
                        {

                            uiPlayer.PlayerUI.GetComponent<IngamePlayerController>().PlayerChat("Hủy sâm");
                        }

                    }
                    else
                    {
                        if (!uiPlayer.IsObserve)
                        {

                            uiPlayer.PlayerUI.GetComponent<IngamePlayerController>().PlayerChat("Hủy sâm");
                        }

                    }
                }
                // The counter and panel close only when this message also names a next turn.
                if (turnModel.nextId > 0)
                {
                    CounterTime.SetActive(false);
                    BaoSamText.SetActive(false);
                    _MatchManager.curTurnId = turnModel.nextId;
                    StartCoroutine(TienLenMatchTurn(turnModel));
                }
            }
        }
        else if (turnModel.samAlert)
        {
			// The alerted player keeps bet status 4. Folds and new rounds in TienLenMatchTurn skip
			// players with SamAlert, so it stays until the match ends. The turn itself is still
			// processed.
			UserModel playerModel = _MatchManager.GetPlayerByUid(turnModel.currID);
			if (playerModel != null)
			{
				playerModel.SamAlert = true;
				playerModel.PlayerUI.GetComponent<IngamePlayerController>().UpdateBetStatus(4);
			}
			StartCoroutine(TienLenMatchTurn(turnModel));

        }
        else
        {
            StartCoroutine(TienLenMatchTurn(turnModel));
        }
    }
    /// <summary>
    /// Only affects the sam buttons plus BtnDanh. Closing the sam UI makes BtnDanh interactable
    /// without checking whose turn it is.
    /// </summary>
    public void showUISamCall(bool samCall)
    {
        if (samCall)
        {
            BtnBaoSam.GetComponent<Button>().interactable = true;
            BtnHuySam.GetComponent<Button>().interactable = true;
            BtnBaoSam.SetActive(true);
            BtnHuySam.SetActive(true);


        }
        else
        {
            BtnBaoSam.SetActive(false);
            BtnHuySam.SetActive(false);
            BtnDanh.SetActive(true);
            BtnDanh.GetComponent<Button>().interactable = true;
        }
    }
	/// <summary>
	/// true switches to the waiting-for-calls layout. false restores the play buttons but leaves
	/// BtnDanh and BtnBoLuot disabled until checkMyturn decides.
	/// </summary>
	void showUISamGetPoker(bool isWaitingCall)
    {
        if (isWaitingCall)
        {
            BtnDanh.SetActive(false);
            BtnBoLuot.SetActive(false);

            BtnXepBai.SetActive(false);
            BtnBoChon.SetActive(false);
            BtnBaoSam.SetActive(true);
            BtnHuySam.SetActive(true);
        }
        else
        {
            BtnDanh.SetActive(true);
            BtnBoLuot.SetActive(true);

            BtnXepBai.SetActive(true);
            BtnBoChon.SetActive(true);
			BtnBaoSam.SetActive(false);
			BtnHuySam.SetActive(false);
			BtnDanh.GetComponent<Button>().interactable = false;
			BtnBoLuot.GetComponent<Button>().interactable = false;
        }
    }

    /// <summary>
    /// Enables playing and passing only when curTurnId equals the local uid; it is run after each
    /// processed turn.
    /// </summary>
    void checkMyturn()
    {

        if (_MatchManager.curTurnId == BaseGameController.myPlayer.Uid)
        {
            BtnDanh.GetComponent<Button>().interactable = true;
            BtnBoLuot.GetComponent<Button>().interactable = true;
        }
        else
        {
            BtnDanh.GetComponent<Button>().interactable = false;
            BtnBoLuot.GetComponent<Button>().interactable = false;
        }
    }

    /// <summary>
    /// Yields once first, so a turn is applied on the frame after BaoSam starts it. Action 10 is
    /// handled by RedrawLostCard alone, with no turn change.
    /// </summary>
    IEnumerator TienLenMatchTurn(TienLenTurnModel _turnModel)
    {
        yield return true;
		if (_turnModel.action == 10)
		{
			RedrawLostCard(_turnModel);
			yield break;
		}
		// curTurnId is overwritten with nextId here even when BaoSam has already set it, so the
		// message's nextId is what counts.
		UserModel currPlayerTurn = _MatchManager.GetPlayerByUid(_turnModel.currID);
		// Set current Turn
		_MatchManager.curTurnId = _turnModel.nextId;

		// hiển thị bài vừa đánh
		if (currPlayerTurn != null)
		{
			currPlayerTurn.PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(false);
			if (_turnModel.cards.Length > 0)
            {
                _MatchManager.CheckCardPlaySound(_turnModel.cards, turnCount);  
				if (_turnModel.currID == BaseGameController.myPlayer.Uid)
				{
					// The local player's played cards animate from the matching hand objects.
					// Other players' cards come only from the card string and their hand position.
					List<GameObject> _listCardPlaying = currPlayerTurn.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().GetListCardPlay(_turnModel.cards);
					CenterPlayingCard.GetComponent<CenterCardPlaying>().SetPlayingCard(_turnModel.cards, _listCardPlaying, currPlayerTurn.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.transform.position);
				}
				else
				{
					CenterPlayingCard.GetComponent<CenterCardPlaying>().SetPlayingCard(_turnModel.cards, null, currPlayerTurn.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.transform.position);
				}
				
			}
		}

		// di chuyen toi turn tiep theo
		UserModel nextPlayerTurn = _MatchManager.GetPlayerByUid(_turnModel.nextId);
		if (nextPlayerTurn != null)
		{
			// active turn 
			nextPlayerTurn.PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(true);
			// When the turn passes to the local player, the server's count of cards in hand is
			// checked against the local hand.
			if (nextPlayerTurn.Uid == BaseGameController.myPlayer.Uid)
			{
				ChecklostCard(_turnModel.nextNumbCard);
			}
		}

		// neu bo luot thi reset UI
		if (_turnModel.isGiveUp)
		{
            MPSoundManager.getInstance().PlaySound("fold");
            // A pass shows status 5, except on a player with SamAlert, whose status 4 is kept.
            if(currPlayerTurn != null && !currPlayerTurn.SamAlert)
            {
                currPlayerTurn.PlayerUI.GetComponent<IngamePlayerController>().UpdateBetStatus(5);
            }
		}
        // A new round clears the centre and resets turnCount; statuses are removed from everyone
        // except SamAlert players. Otherwise turnCount grows, for example to 3 after three plays.
        if (_turnModel.isNewRound)
        {
           
            CenterPlayingCard.GetComponent<CenterCardPlaying>().ResetCardPlay();
            turnCount = 0;
            for (int i = 0; i < _MatchManager.ListPlayer.Count; i++)
            {
                if (!_MatchManager.ListPlayer[i].SamAlert)
                {
                    _MatchManager.ListPlayer[i].PlayerUI.GetComponent<IngamePlayerController>().RemoveBetStatus();
                }
            }
        }
        else
        {
            turnCount++;
        }
        //neu bi chat
        if (_turnModel.isFight)
        {
			// Both sides must be found. The amount is shown as a gain for the fighter and as a
			// loss for the other player, for example 500 shows +500 and -500.
			UserModel playerFight = _MatchManager.GetPlayerByUid(_turnModel.fighterID);
			UserModel playerBeFight = _MatchManager.GetPlayerByUid(_turnModel.beFightedId);
			if (playerFight != null && playerBeFight != null)
			{
				Debug.Log("Bị chặt + " + _turnModel.money + "player chat: " + playerFight.UserName + "  Player bi chat: " + playerBeFight.UserName);
                playerFight.PlayerUI.GetComponent<IngamePlayerController>().ShowMoney(_turnModel.money);
                playerBeFight.PlayerUI.GetComponent<IngamePlayerController>().ShowMoney(_turnModel.money * -1);

			}
		}
		checkMyturn();
	}

	/// <summary>
	/// Runs synchronously up to its final yield. The winner's last cards are shown like a normal
	/// play before the results are applied.
	/// </summary>
	IEnumerator TienLenMatchEnd(TienLenMatchEndModel _endModel)
	{
		UserModel currPlayerTurn = _MatchManager.GetPlayerByUid((int)_endModel.uidWin);
		if (currPlayerTurn != null)
		{
			currPlayerTurn.PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(false);
			if (_endModel.lastCards.Length > 0)
			{
				if (_endModel.uidWin == BaseGameController.myPlayer.Uid)
				{
					List<GameObject> _listCardPlaying = currPlayerTurn.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().GetListCardPlay(_endModel.lastCards);
					CenterPlayingCard.GetComponent<CenterCardPlaying>().SetPlayingCard(_endModel.lastCards, _listCardPlaying, currPlayerTurn.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.transform.position);
				}
				else
				{
					CenterPlayingCard.GetComponent<CenterCardPlaying>().SetPlayingCard(_endModel.lastCards, null, currPlayerTurn.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.transform.position);
				}
                
			}
		}

		// Server money and out-of-game state are applied to each seat, and SamAlert is cleared.
		// The local player's values are also copied to BaseGameController.myPlayer.
		for (int i = 0; i < _endModel.ListEndPlayer.Count; i++)
		{
			EndPlayerModel _endData = _endModel.ListEndPlayer[i];
			UserModel playerData = _MatchManager.GetPlayerByUid((int)_endData.uid);
			if (playerData != null)
			{
				playerData.IsOutGame = _endData.outGame;
                playerData.SamAlert = false;
				playerData.Money = (long)_endData.cash;
				if (playerData.Uid == BaseGameController.myPlayer.Uid)
				{
					BaseGameController.myPlayer.Money = playerData.Money;
					BaseGameController.myPlayer.IsOutGame = playerData.IsOutGame;
				}
			}
		}
		for (int i = 0; i < _endModel.ListPlayerResult.Count; i++)
		{
			EndResultModel _endResult = _endModel.ListPlayerResult[i];
			UserModel _userModel = _MatchManager.GetPlayerByUid((int)_endResult.uid);
			if (_userModel == null) continue;
            Debug.Log("cards: " + _endResult.cards);
            // For the local player the sound depends on the sign of money; 0 counts as a win.
            // Other players reveal their remaining cards, or have their hand cleared when none are
            // sent.
            if (_endResult.uid == BaseGameController.myPlayer.Uid)
            {
                if (_endResult.money >= 0)
                {
                    MPHelper.DebugLog("Winnnnnnnnn");
                    MPSoundManager.getInstance().PlaySound("thangroi");
                }
                else
                {
                    MPHelper.DebugLog("loseeeeeeeee");
                    MPSoundManager.getInstance().PlaySound("thua");
                }
            }
			else if (_endResult.cards.Length > 0)
			{
                
				_userModel.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().DrawCardEndGame(_endResult.cards, CenterCard);
			}
			else
			{
				_userModel.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().ClearOnHandCard();
			}
			_userModel.PlayerUI.GetComponent<IngamePlayerController>().PlayerChat(_endResult.note);
			_userModel.PlayerUI.GetComponent<IngamePlayerController>().EndgameStatus(_endResult.money);
            _userModel.PlayerUI.GetComponent<IngamePlayerController>().ShowMoney(_endResult.money);
		}

		// Chuyển trạng thái ván chơi
		_MatchManager.IsPlaying = false;

		// Every seat becomes an observer and not ready, so UpdateMatchStatus hides the play
		// buttons until the next deal clears these flags in drawCardGetPokerTienLen.
		for (int i = 0; i < _MatchManager.ListPlayer.Count; i++)
		{
			UserModel _userData = _MatchManager.ListPlayer[i];
			_userData.IsObserve = true;
			_userData.Ready = false;
		}
		UpdateUI(_MatchManager);

		BtnDanh.SetActive(false);
		BtnBoLuot.SetActive(false);

		BtnXepBai.SetActive(false);
		BtnBoChon.SetActive(false);

		StartCoroutine(UpdatePlayerEnd());
		StartCoroutine(ResetMatchUI());

		yield return true;
	}


	/// <summary>
	/// Like ResortCardAction, this assumes the local player is in the match list.
	/// </summary>
	public void BoChonAction()
	{
		UserModel _mainPlayer = _MatchManager.GetPlayerByUid(BaseGameController.myPlayer.Uid);
		_mainPlayer.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().DeSelectListCardSelect();
	}
    public void ResortCardAction()
    {
        UserModel _mainPlayer = _MatchManager.GetPlayerByUid(BaseGameController.myPlayer.Uid);
        _mainPlayer.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().ResortListCardPlayer();
    }
    /// <summary>
    /// A count of 0 or less skips the check. Otherwise a mismatch, for example the server saying 7
    /// while 8 cards are drawn, requests the hand again and hides the start and ready buttons.
    /// </summary>
    void ChecklostCard(int numCardOnHand)
    {
        if (numCardOnHand <= 0)
        {
            return;
        }
        UserModel _mainPlayer = _MatchManager.GetPlayerByUid(BaseGameController.myPlayer.Uid);
        int clientNumb = _mainPlayer.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().ListCard.Count;
        if (clientNumb != numCardOnHand)
        {
            showProgressLoading("Đang tải dữ liệu...");
            //Card lost
            UDPConnection.getInstance().sendRequest(RequestDataModel.GetOnHandCardPlayer(_MatchManager.Match_id));
            BtnStart.SetActive(false);
            BtnReady.SetActive(false);
		}
    }
    /// <summary>
    /// The local count is read before UpdateMyPlayerStatus runs.
    /// </summary>
    void RedrawLostCard(TienLenTurnModel _turnModel)
    {
        UserModel _mainPlayer = _MatchManager.GetPlayerByUid(BaseGameController.myPlayer.Uid);
        int clientNumb = _mainPlayer.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().ListCard.Count;
        UpdateMyPlayerStatus(_MatchManager);

        // Cards are '#'-separated with empty pieces dropped, so "3#4#" gives 2. If the local hand
        // has fewer cards, it is redrawn from the string; otherwise the hand is checked against
        // the list.
        string[] cards = _turnModel.cards.Split(new string[] { "#" }, StringSplitOptions.RemoveEmptyEntries);
        if (clientNumb < cards.Length)
        {
            _mainPlayer.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().ClearOnHandCard();
            _mainPlayer.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().DrawCard(CenterCard, _turnModel.cards);
        }
        else
        {
            //check lại màu bài trên tay
            _mainPlayer.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().CheckTlmnCard(cards);
        }
    }
}
