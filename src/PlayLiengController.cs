/*
 * Drives the client side of a Lieng table by turning server messages into player, bet and button
 * state, and by sending the player's bet choices through UDPConnection. Messages enter at
 * pasterDataResponse and branch on "mid": 1112 starts a round and deals, 1104 applies one player's
 * turn, and 1114 settles the round and schedules the reset. Parsing runs inside Task.Run, while
 * changes to Unity objects are queued onto UnityMainThreadDispatcher. MinBet and MaxBet hold the
 * current server bounds and feed both the buttons and the outgoing XiToCallAction requests.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using BeardedManStudios.Threading;
using System.Collections.Generic;

//Main game controller, extends BaseGamePlayController which handles the general Ingame events
public class PlayLiengController : BaseGamePlayController<IngamePlayerController>
{
    /// <summary>
    /// Pot display. updateTotalBet shows or hides it and writes the formatted total into its child
    /// Text.
    /// </summary>
    [SerializeField]
    private GameObject TotalBet;
    /// <summary>
    /// Lower bet bound for the current turn. The inspector value is only a starting point: round
    /// starts, turns and UpdateMatchStatus overwrite it with server values. It is the amount sent
    /// by ViewCardAction and UpboAction, and BtnXemBai shows it when it is above zero.
    /// </summary>
    [SerializeField]
    private long MinBet;
    /// <summary>
    /// Upper bet bound. Both all-in actions send it as the amount, and it is passed to the bet
    /// popup as its ceiling.
    /// </summary>
    [SerializeField]
    private long MaxBet;
    /// <summary>
    /// Bet popup carrying a BetCallController. It is closed when a popup bet or all-in is sent, and
    /// when a turn or round-end message arrives.
    /// </summary>
    [SerializeField]
    private GameObject ToPopUp;

    protected override void Start()
    {
        base.Start();
        // The coroutine starts after base.Start has run, and it waits for isFinishLoad before
        // reading match state.
        StartCoroutine(UpdateMatchStatus());
    }

    protected override void Update()
    {
        base.Update();
    }

    #region Handle UI and Data
    /// <summary>
    /// Rebuilds the table once loading completes. With no match playing, all four action buttons
    /// are hidden. Observers also get them hidden, plus a waiting notice. Seated players see them,
    /// enabled only on their own turn, and whoever holds the turn is marked as thinking.
    /// </summary>
    private IEnumerator UpdateMatchStatus()
    {
        // Yielding a non-wait value resumes on the next frame, so this polls isFinishLoad once per
        // frame.
        while (!isFinishLoad)
        {
            yield return false;
        }
        // The pot starts hidden at zero until a later round or turn message shows the real total.
        updateTotalBet(0, false);
        if (!_MatchManager.IsPlaying)
        {
            BtnAllIn.SetActive(false);
            BtnUpBo.SetActive(false);
            BtnTo.SetActive(false);
            BtnXemBai.SetActive(false);
        }
        else
        {
            // This is the match manager's record of the local player; its IsObserve flag chooses
            // between the observer layout and the seated layout.
            UserModel _myPlayer = _MatchManager.GetPlayerByUid(myPlayer.Uid);
            if (_myPlayer.IsObserve)
            {
                BtnAllIn.SetActive(false);
                BtnUpBo.SetActive(false);
                BtnTo.SetActive(false);
                BtnXemBai.SetActive(false);
                ShowNotificatonOnGame("Bàn đang chơi vui lòng đợi hết ván.");
            }
            else
            {
                BtnAllIn.SetActive(true);
                BtnUpBo.SetActive(true);
                BtnTo.SetActive(true);
                BtnXemBai.SetActive(true);
                if (_MatchManager.curTurnId == _myPlayer.Uid)
                {
                    _myPlayer.PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(true);
                    BtnAllIn.GetComponent<Button>().interactable = true;
                    BtnUpBo.GetComponent<Button>().interactable = true;
                    BtnTo.GetComponent<Button>().interactable = true;
                    BtnXemBai.GetComponent<Button>().interactable = true;
                }
                else
                {
                    BtnAllIn.GetComponent<Button>().interactable = false;
                    BtnUpBo.GetComponent<Button>().interactable = false;
                    BtnTo.GetComponent<Button>().interactable = false;
                    BtnXemBai.GetComponent<Button>().interactable = false;
                    UserModel currentPlayer = _MatchManager.GetPlayerByUid(_MatchManager.curTurnId);
                    if (currentPlayer != null)
                    {
                        currentPlayer.PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(true);
                    }
                }
            }

            // Cards held by the match manager are drawn here. The local hand is drawn face up from
            // the string, and every other non-observer gets three blind cards. The string is
            // cleared afterwards, so a second run draws nothing.
            if (_MatchManager.XitoComponent.cards.Length > 0)
            {
                Debug.Log("Chia bài: " + _MatchManager.XitoComponent.cards);
                for (int i = 0; i < _MatchManager.ListPlayer.Count; i++)
                {
                    UserModel player = _MatchManager.ListPlayer[i];
                    if (!player.IsObserve)
                    {
                        if (player.Uid == myPlayer.Uid && !player.IsObserve)
                        {
                            player.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().DrawLiengCard(CenterCard, _MatchManager.XitoComponent.cards);
                        }
                        else if (!player.IsObserve)
                        {
                            Debug.Log("chia bài cho người chơi khác");
                            player.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().DrawLiengBlindCard(CenterCard, 3);
                        }
                    }

                }
            }
            _MatchManager.XitoComponent.cards = string.Empty;
            // A server limit replaces a bound only when it is positive, so zero keeps the previous
            // value. Example: minOnBet 0 and maxOnbet 500 leave MinBet unchanged and set MaxBet to
            // 500.
            if (_MatchManager.minOnBet > 0)
            {
                MinBet = _MatchManager.minOnBet;
            }

            if (_MatchManager.maxOnbet > 0)
            {
                MaxBet = _MatchManager.maxOnbet;
            }

            if (MinBet > 0)
            {
                BtnXemBai.GetComponentInChildren<Text>().text = "THEO " + MPHelper.FormatMoney(MinBet);
            }
            else
            {
                BtnXemBai.GetComponentInChildren<Text>().text = "XEM BÀI";
            }
        }

        // Responses buffered before loading finished are applied in arrival order once the table
        // is rebuilt. The buffer is then emptied so they are not applied twice.
        if (listRespone.Count > 0)
        {
            foreach (IDictionary respone in listRespone)
            {
                pasterDataResponse(respone);
            }
            listRespone.Clear();
        }
    }
    #endregion

    #region Action
    /// <summary>
    /// Sends MinBet with the last argument false and shows a loading indicator.
    /// </summary>
    public void ViewCardAction()
    {
        showProgressLoadingIngame("Xem bài...");
        UDPConnection.getInstance().sendRequest(
             RequestDataModel.XiToCallAction(MinBet, _MatchManager.Match_id, false)
        );
    }

    /// <summary>
    /// Opens the bet popup with MinBet and MaxBet as its bounds and the match's own MinBet as the
    /// third value. The amount is picked there and sent by CallPopupAction.
    /// </summary>
    public void ToAction()
    {
        ToPopUp.SetActive(true);
        BetCallController script = ToPopUp.GetComponent<BetCallController>();
        script.setBetValue(MinBet, MaxBet, this._MatchManager.MinBet);
    }

    /// <summary>
    /// Sends the same request as ViewCardAction, but with the last argument true and without a
    /// loading indicator.
    /// </summary>
    public void UpboAction()
    {
        UDPConnection.getInstance().sendRequest(
             RequestDataModel.XiToCallAction(MinBet, _MatchManager.Match_id, true)
        );
    }

    /// <summary>
    /// Reads the chosen amount from the popup's Curbet before hiding it, then sends that amount.
    /// </summary>
    public void CallPopupAction()
    {
        showProgressLoadingIngame("Tố");
        BetCallController script = ToPopUp.GetComponent<BetCallController>();
        ToPopUp.SetActive(false);
        UDPConnection.getInstance().sendRequest(
             RequestDataModel.XiToCallAction(script.Curbet, _MatchManager.Match_id, false)
        );
    }

    /// <summary>
    /// Sends MaxBet, the whole current upper bound, from inside the popup.
    /// </summary>
    public void CallAllInPopupAction()
    {
        showProgressLoadingIngame("Tố Hết");
        ToPopUp.SetActive(false);
        UDPConnection.getInstance().sendRequest(
             RequestDataModel.XiToCallAction(MaxBet, _MatchManager.Match_id, false)
        );
    }

    /// <summary>
    /// Sends MaxBet from the main button, closing the popup first if it is open.
    /// </summary>
    public void AllInAction()
    {
        showProgressLoadingIngame("Tố Hết");
        if (ToPopUp.activeSelf)
        {
            ToPopUp.SetActive(false);
        }

        UDPConnection.getInstance().sendRequest(
             RequestDataModel.XiToCallAction(MaxBet, _MatchManager.Match_id, false)
       );

    }
    #endregion

    #region Lieng Controller
    /// <summary>
    /// Deals a new hand. Every seat's UI is reset first so leftovers from the last round are
    /// cleared. A deal sound then plays and cards go out: the local player gets the card string
    /// face up, and everyone else gets three blind cards. Unlike UpdateMatchStatus, observers are
    /// not skipped.
    /// </summary>
    public void drawCardGetPokerLieng(string Cards)
    {
        //Reset UI
        for (int j = 0; j < _MatchManager.ListPlayer.Count; j++)
        {
            _MatchManager.ListPlayer[j].PlayerUI.GetComponent<IngamePlayerController>().ResetUI();
        }

        Debug.Log("Chia bài: " + Cards);
        MPSoundManager.getInstance().PlaySound("cardPlace1", 3, 0.1f); // Play sound chia bài
        for (int i = 0; i < _MatchManager.ListPlayer.Count; i++)
        {
            UserModel player = _MatchManager.ListPlayer[i];
            if (player.Uid == myPlayer.Uid)
            {
                Debug.Log("chia bài cho mình: " + Cards);
                player.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().DrawLiengCard(CenterCard, Cards);
            }
            else
            {
                Debug.Log("chia bài cho người chơi khác");
                player.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().DrawLiengBlindCard(CenterCard, 3);
            }
        }
    }

    //Diem danh Check Bài
    private void LiengTurnAction(IDictionary response)
    {
        // Applies one player's move from a turn message. The turn owner and bet bounds are updated
        // right away, so the queued UI code below reads the new MinBet and MaxBet.
        XiToTurnModel _turnModel = new XiToTurnModel();
        _turnModel.PasterData(response);

        // The next player can be absent from the match, which is why _nextPlayer is null-checked
        // before it is highlighted.
        UserModel _curPlayer = _MatchManager.GetPlayerByUid(_turnModel.CurID);
        UserModel _nextPlayer = _MatchManager.GetPlayerByUid(_turnModel.NextID);

        _MatchManager.curTurnId = _turnModel.NextID;
        MinBet = _turnModel.MinBet;
        MaxBet = _turnModel.MaxBet;

        // Every component change for this turn is queued to run on the main thread.
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            updateTotalBet(_turnModel.TotalBet, true);

            
            _curPlayer.PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(false);
            _curPlayer.MoneyBet = (_turnModel.CurBet);
            _curPlayer.Money = (_turnModel.Cash);
            _curPlayer.IsFold = (_turnModel.IsFold);
            _curPlayer.PlayerUI.GetComponent<IngamePlayerController>().UpdateData(_curPlayer);
            _curPlayer.PlayerUI.GetComponent<IngamePlayerController>().UpdateBetStatus(_turnModel.BetType);

            // BtnTo is enabled only when there is room to raise. Example: MinBet 100 and MaxBet
            // 500 enable it; both at 500 disable it, which leaves the call, all-in and BtnUpBo
            // actions.
            checkMyTurn(_turnModel.NextID, (MaxBet>MinBet));

          
            if (_nextPlayer != null)
            {
                _nextPlayer.PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(true);
            }

            


            //Check sound---------------------------------------------------------
            switch (_turnModel.BetType)
            {
                // BetType picks the sound: -1 plays fold, 0 and 1 share the call sound, 2 plays a
                // click and 3 plays all-in. Any other value plays nothing.
                case -1:
                    MPSoundManager.getInstance().PlaySound("fold");
                    break;
                case 1:
                    MPSoundManager.getInstance().PlaySound("onActCall");
                    break;
                case 2:
                    MPSoundManager.getInstance().PlaySound("Click");
                    break;
                case 0:
                    MPSoundManager.getInstance().PlaySound("onActCall");
                    break;
                case 3:
                    MPSoundManager.getInstance().PlaySound("onActAllIn");
                    break;
            }
        });
    }

  
    #endregion

    #region Pasterdata
    /// <summary>
    /// Entry point for server messages. The base class handles its share first. This override then
    /// ignores messages with no code or with code 0, and otherwise branches on mid.
    /// </summary>
    public override void pasterDataResponse(IDictionary response)
    {
        base.pasterDataResponse(response);
        if (response["code"] == null)
        {
            return;
        }

        // mid must parse as an integer; a non-numeric value throws at int.Parse in the switch.
        string mid = response["mid"].ToString();
        int status = Convert.ToInt32(response["code"].ToString());
        if (status == 0)
        {
            // server chưa start
            return;
        }

        switch (int.Parse(mid))
        {
            //Server start 
            // Chia bài 
            case 1112:
                {
                    // Round start: reads the pot, own cards, bet bounds and seated players. Each
                    // known player gets new cash, and their observe, fold and out flags are
                    // cleared; unknown uids are skipped. Seats are then reordered, the match is
                    // marked as playing and the turn goes to begin_uid.
                    Task.Run(() =>
                    {
                        _MatchManager.MatchNumb = int.Parse(response["matchNum"].ToString());
                        long potMoney = long.Parse(response["22"].ToString());
                        string cards = response["11"].ToString();
                        IList _listPlayer = (IList)response["33"];
                        int beginUid = int.Parse(response["begin_uid"].ToString());
                        MinBet = long.Parse(response["28"].ToString());
                        MaxBet = long.Parse(response["29"].ToString());
                        for (int i = 0; i < _listPlayer.Count; i++)
                        {

                            IDictionary _parsed = (IDictionary)_listPlayer[i];
                            int uid = int.Parse(_parsed["uid"].ToString());
                            long cash = long.Parse(_parsed["30"].ToString());
                            UserModel _player = _MatchManager.GetPlayerByUid(uid); // get player by uid tu nguoi chơi trả về 
                            if (_player != null)
                            {
                                _player.Money = cash;
                                _player.IsObserve = false;
                                _player.IsFold = false;
                                _player.IsOutGame = false;
                            }
                        }

                        IList order = (IList)response["order"];
                        _MatchManager.ResortPlayerWithOrder(order);
                        _MatchManager.IsPlaying = true;
                        _MatchManager.curTurnId = beginUid;


                        // The UI work runs after the model update, so UpdateUI and the deal see
                        // the new seat order and flags.
                        UnityMainThreadDispatcher.Instance().Enqueue(() =>
                        {

                            updateTotalBet(potMoney, true);
                            BtnXemBai.GetComponentInChildren<Text>().text = "XEM BÀI";

                            UpdateUI(_MatchManager);
                            updateMatchDetail();

                            drawCardGetPokerLieng(cards);

                            //Xác nhận lại xem ai đánh trước.
                            checkMyTurn(beginUid, true);
                            // The buttons were just set by checkMyTurn with isTo true, so BtnTo is
                            // always allowed on the opening turn. The turn owner, found through
                            // curTurnId, is then marked as thinking.
                            UserModel currentPlayer = _MatchManager.GetPlayerByUid(_MatchManager.curTurnId);
                            if (currentPlayer != null)
                            {
                                currentPlayer.PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(true);
                            }

                        });
                    }, 0);
                    break;
                }
            //Thông tin đánh bài Check bài AllIn
            case 1104:
                {
                    // Turn update: LiengTurnAction queues its own UI work, and the popup close is
                    // queued after it.
                    Task.Run(() =>
                    {
                        LiengTurnAction(response);
                        UnityMainThreadDispatcher.Instance().Enqueue(() =>
                        {
                            if (ToPopUp.activeSelf)
                            {
                                ToPopUp.SetActive(false);
                            }
                        });
                    }, 0);
                    break;
                }
            //Server lắng nghe người dùng và return game ends
            case 1114:
                {
                    // Round end, step one: clears every thinking marker and closes the popup. This
                    // is queued before the per-player work that the Task.Run block below adds.
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {

                        for (int j = 0; j < _MatchManager.ListPlayer.Count; j++)
                        {
                            _MatchManager.ListPlayer[j].PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(false);
                        }



                        if (ToPopUp.activeSelf)
                        {
                            ToPopUp.SetActive(false);
                        }
                    });
                    Task.Run(() =>
                    {
                        // The first pass counts folds and notes whether the local player folded.
                        // Both results are needed before any card is revealed.
                        bool myPlayerFold = false;
                        int numberFold = 0;
                        // IsPlaying is cleared here, before ResetTotalBet checks it two seconds
                        // later.
                        _MatchManager.IsPlaying = false;
                        long potMoney = long.Parse(response["22"].ToString());
                        IList _listPlayerEnd = (IList)response["33"];

                        List<XiToTurnUser> _XitoPlayerList = new List<XiToTurnUser>();


                        for (int j = 0; j < _listPlayerEnd.Count; j++)
                        {
                            XiToTurnUser _endUserData = new XiToTurnUser();
                            _endUserData.PasterDataMatchEnd((IDictionary)_listPlayerEnd[j]);
                            _XitoPlayerList.Add(_endUserData);
                            if (_endUserData.IsFold && _endUserData.Uid == myPlayer.Uid)
                            {
                                myPlayerFold = true;
                            }

                            if (_endUserData.IsFold)
                            {
                                numberFold++;
                            }
                        }
                        // Check xem có ai win không, có thì trao giải
                        for (int j = 0; j < _listPlayerEnd.Count; j++)
                        {
                            XiToTurnUser _endUserData = _XitoPlayerList[j];
                            // _endUserData is declared inside the loop, so each queued closure
                            // keeps its own player's result and not the last one.
                            UnityMainThreadDispatcher.Instance().Enqueue(() =>
                        {
                            updateTotalBet(potMoney, true);
                            UserModel _player = _MatchManager.GetPlayerByUid(_endUserData.Uid);
                            _player.Money = _endUserData.Cash; // cập nhât lại tiền mới cho người chơi
                            _player.IsOutGame = _endUserData.OutGame;

                            _player.PlayerUI.GetComponent<IngamePlayerController>().UpdateData(_player);

                            _player.PlayerUI.GetComponent<IngamePlayerController>().EndgameStatus(_endUserData);


                            //tạo hiệu ứng lật bài nếu người chơi ko fold
                            //cho dến chỉ còn 1 người so bài

                            if (numberFold < _listPlayerEnd.Count-1)
                            {
                                // Reached only while at least two players are still in, since
                                // numberFold must be below the count minus one. Example: four
                                // players with two folds gives 2 < 3, so the remaining opponent's
                                // cards are opened; with three folds nothing is shown. The local
                                // player must not have folded, and their own hand is never
                                // reopened.
                                if (!myPlayerFold)
                                {
                                    if (!_endUserData.IsFold)
                                    {
                                        if (_player.Uid != myPlayer.Uid)
                                            _player.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().OpenCardEndGame(_endUserData.cards);
                                    }
                                }
                            }
                            // Each listed player's ready flag is cleared, and their win or loss
                            // amount is shown on their seat.
                            _player.Ready = false;
                            _player.PlayerUI.GetComponent<IngamePlayerController>().ShowMoney(_endUserData.WinMoney);

                            if (_endUserData.Uid == myPlayer.Uid)
                            {
                                myPlayer.Money = _endUserData.Cash;
                                // The sign of WinMoney picks the local sound; exactly zero plays
                                // none.
                                if (_endUserData.WinMoney > 0)
                                {
                                // Play Sound Win
                                MPSoundManager.getInstance().PlaySound("thangroi");
                            }
                                else if (_endUserData.WinMoney < 0)
                                {
                                // Play sound lose
                                MPSoundManager.getInstance().PlaySound("thua");
                            }
                            }

                        });
                        }

                        // This is queued after every per-player update, so the board refresh and
                        // reset coroutines start once all results are applied.
                        UnityMainThreadDispatcher.Instance().Enqueue(() =>
                        {
                            UpdateUI(_MatchManager);
                            //reset game
                            StartCoroutine(ResetMatchUI());
                            StartCoroutine(UpdatePlayerEnd());
                            StartCoroutine(ResetTotalBet());
                        });
                    }, 0);
                    break;
                }
        }
    }

    /// <summary>
    /// Hides the pot two seconds after a round ends, but only if IsPlaying is still false. A new
    /// round that starts within that time keeps its pot visible.
    /// </summary>
    private IEnumerator ResetTotalBet()
    {
        yield return new WaitForSeconds(2.0f);
        if (!_MatchManager.IsPlaying)
        {
            updateTotalBet(0, false);
        }
    }

    /// <summary>
    /// The text is written even when the pot is hidden, so the label keeps the last total.
    /// </summary>
    private void updateTotalBet(long potMoney, bool show)
    {
        TotalBet.SetActive(show);
        TotalBet.GetComponentInChildren<Text>().text = "Tổng: " + MPHelper.FormatMoney(potMoney);
    }

    /// <summary>
    /// For the local player, all four action buttons are enabled, with BtnTo following isTo.
    /// BtnXemBai is relabelled "THEO" plus MinBet when a bet is needed, and "XEM BÀI" otherwise.
    /// Any other uid disables all four buttons and leaves the label unchanged.
    /// </summary>
    private void checkMyTurn(int uid, bool isTo)
    {
        Debug.Log("check myturn: " + uid + "=====" + myPlayer.Uid);
        if (uid == myPlayer.Uid)
        {
            BtnXemBai.GetComponent<Button>().interactable = true;
            BtnTo.GetComponent<Button>().interactable = isTo;
            BtnAllIn.GetComponent<Button>().interactable = true;
            BtnUpBo.GetComponent<Button>().interactable = true;

            if (MinBet > 0)
            {
                BtnXemBai.GetComponentInChildren<Text>().text = "THEO " + MPHelper.FormatMoney(MinBet);
            }
            else
            {
                BtnXemBai.GetComponentInChildren<Text>().text = "XEM BÀI";
            }
        }
        else
        {
            BtnXemBai.GetComponent<Button>().interactable = false;
            BtnTo.GetComponent<Button>().interactable = false;
            BtnUpBo.GetComponent<Button>().interactable = false;
            BtnAllIn.GetComponent<Button>().interactable = false;
        }
    }
    #endregion
}
