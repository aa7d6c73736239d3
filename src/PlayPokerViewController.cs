/*
 * Drives one poker table screen: server messages arrive in pasterDataResponse, are dropped unless
 * they carry a non-zero "code", and are then routed by their "mid" value. Parsing runs on Task.Run
 * worker threads, and every change to Unity objects is queued onto the main thread through
 * UnityMainThreadDispatcher. Turn and round messages rewrite MinBet, MaxBet and
 * _MatchManager.curTurnId. The button handlers then send those stored amounts back through the
 * UDPConnection singleton, so each action uses the limits from the latest server message.
 */
using UnityEngine;


using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using BeardedManStudios.Threading;
using UnityEngine.EventSystems;

public class PlayPokerViewController : BaseGamePlayController<IngamePlayerController>
{
    /// <summary>
    /// Host of the card-choice dialog; the JOIN_MATCH handler opens it, and it is closed after a
    /// choice or when the server confirms this player's opened card.
    /// </summary>
    [SerializeField]
    GameObject SelectCard;

    [SerializeField]
    Text TotalBet;

    /// <summary>
    /// Set in the inspector but overwritten by every new-round and turn message; it is the amount
    /// sent when checking or calling and the floor passed to the raise popup.
    /// </summary>
    [SerializeField]
    long MinBet;

    /// <summary>
    /// Overwritten by the same messages as MinBet; it is the ceiling given to the raise popup and
    /// the exact amount the all-in action sends.
    /// </summary>
    [SerializeField]
    long MaxBet;

    /// <summary>
    /// Host of the raise dialog; its DialogManager and BetCallController are fetched again on each
    /// use rather than cached.
    /// </summary>
    [SerializeField]
    GameObject ToPopUp;

    protected override void Start ()
    {
        base.Start ();
    }
	
	
	protected override void Update ()
    {
        base.Update();
	}

    /// <summary>
    /// Sends the current MinBet with the flag false, so the same request checks when MinBet is 0
    /// and calls MinBet otherwise, matching the button label that checkMyTurn sets.
    /// </summary>
    public void ViewCardAction()
    {
        showProgressLoadingIngame("Xem bài...");
        UDPConnection.getInstance().sendRequest(RequestDataModel.XiToCallAction(MinBet,_MatchManager.Match_id, false));
    }

    /// <summary>
    /// Only opens the raise popup; nothing is sent until CallPopupAction or CallAllInPopupAction
    /// runs.
    /// </summary>
    public void ToAction()
    {
        ToPopUp.SetActive(true);
        DialogManager dpopup = ToPopUp.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>();
        dpopup.showDialog(true);

        BetCallController betpopup = ToPopUp.GetComponent<CanvasManager>().Dialog.GetComponent<BetCallController>();
        // The popup gets the turn's bounds plus the match's own minimum bet, which is a separate
        // value from this controller's MinBet.
        betpopup.setBetValue(MinBet,MaxBet,_MatchManager.MinBet);
    }

    /// <summary>
    /// Sends the same request as ViewCardAction with the same MinBet, differing only in the flag,
    /// which is true here.
    /// </summary>
    public void UpboAction()
    {
        UDPConnection.getInstance().sendRequest(RequestDataModel.XiToCallAction(MinBet,_MatchManager.Match_id, true));
    }

    /// <summary>
    /// The dialog is closed before Curbet is read; the value still comes from the same
    /// BetCallController component.
    /// </summary>
    public void CallPopupAction()
    {
        DialogManager dpopup = ToPopUp.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>();
        dpopup.CloseAction();

        showProgressLoadingIngame("Tố");
        BetCallController betpopup = ToPopUp.GetComponent<CanvasManager>().Dialog.GetComponent<BetCallController>();
        UDPConnection.getInstance().sendRequest(RequestDataModel.XiToCallAction(betpopup.Curbet, _MatchManager.Match_id, false));
    }

    /// <summary>
    /// Bypasses the popup's chosen amount and sends MaxBet directly.
    /// </summary>
    public void CallAllInPopupAction()
    {
        DialogManager dpopup = ToPopUp.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>();
        dpopup.CloseAction();

        showProgressLoadingIngame("Tố Hết");
        UDPConnection.getInstance().sendRequest(RequestDataModel.XiToCallAction(MaxBet, _MatchManager.Match_id, false));
    }

    public void SelectCardAction()
    {
        // The card identifier is the name of the clicked GameObject, so each card button in the
        // choice dialog must be named with the card string the server expects.
        string SelectedCard = EventSystem.current.currentSelectedGameObject.name;

        showProgressLoadingIngame("Chọn bài...");
        UDPConnection.getInstance().sendRequest(RequestDataModel.OpenXiToCard(SelectedCard, _MatchManager.Match_id));

        DialogManager dpopup = SelectCard.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>();
        dpopup.CloseAction();
    }

    /// <summary>
    /// Called on the main thread after JOIN_MATCH; all seats are cleared and marked as thinking
    /// before any cards are dealt, so nobody shows stale cards from the previous hand.
    /// </summary>
    void drawCardGetPokerXito(string Cards)
    {
        for (int i = 0; i < _MatchManager.ListPlayer.Count; i++)
        {
            _MatchManager.ListPlayer[i].PlayerUI.GetComponent<IngamePlayerController>().ResetUI();
            _MatchManager.ListPlayer[i].PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(true);
        }

        Debug.Log("Chia bài: " + Cards);
        // Only this player's seat receives the real card string; every other seat gets two
        // face-down cards, because the server sends only this player's cards.
        for (int i = 0; i < _MatchManager.ListPlayer.Count; i++)
        {
            UserModel player = _MatchManager.ListPlayer[i];
            if (player.Uid == myPlayer.Uid)
            {
                Debug.Log("chia bài cho mình: " + Cards);
                player.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().DrawCard(CenterCard, Cards);
            }
            else
            {
                Debug.Log("chia bài cho người chơi khác");
                player.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().DrawBlindCard(CenterCard,2);
            }
        }
    }

    /// <summary>
    /// Enables the three action buttons only when uid matches this player, so when it is someone
    /// else's turn the player cannot send an action out of turn.
    /// </summary>
    void checkMyTurn(int uid)
    {
        Debug.Log("check myturn: " + uid + "=====" + myPlayer.Uid);
        if (uid == myPlayer.Uid)
        {
            BtnXemBai.GetComponent<Button>().interactable = true;
            BtnTo.GetComponent<Button>().interactable = true;
            BtnUpBo.GetComponent<Button>().interactable = true;

            // For example, MinBet 500 makes the button read "Theo " plus the formatted 500, while
            // MinBet 0 shows the plain check text; the same button sends MinBet either way.
            if(MinBet > 0)
            {
                BtnXemBai.GetComponentInChildren<Text>().text = "Theo " + MPHelper.FormatMoney(MinBet);
            } else
            {
                BtnXemBai.GetComponentInChildren<Text>().text = "Xem Bài";
            }
        }
        else
        {
            BtnXemBai.GetComponent<Button>().interactable = false;
            BtnTo.GetComponent<Button>().interactable = false;
            BtnUpBo.GetComponent<Button>().interactable = false;
        }
    }

    /// <summary>
    /// Runs on the worker thread started for UP_TO_CALL; only parsing and the turn id are set here,
    /// and everything touching Unity objects is queued.
    /// </summary>
    void XiToNewRound(IDictionary response)
    {
        IList _ListPlayer = (IList)response["33"];
        // Keys "28", "29", "nextID" and "34" must all be present and parseable, or the parse
        // throws on the worker thread before any UI is queued.
        MinBet = long.Parse(response["28"].ToString());
        MaxBet = long.Parse(response["29"].ToString());
        int nextId = int.Parse(response["nextID"].ToString());
        bool cardVisible = bool.Parse(response["34"].ToString());

        _MatchManager.curTurnId = nextId;


        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            checkMyTurn(nextId);

            // Clears the thinking marker and bet label on every seat UI, then marks only the
            // player who acts next.
            for (int i = 0; i < ListPlayerUI.Length; i++)
            {
                ListPlayerUI[i].GetComponent<IngamePlayerController>().PlayerThingking(false);
                ListPlayerUI[i].GetComponent<IngamePlayerController>().RemoveBetStatus();
            }

            UserModel player = _MatchManager.GetPlayerByUid(nextId);
            if (player != null)
            {
                player.PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(true);
            }

            // Each entry updates that player's cash, card type and highlighted cards; entries
            // whose uid is not seated in the match are skipped.
            for (int i = 0; i < _ListPlayer.Count; i++)
            {
                XiToTurnUser M_ToData = new XiToTurnUser();
                M_ToData.PasterData((IDictionary)_ListPlayer[i]);

                UserModel curPlayer = _MatchManager.GetPlayerByUid(M_ToData.Uid);
                if (curPlayer != null)
                {
                    curPlayer.Money = M_ToData.Cash;
                    curPlayer.CardType = M_ToData.CardType;
                    curPlayer.ForcusCard = M_ToData.ForcusCards;
                    // When cards are visible, every seat is redrawn from the sent cards, but
                    // highlighted cards are shown only on this player's seat. Otherwise this
                    // player draws and opens their new card, and each other seat gets one more
                    // face-down card.
                    if(cardVisible)
                    {
                        curPlayer.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().DrawCard(CenterCard, M_ToData.cards);
                        if (M_ToData.ForcusCards.Length > 0 && curPlayer.Uid == myPlayer.Uid)
                        {
                            curPlayer.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().ShowForcusCard(M_ToData.ForcusCards);
                        }
                    } else if(curPlayer.Uid == myPlayer.Uid)
                    {
                        curPlayer.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().DrawCard(CenterCard, M_ToData.cards);
                        curPlayer.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().OpenCard(M_ToData.cards);
                    } else
                    {
                        curPlayer.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().DrawBlindCard(CenterCard, 1);
                    }
                }
            }
        });
    }

    /// <summary>
    /// Handles an ordinary in-round action: it records who acted and who is next, and stores the
    /// new bet limits before the UI update is queued.
    /// </summary>
    void XitoTurnAction(IDictionary response)
    {
        XiToTurnModel _turnModel = new XiToTurnModel();
        _turnModel.PasterData(response);

        UserModel _curPlayer = _MatchManager.GetPlayerByUid(_turnModel.CurID);
        UserModel _nextPlayer = _MatchManager.GetPlayerByUid(_turnModel.NextID);
        // The turn id and limits are updated on the worker thread, so the button handlers see them
        // even before the queued UI work runs.
        _MatchManager.curTurnId = _turnModel.NextID;

        MinBet = _turnModel.MinBet;
        MaxBet = _turnModel.MaxBet;

        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            TotalBet.text = "Tổng: " + MPHelper.FormatMoney(_turnModel.TotalBet);

            // Unlike _nextPlayer, _curPlayer is used without a null check, so CurID must name a
            // seated player.
            _curPlayer.PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(false);
            _curPlayer.MoneyBet = _turnModel.CurBet;
            _curPlayer.Money = _turnModel.Cash;
            _curPlayer.PlayerUI.GetComponent<IngamePlayerController>().UpdateData(_curPlayer);
            _curPlayer.PlayerUI.GetComponent<IngamePlayerController>().UpdateBetStatus(_turnModel.BetType);

            // Buttons are re-evaluated for the next player after the acting seat is updated, using
            // the limits stored above.
            checkMyTurn(_turnModel.NextID);
            if (_nextPlayer != null){
                _nextPlayer.PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(true);
            }
        });
    }

    /// <summary>
    /// Coroutine started once per player at hand end; the one-second delay lets the final card draw
    /// happen before the winning cards are highlighted on top of it.
    /// </summary>
    IEnumerator ShowForcusCardMatchEnd(XiToTurnUser _endUserData, UserModel _playerData)
    {
        yield return new WaitForSeconds(1f);
        if (_endUserData.ForcusCards.Length > 0)
        {
            _playerData.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().ShowForcusCard(_endUserData.ForcusCards);
        }

    }

    /// <summary>
    /// The base class sees every response first, including ones this method then ignores because
    /// "code" is missing or 0.
    /// </summary>
    public override void pasterDataResponse(IDictionary response)
    {
        base.pasterDataResponse(response);

        if(response["code"] == null)
        {
            return;
        }

        // "mid" and "code" are both parsed as integers; a non-numeric value throws here on the
        // calling thread.
        string key = response["mid"].ToString();
        int status = System.Convert.ToInt32(response["code"].ToString());
        if(status == 0)
        {
            return;
        }

        switch (int.Parse(key))
        {
            //New game
            case (int)LobbyMessageType.JOIN_MATCH:
                {
                    // Parsing and reordering players happen on a worker thread; the queued block
                    // then fills the table, deals cards and opens the card-choice dialog with the
                    // dealt card string.
                    Task.Run(() =>
                    {
                        _MatchManager.MatchNumb = int.Parse(response["matchNum"].ToString());

                        long potMoney = long.Parse(response["22"].ToString());
                        string cards = response["11"].ToString();
                        IList orderList = (IList)response["order"];

                        // Seats are reordered to the server's "order" list before UpdateUI runs,
                        // so seat positions follow that order.
                        _MatchManager.ResortPlayerWithOrder(orderList);
                        _MatchManager.IsPlaying = true;
                        
                        UnityMainThreadDispatcher.Instance().Enqueue(() =>
                        {
                            TotalBet.text = "Tổng: " + MPHelper.FormatMoney(potMoney);
                            //Display players data
                            UpdateUI(_MatchManager);

                            //draw cards
                            drawCardGetPokerXito(cards);
                            
                            //Match detail
                            updateMatchDetail();

                            //Open extend card
                            SelectCard.SetActive(true);
                            DialogManager dpopup = SelectCard.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>();
                            XitoSelectCardController betpopup = SelectCard.GetComponent<CanvasManager>().Dialog.GetComponent<XitoSelectCardController>();
                            betpopup.SetSelectCard(cards);
                            dpopup.showDialog(true);

                        });
                    });
                }
                break;
            case (int)LobbyMessageType.UP_TO_CALL:
                {
                    Task.Run(() =>
                    {
                        //mở bài
                        bool actionEnd = bool.Parse(response["20"].ToString());
                        // Key "20" true means a player has opened a card, so only that player's
                        // seat and the pot are updated; otherwise key "14" chooses between a new
                        // betting round and a single turn.
                        if (actionEnd)
                        {
                            String _openCard = response["21"].ToString();

                            long money = long.Parse(response["2"].ToString());
                            int playerOpen = int.Parse(response["3"].ToString());
                            long moneyBet = long.Parse(response["23"].ToString());

                            // The opener's money and bet are set on the worker thread;
                            // GetPlayerByUid must return a seated player here, because the result
                            // is not null-checked.
                            UserModel playerTurn = _MatchManager.GetPlayerByUid(playerOpen);
                            playerTurn.Money = money;
                            playerTurn.MoneyBet = moneyBet;

                            long potMoney = long.Parse(response["22"].ToString());

                            UnityMainThreadDispatcher.Instance().Enqueue(() =>
                            {
                                playerTurn.PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(false);
                                playerTurn.PlayerUI.GetComponent<IngamePlayerController>().UpdateData(playerTurn);
                                TotalBet.text = "Tổng: " + MPHelper.FormatMoney(potMoney);

                                // This player turns over the named card in hand and closes the
                                // choice dialog in case it is still open. Other seats show the
                                // same card face up in place of one face-down card.
                                if (playerTurn.Uid == myPlayer.Uid)
                                {
                                    playerTurn.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().OpenCard(_openCard);
                                    //Đóng popup
                                    DialogManager dpopup = SelectCard.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>();
                                    dpopup.CloseAction();
                                }
                                else
                                {
                                    playerTurn.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().OpenBlind(1, _openCard);
                                }
                            });
                        }
                        else
                        {
                            bool newRound = bool.Parse(response["14"].ToString());
                            if (newRound)
                            {
                                XiToNewRound(response);
                            }
                            else
                            {
                                XitoTurnAction(response);
                            }
                        }
                    });
                }
                break;

            //Kết thúc ván
            case (int)LobbyMessageType.UP_TO_WINEND:
                {
                    // The reset of all seats is queued first, and the worker task is started only
                    // from inside that queued block, so the later per-player results are queued
                    // after the reset runs.
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        //Close all player states
                        for(int i = 0; i < _MatchManager.ListPlayer.Count; i++)
                        {
                            _MatchManager.ListPlayer[i].PlayerUI.GetComponent<IngamePlayerController>().ResetUI();
                            _MatchManager.ListPlayer[i].PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(false);
                        }

                        Task.Run(() =>
                        {
                            _MatchManager.IsPlaying = false;

                            IList _listPlayerEnd = (IList)response["33"];
                            // Each player's end data gets its own queued block; the variable is
                            // declared inside the loop, so each closure keeps its own entry.
                            for (int i = 0; i < _listPlayerEnd.Count; i++)
                            {
                                XiToTurnUser _endUserData = new XiToTurnUser();
                                _endUserData.PasterDataMatchEnd((IDictionary)_listPlayerEnd[i]);

                                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                                {
                                    UserModel _playerData = _MatchManager.GetPlayerByUid(_endUserData.Uid);
                                    _playerData.Money = _endUserData.Cash;
                                    _playerData.IsOutGame = _endUserData.OutGame;

                                    _playerData.PlayerUI.GetComponent<IngamePlayerController>().UpdateData(_playerData);
                                    _playerData.PlayerUI.GetComponent<IngamePlayerController>().EndgameStatus(_endUserData);
                                    // Players who folded get five face-down cards; the others show
                                    // their full five cards, and the winning cards are highlighted
                                    // one second later.
                                    if (_endUserData.IsFold)
                                    {
                                        _playerData.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().DrawBlindCard(CenterCard, 5);
                                    } else
                                    {
                                        _playerData.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().DrawCard(CenterCard,_endUserData.cards);
                                    }
                                    

                                    // Clearing Ready means each player must ready up again before
                                    // the next hand.
                                    _playerData.Ready = false;
                                    StartCoroutine(ShowForcusCardMatchEnd(_endUserData, _playerData));

                                });
                            }

                            // Queued after all per-player blocks, so the full table refresh runs
                            // once every seat has its final money and status.
                            UnityMainThreadDispatcher.Instance().Enqueue(() =>
                            {
                                //Display players data
                                UpdateUI(_MatchManager);
                            });

                        });
                    });
                }
                break;
        }
    }

}
