/*
 * Runs the poker table screen. Button handlers send bet requests over UDP using the MinBet and
 * MaxBet fields, and pasterDataResponse routes server messages by their "mid" value. Each message
 * is parsed inside Task.Run, and the scene changes are queued through UnityMainThreadDispatcher.
 * MinBet and MaxBet are overwritten by several messages and by the first-load restore, then read
 * by the button handlers and checkMyTurn. On Start, a coroutine waits for loading to finish,
 * restores any hand already in progress from _MatchManager, and replays the responses that were
 * buffered in listRespone. After a match ends, a delayed coroutine clears the table unless a new
 * hand has already begun.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Task = BeardedManStudios.Threading.Task;

public class PokerViewController : BaseGamePlayController<PokerPlayerControler>
{
    /// <summary>
    /// Empty while a hand is running; otherwise UpdateMatchStatus fills it with one of two waiting
    /// messages, chosen by the number of seated players.
    /// </summary>
    [SerializeField] private Text MatchStatus;
    [SerializeField] private GameObject TotalBet;
    /// <summary>
    /// Sent by ViewCardAction and UpboAction. checkMyTurn compares it with MaxBet to decide whether
    /// the raise button is enabled.
    /// </summary>
    [SerializeField] private long MinBet;
    /// <summary>
    /// Sent by both all-in actions. Like MinBet, it is replaced by messages 1112, 1104 and 2003 and
    /// by pokerComponent on first load.
    /// </summary>
    [SerializeField] private long MaxBet;
    /// <summary>
    /// Holds the BetCallController: ToAction fills its range and CallPopupAction reads the amount
    /// chosen in it.
    /// </summary>
    [SerializeField] private GameObject ToPopUp;
    /// <summary>
    /// Container for the shared cards in the middle of the table; resetCardCenter destroys its
    /// children.
    /// </summary>
    [SerializeField] private GameObject GeneralCard;

    protected override void Start()
    {
        base.Start();
        // Runs as a coroutine because it must wait for isFinishLoad before it touches
        // _MatchManager.
        StartCoroutine(updateUIFirstTime());
    }

    protected override void Update()
    {
        base.Update();
    }

    public void ViewCardAction()
    {
        // process bar loading
        showProgressLoadingIngame("Xem bài...");
        // The same request as UpboAction, except that the last argument is false and a loading
        // indicator is shown.
        UDPConnection.getInstance().sendRequest(RequestDataModel.XiToCallAction(MinBet, _MatchManager.Match_id, false));
    }

    public void UpboAction()
    {
        UDPConnection.getInstance().sendRequest(RequestDataModel.XiToCallAction(MinBet, _MatchManager.Match_id, true));
    }

    public void ToAction()
    {
        ToPopUp.SetActive(true);
        BetCallController bet = ToPopUp.GetComponent<BetCallController>();
        // The popup gets the current MinBet and MaxBet plus the match's own minimum bet, which
        // bound the amount the player can pick.
        bet.setBetValue(MinBet, MaxBet, _MatchManager.MinBet);
    }

    public void CallPopupAction()
    {
        showProgressLoadingIngame("Tố");
        // The amount comes from bet.Curbet, the value the player set in the popup before it is
        // hidden.
        BetCallController bet = ToPopUp.GetComponent<BetCallController>();
        ToPopUp.SetActive(false);
        UDPConnection.getInstance().sendRequest(RequestDataModel.XiToCallAction(bet.Curbet, _MatchManager.Match_id, false));
    }

    public void CallAllInPopupAction()
    {
        // process bar loading

        showProgressLoadingIngame("Tất Tay...");
        ToPopUp.SetActive(false);
        // All-in always sends MaxBet, whatever the popup currently shows.
        UDPConnection.getInstance().sendRequest(RequestDataModel.XiToCallAction(MaxBet, _MatchManager.Match_id, false));
    }

    public void ALlInAction() {

        // process bar loading
        showProgressLoadingIngame("Tất Tay...");

        // Differs from CallAllInPopupAction only in hiding the popup if it is open, so it also
        // works from the main buttons.
        if (ToPopUp.activeSelf) {
            ToPopUp.SetActive(false);
        }
        

        UDPConnection.getInstance().sendRequest(RequestDataModel.XiToCallAction(MaxBet, _MatchManager.Match_id, false));
    }

    public override void pasterDataResponse(IDictionary response)
    {
        // The base class handles shared messages first. When code is null or 0, this method adds
        // nothing more.
        base.pasterDataResponse(response);
        if (response["code"] == null) {
            return;
        }

        string mid = response["mid"].ToString();
        int returncode = Convert.ToInt32(response["code"].ToString());

        if (returncode == 0)
        {
            return;
        }

        // mid is read from a string, so a value that is not numeric throws here.
        switch (int.Parse(mid))
        {
            case 1106:
                // The same pattern is used for every case: parse inside Task.Run, then make every
                // change to scene objects inside the Enqueue callback.
                Task.Run(() => {
                    int _uid = int.Parse(response["uid"].ToString());
                    UserModel _userJoinCheck = _MatchManager.GetPlayerByUid(_uid);
                    // A uid that matches no seated player is ignored.
                    if (_userJoinCheck == null)
                    {
                       return;
                    }
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        _userJoinCheck.PlayerUI.GetComponent<PokerPlayerControler>().Dealer.SetActive(false);
                    });

                });

                break;
            case 1103:
            case 1117:
                int uidQuit = int.Parse(response["uid"].ToString());
                // Only other players are handled here; the local player's own departure changes
                // nothing in this controller.
                if(uidQuit != BaseGameController.myPlayer.Uid)
                {
                    Task.Run(() => {
                        UnityMainThreadDispatcher.Instance().Enqueue(() =>
                        {
                            UpdateMatchStatus(!_MatchManager.IsPlaying);
                            // Sets that player's hand to card type 101, the same value
                            // updateUIFirstTime gives the local player's hand.
                            _MatchManager.GetPlayerByUid(uidQuit).PlayerUI.GetComponent<PokerPlayerControler>().OnHandCardView.GetComponent<PokerOnhandCardController>().updateTypeCard(101);
                            _MatchManager.GetPlayerByUid(uidQuit).PlayerUI.GetComponent<PokerPlayerControler>().DestroyWInImg();
                        });
                    });
                }
                    
                break;
            case 1112:
                Task.Run(() => {
                    int number = int.Parse(response["a"].ToString());
                    string cards = response["b"].ToString();
                    IList _userList = (IList)response["d"];

                    int curTurnId = int.Parse(response["e"].ToString());

                    IList betMoneyList = (IList)response["k"];

                    // The order matters. The player list is re-sorted and the poker data stored
                    // before any drawing. Old center cards are cleared and every player's UI is
                    // reset before the new cards are dealt. The pot total is reset to 0 last.
                    UnityMainThreadDispatcher.Instance().Enqueue(() => {
                        _MatchManager.MatchNumb = number;
                        _MatchManager.ResortPlayerWithOrder(_userList);
                        _MatchManager.IsPlaying = true;
                        _MatchManager.updateDataPoker(response);
                        // Field l becomes the new MinBet and field m the new MaxBet; both are read
                        // again by checkMyTurn just below.
                        MinBet = long.Parse(response["l"].ToString());
                        MaxBet = long.Parse(response["m"].ToString());
                        UserModel playerTurn = _MatchManager.GetPlayerByUid(curTurnId);
                        resetCardCenter();

                        UpdateMatchStatus(false);

                        for (int i = 0; i < _MatchManager.ListPlayer.Count; i++)
                        {
                            UserModel user = _MatchManager.ListPlayer[i];
                            user.PlayerUI.GetComponent<PokerPlayerControler>().ResetUI();
                            user.PlayerUI.GetComponent<PokerPlayerControler>().PlayerThingking(false);
                            // Card type 0 is set on every hand before dealing; the end-of-match
                            // cleanup uses the same value.
                            user.PlayerUI.GetComponent<PokerPlayerControler>().OnHandCardView.GetComponent<PokerOnhandCardController>().updateTypeCard(0);
                        }

                        UpdateUI(_MatchManager);
                        drawCardGetPokerPoker(cards);
                        updateMatchDetail();
                        
                        // Raising is allowed only when MaxBet > MinBet. For example, MinBet 100
                        // and MaxBet 500 enable the raise button, while 500 and 500 disable it.
                        checkMyTurn(playerTurn, MaxBet > MinBet);
                        updateDealer();
                        updateBetMoney(betMoneyList);
                        updateTotalBet(0, true);

                    });
                });

                break;
            case 1104:
                Task.Run(() => {
                    int currentUserId = int.Parse(response["c"].ToString());
                    int nextUserId = int.Parse(response["k"].ToString());
                    // MinBet and MaxBet are written here on the worker thread and read later, in
                    // the queued callback.
                    MinBet = long.Parse(response["g"].ToString());
                    MaxBet = long.Parse(response["h"].ToString());
                    int betType = int.Parse(response["f"].ToString());
                    bool isFold = bool.Parse(response["m"].ToString());
                    if (currentUserId == BaseGameController.myPlayer.Uid)
                    {
                        // The local player's fold flag is stored, and message 112 checks it before
                        // revealing other players' cards.
                        BaseGameController.myPlayer.IsFold = isFold;
                    }
                    if (isFold)
                    {
                        // A fold replaces the server's bet type with -1 before it is passed to
                        // UpdateBetStatus.
                        betType = -1;
                    }
                    Debug.Log("Type bet bet: " + betType + " Max :" + MaxBet);
                    long reMoney = long.Parse(response["e"].ToString());
                    long betMoney = long.Parse(response["d"].ToString());
                    
                    UserModel player = _MatchManager.GetPlayerByUid(currentUserId);
                    // The model's Money and MoneyBet are updated off the main thread; the player
                    // widget is refreshed from them in the callback.
                    player.Money = reMoney;
                    player.MoneyBet = betMoney;
                    UserModel playerTurn = _MatchManager.GetPlayerByUid(nextUserId);

                    UnityMainThreadDispatcher.Instance().Enqueue(() => {
                        checkMyTurn(playerTurn, MaxBet > MinBet);
                        player.PlayerUI.GetComponent<PokerPlayerControler>().UpdateData(player);
                        player.PlayerUI.GetComponent<PokerPlayerControler>().UpdateBetStatus(betType);
                        // Chips fly from the acting player to the pot.
                        moveChip(player.PlayerUI, TotalBet);
                        if (currentUserId == BaseGameController.myPlayer.Uid)
                        {
                            // When the local player has acted, the raise popup is closed.
                            ToPopUp.SetActive(false);
                        }
                    });
                });
                break;
            case 112:
                Task.Run(() => {
                    // Set right away so that UpdatePlayerEndMatch, four seconds later, can tell
                    // whether a new hand has started in the meantime.
                    _MatchManager.IsPlaying = false;

                    long potMoney = long.Parse(response["k"].ToString());
                    IList _endListUser = (IList)response["h"];

                    for (int i = 0; i < _endListUser.Count; i++)
                    {
                       
                        // A new model is created in each iteration, so each queued callback
                        // captures its own player's result.
                        PokerEndModel _endUserData = new PokerEndModel();
                        _endUserData.PasterDataMatchEnd((IDictionary)_endListUser[i]);
                        // One callback is queued per result, so the popup, button and pot resets
                        // below run once for each entry.
                        UnityMainThreadDispatcher.Instance().Enqueue(() =>
                        {
                            
                            ToPopUp.SetActive(false);
                            checkMyTurn(null, false);
                            updateTotalBet(potMoney, true);
                            UserModel player = _MatchManager.GetPlayerByUid(_endUserData.Uid);
                            if (player != null)
                            {
                                if(_endUserData.Uid == BaseGameController.myPlayer.Uid)
                                {
                                    // The shared local player record gets the new cash as well as
                                    // the seat's model.
                                    BaseGameController.myPlayer.Money = _endUserData.Cash;
                                }
                                player.PlayerUI.GetComponent<PokerPlayerControler>().PlayerThingking(false);
                                player.Money = _endUserData.Cash;
                                player.IsOutGame = _endUserData.OutGame;
                                player.PlayerUI.GetComponent<PokerPlayerControler>().UpdateData(player);
                                player.PlayerUI.GetComponent<PokerPlayerControler>().EndgamePokerStatus(_endUserData);
                                // Cards are revealed only when neither this player nor the local
                                // player has folded. The local player's own hand is never
                                // re-opened.
                                if (!_endUserData.IsFold && !BaseGameController.myPlayer.IsFold)
                                {
                                    if (_endUserData.Uid != BaseGameController.myPlayer.Uid) {
                                        player.PlayerUI.GetComponent<PokerPlayerControler>().OnHandCardView.GetComponent<PokerOnhandCardController>().OpenCardEndGame(_endUserData.CardPlayer);
                                    }
                                    if (_endUserData.WinMoney > 0)
                                    {
                                        // A winner's hand and the shared cards get the
                                        // winning-card highlight from _endUserData.cards, and
                                        // chips move from the pot to that player.
                                        player.PlayerUI.GetComponent<PokerPlayerControler>().OnHandCardView.GetComponent<PokerOnhandCardController>().updateCardPokerEndMatch(_endUserData.CardPlayer, _endUserData.cards, false, false);
                                        GeneralCard.GetComponent<PokerOnhandCardController>().updateCardPokerEndMatch(_MatchManager.pokerComponent.GeneralCard, _endUserData.cards, false, true);
                                        moveChip(TotalBet, player.PlayerUI);
                                    }
                                    else
                                    {
                                        // Players who did not win are passed "-1#-1" and true
                                        // instead of a winning-card list.
                                        player.PlayerUI.GetComponent<PokerPlayerControler>().OnHandCardView.GetComponent<PokerOnhandCardController>().updateCardPokerEndMatch(_endUserData.CardPlayer, "-1#-1", true, false);
                                    }
                                    Debug.Log("Type bet bet end: " + _endUserData.CardType);
                                    player.PlayerUI.GetComponent<PokerPlayerControler>().OnHandCardView.GetComponent<PokerOnhandCardController>().updateTypeCard(_endUserData.CardType);
                                }
                            }
                        });
                    }

                    // Queued after every per-player callback, so pokerComponent is reset only
                    // after each result has used its GeneralCard.
                    UnityMainThreadDispatcher.Instance().Enqueue(() => {
                        _MatchManager.pokerComponent.reset();
                        StartCoroutine(UpdatePlayerEndMatch());
                        StartCoroutine(ResetMatchUI());
                        // Resets the button label that checkMyTurn may have changed to show the
                        // call amount.
                        BtnXemBai.GetComponentInChildren<Text>().text = "Xem Bài";
                    });
                });
                break;
            case 2003:
                Task.Run(() => {
                    string cards = response["b"].ToString();
                    // The new card is stored in pokerComponent on the worker thread, before the
                    // animation starts.
                    _MatchManager.pokerComponent.addCard(cards);
                    int turnUid = int.Parse(response["c"].ToString());

                    MinBet = long.Parse(response["e"].ToString());
                    MaxBet = long.Parse(response["f"].ToString());

                    long totalBet = long.Parse(response["g"].ToString());

                    UserModel playerTurn = _MatchManager.GetPlayerByUid(turnUid);

                    UnityMainThreadDispatcher.Instance().Enqueue(() => {
                        GeneralCard.GetComponent<PokerOnhandCardController>().PokerAddNewCard(CenterCard, cards, 1);
                        UpdateMyPlayerStatus(_MatchManager);
                        checkMyTurn(playerTurn, MaxBet > MinBet);
                        // A new betting round starts: per-player bet views are emptied, the pot
                        // total from field g is shown, and each player's bet type is reset.
                        resetRoundBetView();
                        updateTotalBet(totalBet, true);
                        ResetBetTypeWithRound();
                    });
                });

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The local player is dealt the real card string with 1.1f and 0f. Every other seat gets the
    /// face-down "-1#-1" with 0.6f and 10f.
    /// </summary>
    private void drawCardGetPokerPoker(string Cards)
    {
        for (int i = 0; i < _MatchManager.ListPlayer.Count; i++)
        {
            UserModel _user = _MatchManager.ListPlayer[i];
            if (_user.Uid == BaseGameController.myPlayer.Uid)
            {
                _user.PlayerUI.GetComponent<PokerPlayerControler>().OnHandCardView.GetComponent<PokerOnhandCardController>().DrawCardBacayDealer(CenterCard, Cards, 1.1f, false, 0f);
            }
            else
            {
                _user.PlayerUI.GetComponent<PokerPlayerControler>().OnHandCardView.GetComponent<PokerOnhandCardController>().DrawCardBacayDealer(CenterCard, "-1#-1", 0.6f, false, 10f);
            }
        }
    }

    /// <summary>
    /// The card objects and ListCard are cleared together so the controller's list stays in step
    /// with the scene. A null GeneralCard is skipped.
    /// </summary>
    private void resetCardCenter()
    {
        if (GeneralCard!= null)
        {
            foreach (Transform child in GeneralCard.transform)
            {
                GameObject.Destroy(child.gameObject);
            }
            GeneralCard.GetComponent<PokerOnhandCardController>().ListCard.Clear();
        }
    }

    /// <summary>
    /// A null user, as at match end, disables all four buttons and hides the popup. Otherwise only
    /// the turn player shows the thinking indicator, and only the local player's turn enables the
    /// buttons.
    /// </summary>
    private void checkMyTurn(UserModel user, bool isTo)
    {
        if (user == null) {
            BtnXemBai.GetComponent<Button>().interactable = false;
            BtnTo.GetComponent<Button>().interactable = false;
            BtnAllIn.GetComponent<Button>().interactable = false;
            BtnUpBo.GetComponent<Button>().interactable = false;
            ToPopUp.SetActive(false);
            return;
        }

        for (int i = 0; i < _MatchManager.ListPlayer.Count; i++)
        {
            UserModel _player = _MatchManager.ListPlayer[i];
            _player.PlayerUI.GetComponent<PokerPlayerControler>().PlayerThingking(_player.Uid == user.Uid);
        }

        if (user.Uid == BaseGameController.myPlayer.Uid)
        {
            BtnXemBai.GetComponent<Button>().interactable = true;
            BtnTo.GetComponent<Button>().interactable = isTo;
            BtnAllIn.GetComponent<Button>().interactable = true;
            BtnUpBo.GetComponent<Button>().interactable = true;
            // A positive MinBet shows the amount to call, for example MinBet 2000 gives "THEO "
            // plus the formatted 2000. Otherwise the label is reset.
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
            BtnAllIn.GetComponent<Button>().interactable = false;
            BtnUpBo.GetComponent<Button>().interactable = false;
        }
    }

    /// <summary>
    /// Creates and resets pokerComponent if none exists yet. Then it hides every marker and shows
    /// D, SB or BB. If one uid matches two roles, the later check wins: a player who is both dealer
    /// and SB shows "SB".
    /// </summary>
    private void updateDealer()
    {
        if (_MatchManager.pokerComponent == null)
        {

            _MatchManager.pokerComponent = new PokerComponent();
            _MatchManager.pokerComponent.reset();
        }
        
        foreach (UserModel _user in _MatchManager.ListPlayer)
        {
            _user.PlayerUI.GetComponent<PokerPlayerControler>().Dealer.SetActive(false);
            if (_user.Uid == _MatchManager.pokerComponent.DealerId)
            {
                _user.PlayerUI.GetComponent<PokerPlayerControler>().Dealer.SetActive(true);
                _user.PlayerUI.GetComponent<PokerPlayerControler>().Dealer.GetComponent<DealerPokerControler>().updateText("D");
            }

            if (_user.Uid == _MatchManager.pokerComponent.SBId)
            {
                _user.PlayerUI.GetComponent<PokerPlayerControler>().Dealer.SetActive(true);
                _user.PlayerUI.GetComponent<PokerPlayerControler>().Dealer.GetComponent<DealerPokerControler>().updateText("SB");
            }

            if (_user.Uid == _MatchManager.pokerComponent.BBId)
            {
                _user.PlayerUI.GetComponent<PokerPlayerControler>().Dealer.SetActive(true);
                _user.PlayerUI.GetComponent<PokerPlayerControler>().Dealer.GetComponent<DealerPokerControler>().updateText("BB");
            }
        }
    }

    /// <summary>
    /// Each entry gives a uid under "3", money under "n" and round bet under "i", and each uid is
    /// expected to match a seated player.
    /// </summary>
    private void updateBetMoney(IList betMoneyList)
    {
        for (int i = 0; i < betMoneyList.Count; i++)
        {
            IDictionary _userData = (IDictionary)betMoneyList[i];
            int _uid = int.Parse(_userData["3"].ToString());
            UserModel _user = _MatchManager.GetPlayerByUid(_uid);
            _user.Money = long.Parse(_userData["n"].ToString());
            _user.MoneyBet = long.Parse(_userData["i"].ToString());
            _user.PlayerUI.GetComponent<PokerPlayerControler>().UpdateData(_user);
        }
    }

    /// <summary>
    /// Hides every player's bet view and sets it back to 0 for the next betting round.
    /// </summary>
    private void resetRoundBetView()
    {
        for (int i = 0; i < _MatchManager.ListPlayer.Count; i++)
        {
            _MatchManager.ListPlayer[i].PlayerUI.GetComponent<PokerPlayerControler>().BetView.SetActive(false);
            _MatchManager.ListPlayer[i].PlayerUI.GetComponent<PokerPlayerControler>().BetView.GetComponent<BetViewComponent>().UpdateBetMoney(0);
        }
    }

    private void updateTotalBet(long money, bool isActive)
    {
        TotalBet.SetActive(isActive);
        // The text is always rewritten, even when isActive hides the total.
        TotalBet.GetComponentInChildren<Text>().text = "Tổng: " + MPHelper.FormatMoney(money);
    }

    private IEnumerator updateUIFirstTime()
    {
        // Yields one frame at a time until the base controller reports that loading has finished.
        while (!isFinishLoad)
        {
            yield return false;
        }
        // Rebuilds a hand already in progress from the stored poker data: pot, markers, shared
        // cards, local hand, turn indicator and bet limits.
        if (_MatchManager.IsPlaying)
        {
            PokerComponent pokerData = _MatchManager.pokerComponent;
            updateTotalBet(pokerData.TotalBet, true);
            updateDealer();

            GeneralCard.GetComponent<PokerOnhandCardController>().PokerAddNewCard(CenterCard, pokerData.GeneralCard, 1);

            UserModel _myPlayer = _MatchManager.GetPlayerByUid(BaseGameController.myPlayer.Uid);
            if (_myPlayer.Cards != null)
            {
                drawCardGetPokerPoker(_myPlayer.Cards);
            }
            
            // The turn player is highlighted only when curTurnId is positive and belongs to a
            // seated player.
            if (_MatchManager.curTurnId > 0 && _MatchManager.GetPlayerByUid(_MatchManager.curTurnId) != null)
            {
                _MatchManager.GetPlayerByUid(_MatchManager.curTurnId).PlayerUI.GetComponent<PokerPlayerControler>().PlayerThingking(true);
            }
            
            MinBet = pokerData.MinOnBet;
            MaxBet = pokerData.MaxOnBet;

        }
        else
        {
            updateTotalBet(0, false);
            updateDealer();
        }

        // Messages that arrived before loading finished are replayed here in arrival order, so
        // they apply on top of the restored state.
        if (listRespone.Count > 0)
        {
            for (int i = 0; i < listRespone.Count; i++)
            {
                pasterDataResponse(listRespone[i]);
            }
        }

        UpdateMatchStatus(!_MatchManager.IsPlaying);

        // The local player's hand gets card type 101 once restore and replay are done.
        _MatchManager.GetPlayerByUid(BaseGameController.myPlayer.Uid).PlayerUI.GetComponent<PokerPlayerControler>().OnHandCardView.GetComponent<PokerOnhandCardController>().updateTypeCard(101);

    }

    private void ResetBetTypeWithRound()
    {
        for (int i = 0; i < _MatchManager.ListPlayer.Count; i++)
        {
            UserModel _user = _MatchManager.ListPlayer[i];
            // Called at each new betting round so the previous round's bet type is no longer
            // shown.
            _user.PlayerUI.GetComponent<PokerPlayerControler>().resetBetType();
        }
    }

    public IEnumerator UpdatePlayerEndMatch()
    {
        // The end-of-match results stay on screen for four seconds before the table is cleared.
        yield return new WaitForSeconds(4f);
        // If message 1112 has already started a new hand, the cleanup is skipped so it does not
        // erase the new deal.
        if (!_MatchManager.IsPlaying)
        {
            UnityMainThreadDispatcher.Instance().Enqueue(() => {
                resetCardCenter();
                if (_MatchManager.pokerComponent != null)
                {
                    _MatchManager.pokerComponent.reset();
                }
                
                for (int i = 0; i < _MatchManager.ListPlayer.Count; i++)
                {
                    UserModel user = _MatchManager.ListPlayer[i];
                    user.PlayerUI.GetComponent<PokerPlayerControler>().OnHandCardView.GetComponent<PokerOnhandCardController>().updateTypeCard(0);
                }
                
                UpdateUI(_MatchManager);
                updateMatchDetail();
                updateDealer();
                // The pot display is set to 0 and hidden until the next hand.
                updateTotalBet(0, false);

                UpdateMatchStatus(true);
            });
        }

        // UpdatePlayerEnd is started whether or not the table was cleared.
        StartCoroutine(UpdatePlayerEnd());
    }

    private void UpdateMatchStatus(bool show)
    {
        // Passing false clears the text. Passing true shows one message when more than one player
        // is seated and a different one otherwise.
        if (!show)
        {
            MatchStatus.text = string.Empty;
            return;
        }
        int _numberPlayer = _MatchManager.ListPlayer.Count;
        string _txt = string.Empty;
        if (_numberPlayer > 1)
        {
            _txt = "CHỜ VÁN MỚI BẮT ĐẦU.";
        }
        else
        {
            _txt = "ĐỢI NGƯỜI CHƠI.";
        }
        MatchStatus.text = _txt;
    }

    
}
