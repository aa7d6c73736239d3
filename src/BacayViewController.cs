/*
 * Drives the table view for a three-card betting game: it turns server responses into model and UI
 * updates, and turns the player's bet buttons into requests sent through UDPConnection.
 * pasterDataResponse picks a branch from the "mid" field. Most branches parse the payload on a
 * background task, update _MatchManager and the player models there, then queue the UI work on
 * UnityMainThreadDispatcher so it runs on Unity's main thread. myCard, MinBet, MaxBet and
 * isFinishUpdateEndMatch are shared between these handlers and the button actions.
 * updateUIFirstTime replays responses buffered before loading finished, then restores the view of
 * a match already in progress.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.Events;

public class BacayViewController : BaseGamePlayController<BacayPlayControler>
{
    /// <summary>
    /// Holds the local player's card string. It is set from key "11" at match start, or from
    /// XitoComponent when rejoining. drawCardGetPokerBacay and the call handler reveal it, and the
    /// end-of-match handler clears it to empty.
    /// </summary>
    string myCard
    {
        get;
        set;
    }

    /// <summary>
    /// Serialized bet bounds, overwritten from keys "28" and "29" at match start. MinBet is also
    /// reset from _MatchManager.MinBet when rejoining a running match. The all-in actions send
    /// MaxBet and the up-bet action sends MinBet.
    /// </summary>
    [SerializeField]
    private long MinBet;
    [SerializeField]
    private long MaxBet;

    [SerializeField]
    private GameObject ToPopUp;
    [SerializeField]
    private GameObject WinOwner;
    [SerializeField]
    private GameObject TimerPlay;

    [SerializeField]
    Text Message;
    [SerializeField]
    Text MatchStatus;

    /// <summary>
    /// Set to false when a match starts. It returns to true only inside UpdatePlayerEndMatch, five
    /// seconds after the end-of-match response. BackAction does nothing while it is false, so
    /// leaving is refused for a whole match and its results.
    /// </summary>
    bool isFinishUpdateEndMatch = true;

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        // The coroutine runs after base.Start and waits for isFinishLoad before it replays
        // buffered responses.
        StartCoroutine(updateUIFirstTime());
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }
    public override void BackAction()
    {
        // Refused during a match and its results window; see isFinishUpdateEndMatch.
        if (!isFinishUpdateEndMatch)
            return;
        // A new confirmation popup is built on each press; QuitMatch runs only when the dialog's
        // first button is clicked.
        GameObject popup = GameObject.Instantiate(GameUIInstance.GetPopup());
        popup.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().setNotificationText("Bạn có muốn thoát game không?");
        popup.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().showDialog(true);

        Button okDialog = popup.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().btn1.GetComponent<Button>();
        okDialog.onClick.AddListener(delegate {

            QuitMatch();

        });
    }


    // 27 BTN
    public void ViewCardAction()
    {
        // Each bet action below is ignored unless the match manager reports a running match.
        if (!_MatchManager.IsPlaying)
            return;
        showProgressLoadingIngame("Xem bài...");
        // Viewing cards goes out as the same call request, with an amount of 0 and the last flag
        // false.
        UDPConnection.getInstance().sendRequest(RequestDataModel.XiToCallAction(0, _MatchManager.Match_id, false));

    }

    // 26 BTN
    public void ToAction()
    {
        if (!_MatchManager.IsPlaying)
            return;
        ToPopUp.SetActive(true);
        BetCallController objectTo = ToPopUp.GetComponent<BetCallController>();
        // Opens the bet popup and gives it this view's bounds plus the table minimum;
        // CallPopupAction later reads the chosen amount back as Curbet.
        objectTo.setBetValue(MinBet, MaxBet, _MatchManager.MinBet);
    }

    // 26 POPUP BTN
    public void CallPopupAction()
    {
        if (!_MatchManager.IsPlaying)
            return;
        showProgressLoadingIngame("Tố");
        // Sends whatever amount the popup's BetCallController holds as Curbet at the moment of the
        // click.
        BetCallController objectTo = ToPopUp.GetComponent<BetCallController>();
        ToPopUp.SetActive(false);
        UDPConnection.getInstance().sendRequest(RequestDataModel.XiToCallAction(objectTo.Curbet, _MatchManager.Match_id, false));

    }

    // 26 POPUP BTN
    public void CallAllInPopupAction()
    {
        if (!_MatchManager.IsPlaying)
            return;
        showProgressLoadingIngame("Tố Hết");
        ToPopUp.SetActive(false);
        // All-in from the popup and all-in from the main button send the same request, with MaxBet
        // as the amount.
        UDPConnection.getInstance().sendRequest(RequestDataModel.XiToCallAction(MaxBet, _MatchManager.Match_id, false));
    }

    // 27BTN
    public void ALlInAction()
    {
        if (!_MatchManager.IsPlaying)
            return;
        showProgressLoadingIngame("Tố Hết");

        // Closes the popup only if it is open, because this button can be pressed with or without
        // it.
        if (ToPopUp.activeSelf)
            ToPopUp.SetActive(false);

        UDPConnection.getInstance().sendRequest(RequestDataModel.XiToCallAction(MaxBet, _MatchManager.Match_id, false));
    }

    // 25 BTN
    public void UpboAction()
    {
        if (!_MatchManager.IsPlaying)
            return;
        // Unlike the other actions, this one sends true as the last flag, with MinBet as the
        // amount, and it shows no loading indicator.
        UDPConnection.getInstance().sendRequest(RequestDataModel.XiToCallAction(MinBet, _MatchManager.Match_id, true));
    }

    /// <summary>
    /// The base class handles every response first. Here a response is ignored when "code" is
    /// missing or parses to 0; otherwise "mid" selects a branch, and ids with no case have no
    /// effect here.
    /// </summary>
    public override void pasterDataResponse(IDictionary response)
    {
        base.pasterDataResponse(response);
        if (response["code"] == null)
        {
            return;
        }
        string mid = response["mid"].ToString();
        int codeStatus = System.Convert.ToInt32(response["code"].ToString());

        if (codeStatus == 0)
        {
            return;
        }

        switch (int.Parse(mid))
        {
            case 1117:
            case 1103:
                // Both ids share this branch. When the uid belongs to another player, the dealer
                // switches to newOwner and the redraw is queued on the main thread. A response
                // carrying the local player's uid changes nothing here.
                int uid = int.Parse(response["uid"].ToString());
                if (uid != BaseGameController.myPlayer.Uid)
                {
                    int newDealer = int.Parse(response["newOwner"].ToString());
                    changeDealer(_MatchManager.OwnerID, newDealer);
                    BeardedManStudios.Threading.Task.Run(() =>
                    {
                        UnityMainThreadDispatcher.Instance().Enqueue(() =>
                        {
                            UpdateUI(_MatchManager);
                            checkDealer();
                        });
                    }, 0);
                }
                break;
            case 1112:
                BeardedManStudios.Threading.Task.Run(() =>
                {
                    isFinishUpdateEndMatch = false;
                    // Model state is filled on the background task. Key "11" carries the local
                    // player's cards, which are kept in myCard for the deal animation queued
                    // below.
                    _MatchManager.MatchNumb = int.Parse(response["matchNum"].ToString());
                    string playerCard = response["11"].ToString();
                    myCard = playerCard;

                    IList listUserIngame = (IList)response["order"];
                    _MatchManager.ResortPlayerWithOrder(listUserIngame);
                    _MatchManager.IsPlaying = true;
                    _MatchManager.curTurnId = int.Parse(response["uid"].ToString());
                    MinBet = long.Parse(response["28"].ToString());
                    MaxBet = long.Parse(response["29"].ToString());
                    // Each player's money and bet, under key "33", is written to the models before
                    // the UI is refreshed.
                    IList betMoneyList = (IList)response["33"];
                    updateBetMoney(betMoneyList);

                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        // Status 1 starts the 15-second countdown. checkMyTurn enables the bet
                        // buttons for myPlayer, then checkDealer disables them again if the local
                        // player is the dealer, so this call order decides the final button state.
                        UpdateMatchStatus(1);
                        UpdateMessage(string.Empty);
                        UpdateUI(_MatchManager);

                        updateMatchDetail();
                        drawCardGetPokerBacay();
                        checkMyTurn(myPlayer);
                        checkDealer();
                    });
                }, 0);
                break;
            case 1104:
                BeardedManStudios.Threading.Task.Run(() =>
                {
                    // Keys "3", "2", "23" and "25" give the acting player's uid, money, bet and
                    // bet type.
                    int currentUserId = int.Parse(response["3"].ToString());
                    int betType = int.Parse(response["25"].ToString());
                    Debug.Log("Type bet bet: " + betType);
                    Int64 currentUserMoney = Int64.Parse(response["2"].ToString());
                    Int64 currentUserMoneyBet = Int64.Parse(response["23"].ToString());
                    UserModel player = _MatchManager.GetPlayerByUid(currentUserId);
                    player.Money = currentUserMoney;
                    player.MoneyBet = currentUserMoneyBet;

                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        player.PlayerUI.GetComponent<BacayPlayControler>().UpdateData(player);
                        player.PlayerUI.GetComponent<BacayPlayControler>().UpdateBetStatus(betType);
                        player.PlayerUI.GetComponent<BacayPlayControler>().PlayerThingking(false);

                        // After the local player's own bet, all four bet buttons are disabled and
                        // the held cards in myCard are turned face up.
                        if (currentUserId == BaseGameController.myPlayer.Uid)
                        {
                            checkMyTurn(null);
                            player.PlayerUI.GetComponent<BacayPlayControler>().OnHandCardView.GetComponent<PokerOnhandCardController>()
                            .OpenCardBacayWhenCall(myCard, 0.07f);

                        }

                    });
                }, 0);
                break;
            //------------------------ ending match           
            case 1114:
                Debug.Log("chia bài cho mình end match");
                BeardedManStudios.Threading.Task.Run(() =>
                {
                    // Match state is cleared first. The first loop counts winners and copies the
                    // local player's cash, so countPlayerWIn is final before any per-player UI
                    // lambda reads it.
                    myCard = string.Empty;
                    _MatchManager.IsPlaying = false;
                    int newOwner = int.Parse(response["newOwner"].ToString());
                    string msg = response["msg"].ToString();
                    IList listEndData = (IList)response["33"];
                    List<BacayEndModel> endMatchData = new List<BacayEndModel>();
                    int countPlayerWIn = 0;
                    for (int i = 0; i < listEndData.Count; i++)
                    {
                        BacayEndModel usermodel = new BacayEndModel();
                        usermodel.PasterDataMatchEnd((IDictionary)listEndData[i]);
                        endMatchData.Add(usermodel);

                        // Example: with end results of +50, -20 and 0, countPlayerWIn is 1, and
                        // every row's status is drawn with 1 winner out of 3.
                        if (usermodel.WinMoney > 0)
                            countPlayerWIn++;
                        if (usermodel.Uid == BaseGameController.myPlayer.Uid)
                            BaseGameController.myPlayer.Money = usermodel.Cash;
                    }
                    for (int i = 0; i < endMatchData.Count; i++)
                    {
                        // Copied into a variable local to the loop body, so each queued lambda
                        // captures its own entry and not the shared index.
                        BacayEndModel _endUserData = endMatchData[i];
                        UnityMainThreadDispatcher.Instance().Enqueue(() =>
                        {
                            // The popup, message and status are reset inside every queued lambda,
                            // so these steps repeat once per player with the same values.
                            ToPopUp.SetActive(false);
                            UpdateMessage(msg);
                            UpdateMatchStatus(2);

                            UserModel _ingamePlayer = _MatchManager.GetPlayerByUid(_endUserData.Uid);
                            _ingamePlayer.PlayerUI.GetComponent<BacayPlayControler>().PlayerThingking(false);
                            _ingamePlayer.Money = _endUserData.Cash;
                            _ingamePlayer.IsOutGame = _endUserData.OutGame;
                            _ingamePlayer.MoneyBet = 0;
                            _ingamePlayer.PlayerUI.GetComponent<BacayPlayControler>().UpdateData(_ingamePlayer);
                            _ingamePlayer.PlayerUI.GetComponent<BacayPlayControler>().EndgameBacayStatus(_endUserData, _MatchManager.OwnerID, countPlayerWIn, endMatchData.Count);
                            // Only the local player's row gets the own-hand reveal and the win
                            // banner; every other row gets the scaled reveal.
                            if (_ingamePlayer.Uid == BaseGameController.myPlayer.Uid)
                            {
                                _ingamePlayer.PlayerUI.GetComponent<BacayPlayControler>().OnHandCardView.GetComponent<PokerOnhandCardController>()
                                .OpenCardBacayEndGame(_endUserData.cards, 0.8f);

                                updateUIWinMyplayer(_endUserData.WinMoney, -1);
                            }
                            else
                            {
                                _ingamePlayer.PlayerUI.GetComponent<BacayPlayControler>().OnHandCardView.GetComponent<PokerOnhandCardController>()
                                .OpenCardEndGameScale(_endUserData.cards, 1.9f);
                            }

                            _ingamePlayer.Ready = false;
                            // sound thang thua
                            if (_endUserData.Uid == BaseGameController.myPlayer.Uid)
                            {
                                BaseGameController.myPlayer.Money = _endUserData.Cash;
                                if (_endUserData.WinMoney > 0)
                                {
                                    MPSoundManager.getInstance().PlaySound("thangroi");
                                }
                                else if (_endUserData.WinMoney < 0)
                                {
                                    MPSoundManager.getInstance().PlaySound("thua");
                                }
                            }

                        });
                    }

                    // This lambda is queued after all the per-player lambdas, so the follow-up
                    // coroutines start once every result is drawn. UpdatePlayerEndMatch applies
                    // newOwner after five seconds.
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        StartCoroutine(UpdatePlayerEndMatch(newOwner));
                        StartCoroutine(ResetMatchUI());
                        StartCoroutine(UpdatePlayerEnd());
                    });
                }, 0);
                break;

            case 2002:
                BeardedManStudios.Threading.Task.Run(() =>
                {
                    // Sets the new owner on myPlayer and on each listed player directly, without
                    // changeDealer. It then deals the "33" card list on the main thread and clears
                    // the table two seconds later.
                    int newOwner = int.Parse(response["ownerId"].ToString());
                    _MatchManager.OwnerID = newOwner;
                    BaseGameController.myPlayer.Owner = (BaseGameController.myPlayer.Uid == newOwner);
                    for (int i = 0; i < _MatchManager.ListPlayer.Count; i++)
                    {
                        _MatchManager.ListPlayer[i].Owner = (_MatchManager.ListPlayer[i].Uid == newOwner);
                    }

                    IList _listPlayerCard = (IList)response["33"];

                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        ChiaBaiTImChuong(_listPlayerCard);
                        StartCoroutine(UpdatePlayerChangeDealer());
                    });
                }, 0);
                break;
        }
    }

    /// <summary>
    /// Each entry must carry "uid", "30" (money) and "23" (bet). The method runs on the background
    /// task, so it touches only models and no UI.
    /// </summary>
    void updateBetMoney(IList betMoneyList)
    {
        for (int i = 0; i < betMoneyList.Count; i++)
        {
            IDictionary data = (IDictionary)betMoneyList[i];
            int playerId = int.Parse(data["uid"].ToString());
            UserModel player = _MatchManager.GetPlayerByUid(playerId);

            player.Money = Int64.Parse(data["30"].ToString());
            player.MoneyBet = Int64.Parse(data["23"].ToString());
        }
    }

    /// <summary>
    /// Hides the ready and start buttons. Then, for each entry, it deals one blind card from
    /// CenterCard to that player and reveals the card string under key "21".
    /// </summary>
    private void ChiaBaiTImChuong(IList _listPlayerCard)
    {

        BtnReady.SetActive(false);
        BtnStart.SetActive(false);

        for (int i = 0; i < _listPlayerCard.Count; i++)
        {
            IDictionary data = (IDictionary)_listPlayerCard[i];

            int playerId = int.Parse(data["uid"].ToString());

            string playercard = data["21"].ToString();
            UserModel player = _MatchManager.GetPlayerByUid(playerId);
            player.Ready = false;

            player.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<PokerOnhandCardController>()
                .DrawBaCayBlindCard(CenterCard, 1, 1f);

            player.PlayerUI.GetComponent<BacayPlayControler>().OnHandCardView.GetComponent<PokerOnhandCardController>()
                .OpenCardEndGame(playercard);
        }
    }

    /// <summary>
    /// Resets every seat, marks it as thinking, plays the card sound, then deals to each seat. Only
    /// a local player who is also owner gets myCard face up at once. Every other seat, including
    /// the local player when not dealer, gets the "-1#-1#-1" placeholder with 10f as the last
    /// argument instead of 0f.
    /// </summary>
    public void drawCardGetPokerBacay()
    {
        for (int i = 0; i < _MatchManager.ListPlayer.Count; i++)
        {
            _MatchManager.ListPlayer[i].PlayerUI.GetComponent<IngamePlayerController>().ResetUI();
            _MatchManager.ListPlayer[i].PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(true);
        }

        MPSoundManager.getInstance().PlaySound("cardPlace1", 3, 0.1f);

        for (int i = 0; i < _MatchManager.ListPlayer.Count; i++)
        {
            UserModel player = _MatchManager.ListPlayer[i];

            if (player.Uid == BaseGameController.myPlayer.Uid && player.Owner)
            {
                player.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<PokerOnhandCardController>()
                .DrawCardBacayDealer(CenterCard, myCard, 0.07f, true, 0f);
            }
            else
            {
                player.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<PokerOnhandCardController>()
                .DrawCardBacayDealer(CenterCard, "-1#-1#-1", 0.5f, false, 10f);
            }
        }
    }

    /// <summary>
    /// update message in game
    /// </summary>
    void UpdateMessage(string msg)
    {
        Message.text = msg;
    }

    /// <summary>
    /// update match status in game
    /// </summary>
    void UpdateMatchStatus(int matchStatus)
    {
        // A value of 0 clears the label and hides the timer. A value of 1 shows the betting label
        // and a 15-second countdown. A value of 2 shows the result label with the timer hidden.
        // Any other value leaves the label empty.
        string status = string.Empty;
        switch (matchStatus)
        {
            case 0:
                status = string.Empty;
                TimerPlay.SetActive(false);
                break;
            case 1:
                status = "ĐẶT CƯỢC";
                TimerPlay.SetActive(true);
                TimerPlay.GetComponent<CounterLabel>().CounterToGameStart(15);
                break;
            case 2:
                status = "KẾT QUẢ";
                TimerPlay.SetActive(false);
                break;
        }
        MatchStatus.text = status;
    }

    /// <summary>
    /// A null user disables all four bet buttons; otherwise the buttons are enabled only when user
    /// is the local player.
    /// </summary>
    void checkMyTurn(UserModel user)
    {
        if (user == null)
        {
            BtnXemBai.GetComponent<Button>().interactable = false;
            BtnTo.GetComponent<Button>().interactable = false;
            BtnAllIn.GetComponent<Button>().interactable = false;
            BtnUpBo.GetComponent<Button>().interactable = false;
            return;
        }
        if (user.Uid == myPlayer.Uid)
        {
            BtnXemBai.GetComponent<Button>().interactable = true;
            BtnTo.GetComponent<Button>().interactable = true;
            BtnAllIn.GetComponent<Button>().interactable = true;
            BtnUpBo.GetComponent<Button>().interactable = true;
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
    /// Returns without change if no player matches OwnerID. When the local player is dealer, the
    /// bet buttons are disabled. Whenever a dealer is found, its thinking indicator is cleared.
    /// </summary>
    void checkDealer()
    {
        UserModel dealer = _MatchManager.GetPlayerByUid(_MatchManager.OwnerID);
        if (dealer == null)
            return;

        if (dealer.Uid == myPlayer.Uid)
        {
            BtnXemBai.GetComponent<Button>().interactable = false;
            BtnTo.GetComponent<Button>().interactable = false;
            BtnAllIn.GetComponent<Button>().interactable = false;
            BtnUpBo.GetComponent<Button>().interactable = false;
        }
        dealer.PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(false);
    }

    public IEnumerator UpdatePlayerChangeDealer()
    {
        // Waits two seconds so the dealt cards stay visible before the seats are reset and the
        // view is redrawn.
        yield return new WaitForSeconds(2);
        UpdateMessage(string.Empty);
        for (int i = 0; i < _MatchManager.ListPlayer.Count; i++)
        {
            _MatchManager.ListPlayer[i].PlayerUI.GetComponent<IngamePlayerController>().ResetUI();
        }
        UpdateUI(_MatchManager);
    }

    public IEnumerator UpdatePlayerEndMatch(int ownerId)
    {
        // After five seconds the exit guard is lifted. Then the pending dealer change, the status
        // reset and the banner hide are queued on the main thread.
        yield return new WaitForSeconds(5);
        isFinishUpdateEndMatch = true;
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            changeDealer(_MatchManager.OwnerID, ownerId);
            UpdateUI(_MatchManager);
            UpdateMatchStatus(0);
            UpdateMessage(string.Empty);

            // A money value of -1 is not above 0, so updateUIWinMyplayer hides the banner.
            updateUIWinMyplayer(-1, -1);
        });
    }


    private IEnumerator updateUIFirstTime()
    {
        // Yields each frame until the base controller finishes loading, then replays the responses
        // that arrived meanwhile through pasterDataResponse, in order.
        while (!isFinishLoad)
        {
            yield return false;
        }
        if (listRespone.Count > 0)
        {
            for (int i = 0; i < listRespone.Count; i++)
            {
                pasterDataResponse(listRespone[i]);
            }
        }
        // Rejoining a running match. A player who has bet more than MinBet, or who is owner, is
        // shown as done: cards face up if known and buttons disabled. Otherwise the player is
        // shown as still to act, with three blind cards and buttons enabled. Observers are
        // skipped.
        if (_MatchManager.IsPlaying)
        {
            UpdateMatchStatus(1);
            MinBet = _MatchManager.MinBet;
            UserModel myPlay = _MatchManager.GetPlayerByUid(BaseGameController.myPlayer.Uid);
            if (myPlay != null && !myPlay.IsObserve)
            {
                if (_MatchManager.XitoComponent != null && _MatchManager.XitoComponent.cards != null)
                {
                    myCard = _MatchManager.XitoComponent.cards;
                }
                // With MinBet 100, a bet of exactly 100 counts as not yet acted, because the test
                // is strictly greater.
                if (myPlay.MoneyBet > MinBet || myPlay.Owner)
                {
                    myPlay.PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(false);
                    if (_MatchManager.XitoComponent != null && _MatchManager.XitoComponent.cards != null)
                    {
                        myPlay.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<PokerOnhandCardController>()
                        .DrawCardBacayDealer(CenterCard, myCard, 0.1f, true, 0f);
                    }

                    checkMyTurn(null);
                }
                else
                {
                    myPlay.PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(true);
                    checkMyTurn(myPlay);
                    myPlay.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<PokerOnhandCardController>()
                    .DrawBaCayBlindCard(CenterCard, 3, 0.6f);
                }
            }
        }

        // Passes -1 so the win banner starts hidden.
        updateUIWinMyplayer(-1, -1);
    }

    /// <summary>
    /// Does nothing when the ids match. Otherwise it updates OwnerID and every Owner flag. A new id
    /// of 0 or less queues the dealer-choosing message and hides the ready and start buttons on the
    /// main thread.
    /// </summary>
    void changeDealer(int oldId, int newId)
    {
        if (oldId == newId)
        {
            return;
        }
        _MatchManager.OwnerID = newId;
        BaseGameController.myPlayer.Owner = (BaseGameController.myPlayer.Uid == newId);
        for (int i = 0; i < _MatchManager.ListPlayer.Count; i++)
        {
            _MatchManager.ListPlayer[i].Owner = (_MatchManager.ListPlayer[i].Uid == newId);
        }

        if (_MatchManager.OwnerID <= 0)
        {
            UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {
                UpdateMessage("ĐANG CHỌN CHƯƠNG");
                BtnReady.SetActive(false);
                BtnStart.SetActive(false);
            });
        }
    }
    /// <summary>
    /// The banner is shown only when money is above 0, but updateMoney receives both values either
    /// way; callers pass -1 to hide the banner.
    /// </summary>
    void updateUIWinMyplayer(long money, long exp)
    {
        WinOwner.SetActive(false);
        if (money > 0)
        {
            WinOwner.SetActive(true);
        }
        WinOwner.GetComponent<OwnerWinComponent>().updateMoney(money, exp);
    }
}
