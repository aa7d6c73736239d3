/*
 * Drives the client side of a dice-bowl betting table. Player taps become bet, cancel, double,
 * dealer and pot-buy requests sent over UDPConnection. Server messages become pot totals, chip
 * animations, balances, dealer seat changes and result history. Messages enter through
 * pasterDataResponse, which parses heavier ones on a BeardedManStudios background task and passes
 * every Unity object change to UnityMainThreadDispatcher. Round state is kept on
 * _MatchManager.XocdiaComponent (MatchStatus, DealerId, LastdealerID, PotBuy) and in the local
 * isDealer flag, and updateMatchDealer must run after any DealerId change to re-seat players.
 * Responses that arrive before loading finishes wait in listRespone until LoadUIStartGame replays
 * them.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Works on _MatchManager, myPlayer, listRespone, isFinishLoad and ListPlayerUI from
/// BaseGamePlayController; the type argument is the controller used on table seat slots.
/// </summary>
public class PlayXocDiaViewController : BaseGamePlayController<IngamePlayerController>
{
    /// <summary>
    /// publicvariable
    /// </summary>
    [SerializeField]
    GameObject PlayerDealer;
    /// <summary>
    /// BotDealer fills the dealer spot while DealerId is 0; PlayerDealer becomes the dealer user's
    /// PlayerUI while a player holds the dealer seat.
    /// </summary>
    [SerializeField]
    public GameObject BotDealer;
    /// <summary>
    /// Index i receives bets on piece i+1 in userBet, and indices 0 and 1 are also read directly by
    /// the 1114 result mapping and the 1143 sale animation, so the order of this array in the scene
    /// matters.
    /// </summary>
    [SerializeField]
    GameObject[] ListPotUI;
    /// <summary>
    /// Bet buttons, made interactable only while MatchStatus is 2.
    /// </summary>
    [SerializeField]
    GameObject[] ListBtnDatCuoc;
    /// <summary>
    /// Template cloned by ShowDealderText for every message; the template itself is never shown.
    /// </summary>
    [SerializeField]
    GameObject DealerText;
    [SerializeField]
    GameObject ChipViews;
    [SerializeField]
    GameObject BatDiaView;
    [SerializeField]
    GameObject CounterTime;
    [SerializeField]
    GameObject DealerActionUI;
    [SerializeField]
    GameObject BtnsCuocUI;
    [SerializeField]
    GameObject PopupSellPot;
    /// <summary>
    /// Overwritten at runtime from DealerId by updateMatchDealer and by message 1140; it blocks
    /// DatCuaAction and picks the dealer action panel over the chip picker.
    /// </summary>
    [SerializeField]
    bool isDealer = false;
    [SerializeField]
    GameObject HistoryList;
    [SerializeField]
    GameObject ItemHistoryXD;
    /// <summary>
    /// Prefab instantiated once for every bet shown by userBet.
    /// </summary>
    [SerializeField]
    GameObject _ChipMove;



    protected override void Start()
    {
        base.Start();
        // Run as a coroutine because it has to poll isFinishLoad across frames before touching
        // match data.
        StartCoroutine(LoadUIStartGame());
    }

    protected override void Update()
    {
        base.Update();
    }


    IEnumerator LoadUIStartGame()
    {
        // Yielding a plain value waits one frame, so this checks isFinishLoad once per frame until
        // loading is done.
        while (isFinishLoad == false)
        {
            yield return false;
        }
        if (_MatchManager.XocdiaComponent != null)
        {
            Debug.Log("===========XocdiaComponent not null");
            updatePotBet();
        }
        // Chip buttons are labelled from MinBet, the same base that getMoneyBetWithChip
        // multiplies.
        ChipViews.GetComponent<ChipController>().setChipMoney(_MatchManager.MinBet);
        UpdateMatchStatus();
        updateMatchDealer();
        // Responses buffered during loading are queued to the dispatcher in arrival order, then
        // the buffer is cleared so none is handled twice.
        if (listRespone.Count > 0)
        {
            Debug.Log("listRespone :" + listRespone.Count);
            foreach (IDictionary response in listRespone)
            {
                IDictionary pendingResponse = response;
                UnityMainThreadDispatcher.Instance().Enqueue(() => pasterDataResponse(pendingResponse));
            }
            listRespone.Clear();
        }
    }


    private void updatePotBet()
    {
        // Each pot model is looked up by the UI's own PotId rather than by its array index, so
        // scene order does not affect this sync.
        for (int i = 0; i < ListPotUI.Length; i++)
        {
            GameObject _potUI = ListPotUI[i];
            PotBetController _potUIController = _potUI.GetComponent<PotBetController>();
            PotModel _potModel = _MatchManager.XocdiaComponent.ListPot[_potUIController.PotId];
            _potUIController.SyncMoney(_potModel.PotTotalBet, _potModel.PotPlayerBet);
        }
    }

    public void UpdateMatchStatus()
    {
        // Status 2 is the betting window; any other status disables every bet button.
        if (_MatchManager.XocdiaComponent.MatchStatus == 2)
        {
            for (int i = 0; i < ListBtnDatCuoc.Length; i++)
            {
                GameObject _btnUI = ListBtnDatCuoc[i];
                _btnUI.GetComponent<Button>().interactable = true;
            }
            ShowDealderText("Mời chọn cửa để đặt");
        }
        else
        {
            for (int i = 0; i < ListBtnDatCuoc.Length; i++)
            {
                GameObject _btnUI = ListBtnDatCuoc[i];
                _btnUI.GetComponent<Button>().interactable = false;
            }
            ShowDealderText("Chờ nhà cái bắt đầu.");
        }
    }

    [ContextMenu("ShowDealerText")]

    void ShowDealderText(string msg)
    {
        // An empty message is replaced so the bubble never shows blank.
        if (msg.Length == 0)
        {
            msg = "test text";
        }

        // The clone starts at the template's world position and is then parented to the template's
        // parent, so it appears where the template sits.
        GameObject _chatObj = Instantiate(DealerText, DealerText.transform.position, Quaternion.identity);

        _chatObj.SetActive(true);
        _chatObj.GetComponent<ChatBubbleController>().ShowChatMsg(msg);
        _chatObj.transform.SetParent(DealerText.transform.parent);
    }



    /// <summary>
    /// Maps a chip tier to money as multiples of MinBet: 1 gives ×1, 2 gives ×3, 3 gives ×10, 4
    /// gives ×30, anything else 0. With MinBet 100, tier 3 is worth 1000.
    /// </summary>
    private long getMoneyBetWithChip(int chip)
    {
        if (chip == 1)
        {
            return _MatchManager.MinBet;
        }
        if (chip == 2)
        {
            return _MatchManager.MinBet * 3;
        }
        if (chip == 3)
        {
            return _MatchManager.MinBet * 10;
        }
        if (chip == 4)
        {
            return _MatchManager.MinBet * 30;
        }
        return 0;
    }


    /// <summary>
    /// Events
    /// </summary>
    public void DatCuaAction(int pot)
    {
        // Taps are ignored outside the betting window and on the dealer's own client.
        if (_MatchManager.XocdiaComponent.MatchStatus != 2 || isDealer)
        {
            return;
        }

        Debug.Log("chip bet " + ChipController.CurrentChip);

        // Packs chip tier and pot into one code as (tier−1)×6 + (pot−1). Tier 2 on pot 3 gives
        // 1×6+2 = 8, and PasterDataMatch_turn unpacks it as 8%6+1 = 3 for the pot and 8/6+1 = 2
        // for the tier. Codes 50 and 60 are reserved for cancel and double.
        int chip = (ChipController.CurrentChip - 1) * 6 + (pot - 1);
        UDPConnection.getInstance().sendRequest(RequestDataModel.XocDiaBetAction(_MatchManager.Match_id, chip));
    }

    public void CancelBetAction()
    {
        // Code 50 comes back from the server as action 1 in PasterDataMatch_turn.
        UDPConnection.getInstance().sendRequest(RequestDataModel.XocDiaBetAction(_MatchManager.Match_id, 50));
    }

    public void DoubleBetAction()
    {
        // Code 60 comes back from the server as action 2 in PasterDataMatch_turn.
        UDPConnection.getInstance().sendRequest(RequestDataModel.XocDiaBetAction(_MatchManager.Match_id, 60));
    }
    /// <summary>
    ///  Methos show user throw chip
    /// </summary>
    /// <param name="piece"></param>
    /// <param name="chip"></param>
    /// <param name="uid"></param>
    private void userBet(int uid, int piece, int chip)
    {
        // piece is 1-based; chip is the tier used by getMoneyBetWithChip.
        GameObject _pot = ListPotUI[piece - 1];
        Vector3 _endposition = _pot.GetComponent<PotBetController>().GetRandomChipPos();

        GameObject _chipMove = UnityEngine.Object.Instantiate(_ChipMove);

        _pot.GetComponent<PotBetController>().ListChips.Add(_chipMove);
        _chipMove.transform.SetParent(_pot.GetComponent<PotBetController>().BetArea.transform);
        // After being parented to the pot's bet area the chip is zeroed locally;
        // moveChipFromPointToPoint then moves it between the two world points.
        _chipMove.transform.localPosition = new Vector3(0, 0, 0);
        _chipMove.GetComponent<ChipMoveController>().setChipImage(chip, getMoneyBetWithChip(chip));
        Vector3 _startPos;
        UserModel _user = _MatchManager.GetPlayerByUid(uid);
        // The bet is deducted on the client at once and clamped at 0; the 1114 results later
        // replace it with the server's cash.
        _user.Money = _user.Money - getMoneyBetWithChip(chip);
        if (_user.Money < 0)
        {
            _user.Money = 0;
        }
        _user.PlayerUI.GetComponent<PlayerController>().UpdateMoneyPlayer(_user);
        // Own bets fly from the selected chip button and count toward both the pot total and this
        // player's share; other players' bets fly from their seat and add only to the total.
        if (uid == myPlayer.Uid)
        {
            GameObject _chipUI = ChipViews.GetComponent<ChipController>().getChipWihId(chip);
            _startPos = _chipUI.transform.position;
            _chipMove.GetComponent<ChipMoveController>().moveChipFromPointToPoint(_startPos, _endposition, uid);
            _pot.GetComponent<PotBetController>().UpdateBetMoney(getMoneyBetWithChip(chip), getMoneyBetWithChip(chip));
        }
        else
        {
            _startPos = _user.PlayerUI.transform.position;
            _chipMove.GetComponent<ChipMoveController>().moveChipFromPointToPoint(_startPos, _endposition, uid);
            _pot.GetComponent<PotBetController>().UpdateBetMoney(getMoneyBetWithChip(chip), 0);


        }
    }

    /// <summary>
    /// Every pot removes this user's chips; UserDoubleBet below follows the same loop.
    /// </summary>
    private void UserCancelBet(int uid)
    {
        UserModel _user = _MatchManager.GetPlayerByUid(uid);
        for (int i = 0; i < ListPotUI.Length; i++)
        {
            GameObject _pot = ListPotUI[i];
            _pot.GetComponent<PotBetController>().userCancelBet(_user);
        }
    }

    private void UserDoubleBet(int uid)
    {
        UserModel _user = _MatchManager.GetPlayerByUid(uid);
        for (int i = 0; i < ListPotUI.Length; i++)
        {
            GameObject _pot = ListPotUI[i];
            _pot.GetComponent<PotBetController>().userDoubleBet(_user);
        }
    }

    #region RESPONSE DATA

    /// <summary>
    /// Called on a background task: parsing happens here and all UI work is queued for the main
    /// thread.
    /// </summary>
    private void PasterDataMatch_turn(IDictionary response)
    {
        int action = 0;
        int currID = 0;
        int chip = 0;
        int piece = 0;
        // "xd" carries "uid#code"; without it the action number is read from key "1", and actions
        // 3, 5 and 6 use no uid.
        if (response["xd"] != null)
        {
            string data = (response["xd"].ToString());
            string[] arr = data.Split(new string[] { "#" }, StringSplitOptions.RemoveEmptyEntries);
            if (arr.Length == 2)
            {
                currID = int.Parse(arr[0]);
                int _chip = short.Parse(arr[1]);
                // Codes 50 and 60 mirror CancelBetAction and DoubleBetAction; any other code is
                // unpacked into piece and chip exactly as DatCuaAction packed it.
                if (_chip == 50)
                {
                    action = 1;
                }
                else if (_chip == 60)
                {
                    action = 2;
                }
                else
                {
                    piece = _chip % 6 + 1;
                    chip = _chip / 6 + 1;
                }
            }
        }
        else
        {
            action = short.Parse(response["1"].ToString());
        }
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            // 0 is a bet, 1 a cancel, 2 a double, and 3, 5 and 6 close betting; other values do
            // nothing.
            switch (action)
            {
                case 0:
    			userBet(currID, piece, chip);
    			break;
                case 1:
    			UserCancelBet(currID);
    			break;
                case 2:
                    UserDoubleBet(currID);
    			break;
                case 3:
                    // With the bot dealer, pot totals are synced from this response and the
                    // counter runs 5 seconds; with a player dealer, the counter runs 10 seconds
                    // and only the dealer's client swaps the chips for the action panel.
                    if (_MatchManager.XocdiaComponent.DealerId == 0)
                    {
                        ShowDealderText("Kết thúc đặt cược, chờ mở bát.");
                        _MatchManager.XocdiaComponent.pasterDataSyncBetMoney(response);
                        updatePotBet();
                        CounterTime.GetComponent<CounterLabel>().CounterToGameStart(5);
                    }
                    else
                    {
                        ShowNotificatonOnGame("Kết thúc đặt cược, chờ nhà cái thực hiện hành động.");
    				// show dealer action
    				if (isDealer)
                        {
                            DealerActionUI.SetActive(true);
                            DealerActionUI.GetComponent<XocDiaDealerController>().UpdateUIMatchEnd(false);
                            ChipViews.SetActive(false);
                        }
                        else
                        {
                            DealerActionUI.SetActive(false);
                            ChipViews.SetActive(true);
                        }
                        CounterTime.GetComponent<CounterLabel>().CounterToGameStart(10);
                    }
                    break;
                case 5:
                case 6:
                    ShowDealderText("Kết thúc đặt cược, chờ mở bát.");
                    CounterTime.GetComponent<CounterLabel>().CounterToGameStart(5);
                    // A pot-sale popup still open on this client closes once betting ends.
                    if (PopupSellPot.activeSelf)
                    {
                        PopupSellPot.SetActive(false);
                    }
                    break;
            }
        });
    }

    /// <summary>
    /// Call after DealerId or LastdealerID changes; it moves the dealer's PlayerUI to PlayerDealer,
    /// or returns a former dealer to a table seat.
    /// </summary>
    private void updateMatchDealer()
    {
        Debug.Log("updateMatchDealer  " + _MatchManager.XocdiaComponent.LastdealerID);
        // DealerId above 0 means a player is dealer; 0 means the bot dealer.
        if (_MatchManager.XocdiaComponent.DealerId > 0)
        {
            if (_MatchManager.XocdiaComponent.DealerId == myPlayer.Uid)
            {
                isDealer = true;
            }
            else
            {
                isDealer = false;
            }
            BotDealer.SetActive(false);
            PlayerDealer.SetActive(true);
            UserModel _user = _MatchManager.GetPlayerByUid(_MatchManager.XocdiaComponent.DealerId);
            // At this point _user.PlayerUI is still the dealer's old seat, so this hides that
            // seat's data before PlayerUI is redirected to PlayerDealer further down.
            _user.PlayerUI.GetComponent<PlayerController>().ShowPlayerData(false);
            if (isDealer)
            {
                // On the dealer's own client the old seat is hidden and the dealer action panel
                // replaces the chip picker.
                _user.PlayerUI.SetActive(false);
                DealerActionUI.SetActive(true);
                DealerActionUI.GetComponent<XocDiaDealerController>().UpdateUIMatchEnd(true);
                ChipViews.SetActive(false);
            }
            else
            {
                DealerActionUI.SetActive(false);
                ChipViews.SetActive(true);
            }
            _user.PlayerUI = PlayerDealer;
            _user.PlayerUI.GetComponent<PlayerController>().UpdateData(_user);
        }
        else
        {
            // LastdealerID marks a player who just left the dealer role; that player is put back
            // at a seat once, then the id is cleared.
            if (_MatchManager.XocdiaComponent.LastdealerID > 0)
            {
                UserModel _user = _MatchManager.GetPlayerByUid(_MatchManager.XocdiaComponent.LastdealerID);
                if (_user.Uid == myPlayer.Uid)
                {
                    // A former dealer who has also left the game is sent to RoomScene on their own
                    // client, and no further UI is touched.
                    if (_user.IsOutGame)
                    {
                        goToScecen("RoomScene");
                        return;
                    }
                    // The local player returns to slot 0 of ListPlayerUI; anyone else takes the
                    // slot returned by getEmtySlotOnTable.
                    _user.PlayerUI = ListPlayerUI[0];
                    _user.PlayerUI.SetActive(true);
                    _user.PlayerUI.GetComponent<PlayerController>().UpdateData(_user);
                    _user.PlayerUI.GetComponent<PlayerController>().ShowPlayerData(true);
                }
                else
                {
                    GameObject _newUI = getEmtySlotOnTable();
                    _newUI.SetActive(true);
                    _newUI.GetComponent<IngamePlayerController>().UpdateData(_user);
                    _user.PlayerUI = _newUI;
                    _user.PlayerUI.GetComponent<PlayerController>().ShowPlayerData(true);
                }
                _MatchManager.XocdiaComponent.LastdealerID = 0;
            }
            isDealer = false;
            BotDealer.SetActive(true);
            PlayerDealer.SetActive(false);
            DealerActionUI.SetActive(false);
            ChipViews.SetActive(true);
        }
    }

    /// <summary>
    /// Codes come from the dealer panel: 1 sends DealerAction with 1, 2 and 3 send DealerSellPot
    /// with pot type 2 and 1, and -1 sends CallBossAction with true; other codes send nothing. Each
    /// shows a loading overlay, which hideProgressLoading clears when a code-0 message with mid
    /// 1104 arrives.
    /// </summary>
    public void DealerAction(int _action)
    {
        switch (_action)
        {
            case 1:
                showProgressLoadingIngame("Cân hết ...");
                UDPConnection.getInstance().sendRequest(RequestDataModel.DealerAction(_MatchManager.Match_id, 1, 1));
                break;
            case 2:
                showProgressLoadingIngame("Bán chẵn ...");
                UDPConnection.getInstance().sendRequest(RequestDataModel.DealerSellPot(_MatchManager.Match_id, 2, 1));
                break;
            case 3:
                showProgressLoadingIngame("Bán lẻ ...");
                UDPConnection.getInstance().sendRequest(RequestDataModel.DealerSellPot(_MatchManager.Match_id, 1, 1));
                break;
            case -1:
                showProgressLoadingIngame("Bỏ cái ...");
                UDPConnection.getInstance().sendRequest(RequestDataModel.CallBossAction(_MatchManager.Match_id, true));
                break;
        }
    }


    /// <summary>
    /// OVERRIDEMETHOS
    /// </summary>
    public override void pasterDataResponse(IDictionary response)
    {
        // Messages with no "code" go only to the base controller.
        if (response["code"] == null)
        {
            base.pasterDataResponse(response);
            return;
        }
        string _gameCode = response["mid"].ToString();
        int code = Convert.ToInt32(response["code"].ToString());

        // A mid 1104 message with code 0 only clears the overlay and shows its text. The base
        // handler is never called for mid 1104.
        if (Int32.Parse(_gameCode) == 1104)
        {
            if (code == 0)
            {
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    hideProgressLoading();
                    if (response["msg"] != null && response["msg"].ToString().Length > 0)
                    {
                        string msg = response["msg"].ToString();
                        ShowNotificatonOnGame(msg);
                    }
                });
                return;
            }
        }
        else
        {
            // Every other mid reaches the base handler first and is then handled here as well when
            // its code is non-zero.
            base.pasterDataResponse(response);
        }

        // Code 0 stops here, so the switch below only sees non-zero codes.
        if (code == 0)
        {
            return;
        }
        switch (Int32.Parse(_gameCode))
        {
            // 1112 starts a round: pots are cleared, status is set to 2, bet buttons are enabled,
            // the bowl animation plays and a 20-second counter starts. The dealer's panel opens
            // with BtnBoCai disabled.
            case 1112:
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    for (int i = 0; i < ListPotUI.Length; i++)
                    {
                        GameObject _potUI = ListPotUI[i];
                        _potUI.GetComponent<PotBetController>().resetUI();
                    }
                    _MatchManager.MatchNumb = int.Parse(response["matchNum"].ToString());
                    _MatchManager.XocdiaComponent.MatchStatus = 2;
                    ShowDealderText("Mời chọn cửa để đặt");
                    for (int i = 0; i < ListBtnDatCuoc.Length; i++)
                    {
                        GameObject _btnUI = ListBtnDatCuoc[i];
                        _btnUI.GetComponent<Button>().interactable = true;
                    }
                    // When GameId is 10 the BauCuaComponent animation plays instead of the bowl.
                    if (_MatchManager.GameId == 10)
                        GetComponentInChildren<BauCuaComponent>().startAnimation();
                    else
                        BatDiaView.GetComponent<XocDiaController>().startAnimation();
                    CounterTime.GetComponent<CounterLabel>().CounterToGameStart(20);
                    if (isDealer)
                    {
                        DealerActionUI.SetActive(true);
                        DealerActionUI.GetComponent<XocDiaDealerController>().UpdateUIMatchEnd(true);
                        DealerActionUI.GetComponent<XocDiaDealerController>().BtnBoCai.interactable = false;
                        ChipViews.SetActive(false);
                    }
                    else
                    {
                        DealerActionUI.SetActive(false);
                        ChipViews.SetActive(true);
                    }
                    updateMatchDetail();
                });
                break;
            case 1104:
                // 1104 bet traffic is parsed off the main thread by PasterDataMatch_turn.
                BeardedManStudios.Threading.Task.Run(() =>
                {
                    PasterDataMatch_turn(response);
                }, 0);
                break;
            case 1114:
                // 1114 ends the round: parsing runs on this background task, and each UI step is
                // queued to the main thread.
                BeardedManStudios.Threading.Task.Run(() =>
                {
                    // update pot history
                    string result = response["11"].ToString();
                    // "11" holds '#'-separated numbers that are summed into diceSum; when GameId
                    // is 10 the tokens themselves choose the winning pots.
                    string[] arrResult = result.Split(new string[] { "#" }, StringSplitOptions.RemoveEmptyEntries);
                    int diceSum = 0;
                    for (int i = 0; i < arrResult.Length; i++)
                    {
                        diceSum += short.Parse(arrResult[i]);
                    }
                    int _potUI = -1;
                    int _potUI2 = -1;
                    // The sum picks two pot indices: 0 for even sums or 1 for odd ones, plus a
                    // second pot. Sum 3 lights pots 1 and 5, and sum 2 lights only pot 0. Sums
                    // outside 0–4 leave both at -1, so no pot is lit.
                    switch (diceSum)
                    {
                        case 0:
                            _potUI = 0;
                            _potUI2 = 2;
                            break;
                        case 1:
                            _potUI = 1;
                            _potUI2 = 4;
                            break;
                        case 2:
                            _potUI = 0;
                            _potUI2 = 0;
                            break;
                        case 3:
                            _potUI = 1;
                            _potUI2 = 5;
                            break;
                        case 4:
                            _potUI = 0;
                            _potUI2 = 3;
                            break;
                    }
                    // lit[i] marks the winning pots. For GameId 10, pot i wins when the result
                    // holds the text i+1, so a token "3" lights index 2. Otherwise pot i wins when
                    // it equals either mapped index.
                    bool[] lit = Enumerable.Range(0, ListPotUI.Length).Select(i => _MatchManager.GameId == 10 ? arrResult.Contains((i + 1).ToString()) : i == _potUI || i == _potUI2).ToArray();
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        ShowDealderText("Nhà cái mở bát.");
                        if (_MatchManager.GameId == 10)
                            GetComponentInChildren<BauCuaComponent>().ShowResultMatchBauCua(arrResult);
                        else
                            BatDiaView.GetComponent<XocDiaController>().ShowResultMatch(result);
                        // Each pot's result is shown against PlayerDealer when a player is dealer,
                        // else against BotDealer.
                        if (_MatchManager.XocdiaComponent.DealerId > 0)
                        {
                            for (int i = 0; i < ListPotUI.Length; i++)
                            {
                                if (lit[i])
                                {
                                    ListPotUI[i].GetComponent<PotBetController>().showResultMatch(true, PlayerDealer);
                                }
                                else
                                {
                                    ListPotUI[i].GetComponent<PotBetController>().showResultMatch(false, PlayerDealer);
                                }
                            }
                        }
                        else
                        {
                            for (int i = 0; i < ListPotUI.Length; i++)
                            {
                                if (lit[i])
                                {
                                    ListPotUI[i].GetComponent<PotBetController>().showResultMatch(true, BotDealer);
                                }
                                else
                                {
                                    ListPotUI[i].GetComponent<PotBetController>().showResultMatch(false, BotDealer);
                                }
                            }
                        }
                        // The history item records whether the dice sum was even or odd.
                        StartCoroutine(UpdateHistoryMatch(diceSum));
                    });
                    // The dealer's losses are shown as a negative amount and wins as positive; a
                    // zero amount shows nothing.
                    long _dealerWinMoney = long.Parse(response["winMoney"].ToString());
                    long _dealerLoseMoney = long.Parse(response["lostMoney"].ToString());
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        if (_MatchManager.XocdiaComponent.DealerId > 0)
                        {
                            if (_dealerLoseMoney > 0)
                            {
                                StartCoroutine(ShowWinMoney(_dealerLoseMoney * -1, PlayerDealer, 2));
                            }
                            if (_dealerWinMoney > 0)
                            {
                                StartCoroutine(ShowWinMoney(_dealerWinMoney, PlayerDealer, 0.5f));
                            }
                        }
                        else
                        {
                            if (_dealerLoseMoney > 0)
                            {
                                StartCoroutine(ShowWinMoney(_dealerLoseMoney * -1, BotDealer, 2));
                            }
                            if (_dealerWinMoney > 0)
                            {
                                StartCoroutine(ShowWinMoney(_dealerWinMoney, BotDealer, 0.5f));
                            }
                        }
                    });
                    // "33" lists one result per player; each cash value replaces the balance
                    // userBet deducted on the client, and the dealer gets no end-money animation.
                    IList list = response["33"] as IList;
                    for (int i = 0; i < list.Count; i++)
                    {
                        IDictionary userResul = (IDictionary)list[i];
                        // Declared inside the loop, so each queued closure keeps its own player's
                        // result.
                        XocDiaEndModel _endUserData = new XocDiaEndModel();
                        _endUserData.PasterDataMatchEnd(userResul);
                        UnityMainThreadDispatcher.Instance().Enqueue(() =>
                        {
                            UserModel _user = _MatchManager.GetPlayerByUid(_endUserData.Uid);
                            _user.Money = _endUserData.Cash;
                            _user.IsOutGame = _endUserData.OutGame;
                            if (_endUserData.Uid == myPlayer.Uid)
                            {
                                // Keeps myPlayer equal to the table's copy of the local player.
                                myPlayer.Money = _user.Money;
                            }
                            _user.PlayerUI.GetComponent<PlayerController>().UpdateMoneyPlayer(_user);
                            if (_user.Uid != _MatchManager.XocdiaComponent.DealerId)
                            {
                                _user.PlayerUI.GetComponent<PlayerController>().showEndMoneyAnitmtion(_endUserData);
                            }
                        });
                    }
                }, 0);
                // Queued straight from the calling thread, not from the task above, so it does not
                // wait for the result parsing and can run before the result blocks.
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    if (isDealer)
                    {
                        DealerActionUI.SetActive(true);
                        DealerActionUI.GetComponent<XocDiaDealerController>().UpdateUIMatchEnd(true);
                    }
                    else
                    {
                        DealerActionUI.SetActive(false);
                    }
                    // A changed dealerId first stores the old dealer in LastdealerID so that
                    // updateMatchDealer re-seats that player.
                    int _dealerId = int.Parse(response["dealerId"].ToString());
                    if (_dealerId != _MatchManager.XocdiaComponent.DealerId)
                    {
                        _MatchManager.XocdiaComponent.LastdealerID = _MatchManager.XocdiaComponent.DealerId;
                        _MatchManager.XocdiaComponent.DealerId = _dealerId;
                        updateMatchDealer();
                    }
                    // UpdatePlayerEnd removes players the results flagged as out, then resets the
                    // table.
                    StartCoroutine(UpdatePlayerEnd());
                });
                break;

            case 1140:

                // 1140 changes the dealer. "15" false names a new dealer; true means the dealer
                // quit, so DealerId becomes 0 and the user is kept in LastdealerID for re-seating.
                BeardedManStudios.Threading.Task.Run(() =>
                {
                    int _dealerID = int.Parse(response["dealerId"].ToString());
                    bool _isOutGame = bool.Parse(response["15"].ToString());
                    int _userID = int.Parse(response["uid"].ToString());
                    if (_isOutGame == false)
                    {
                        // DealerId and isDealer are written on the background task;
                        // updateMatchDealer reads them afterwards on the main thread.
                        _MatchManager.XocdiaComponent.DealerId = _dealerID;
                        if (_dealerID == myPlayer.Uid)
                        {
                            isDealer = true;
                        }
                        else
                        {
                            isDealer = false;
                        }
                    }
                    else
                    {
                        _MatchManager.XocdiaComponent.DealerId = 0;
                        _MatchManager.XocdiaComponent.LastdealerID = _userID;
                        UserModel _user = _MatchManager.GetPlayerByUid(_userID);
                        bool _outGame = bool.Parse(response["isOutGame"].ToString());
                        _user.IsOutGame = _outGame;
                    }
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        if (response["msg"] != null)
                        {
                            string msg = response["msg"].ToString();
                            ShowNotificatonOnGame(msg);
                        }
                        updateMatchDealer();
                    });
                }, 0);
                break;
            case 1141:
                BeardedManStudios.Threading.Task.Run(() =>
                {
                    string msg = response["msg"].ToString();
                    // "8" is the sale amount and "type" the pot. PotBuy keeps the type for
                    // BuyPotAction, and an amount of 0 or less stops before any UI.
                    long money = long.Parse(response["8"].ToString());
                    int type = short.Parse(response["type"].ToString());
                    int action = short.Parse(response["1"].ToString());
                    _MatchManager.XocdiaComponent.PotBuy = type;
                    if (money <= 0)
                    {
                        return;
                    }
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        switch (action)
                        {
                            // Action 1 offers a pot: non-dealers get a popup whose text depends on
                            // whether type is 2, and the dealer only sees msg. Action 2 closes the
                            // popup and shows msg when the buyer is at this table.
                            case 1: // show popup mua cua
                                if (!isDealer)
                                {
                                    PopupSellPot.SetActive(true);
                                    DialogManager _canmvasDialog = PopupSellPot.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>();
                                    _canmvasDialog.showDialog(true);
                                    if (type == 2)
                                    {
                                        _canmvasDialog.contentText.text = "Nhà cái bán cửa chẵn " + MPHelper.FormatMoney(money) + " " + appConfig.gameConFig.Currency;
                                    }
                                    else
                                    {
                                        _canmvasDialog.contentText.text = "Nhà cái bán cửa lẻ " + MPHelper.FormatMoney(money) + " " + appConfig.gameConFig.Currency;
                                    }
                                }
                                else
                                {
                                    ShowNotificatonOnGame(msg);
                                }
                                break;
                            case 2:
                                int _buyerId = int.Parse(response["uid"].ToString());
                                UserModel _buyer = _MatchManager.GetPlayerByUid(_buyerId);
                                if (PopupSellPot.activeSelf)
                                {
                                    PopupSellPot.SetActive(false);
                                }
                                if (_buyer != null)
                                {
                                    ShowNotificatonOnGame(msg);
                                }
                                break;

                        }
                    });
                }, 0);
                break;
            case 1143:
                BeardedManStudios.Threading.Task.Run(() =>
                {
                    XocDiaActionModel _actionModel = new XocDiaActionModel();
                    _actionModel.PasterDataDealerAction(response);
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        if (PopupSellPot.activeSelf)
                        {
                            PopupSellPot.SetActive(false);
                        }
                        // Action 2 means a pot was sold: type 1 animates ListPotUI[1] and any
                        // other type ListPotUI[0], then the listed balances replace local ones for
                        // players found at the table. Action 1 only runs the shared steps after
                        // the switch.
                        switch (_actionModel.Action)
                        {
                            case 1:
                                break;
                            case 2:
                                if (_actionModel.Type == 1)
                                {
                                    GameObject _potUI = ListPotUI[1];
                                    StartCoroutine(_potUI.GetComponent<PotBetController>().DealerLoseChipAnimation(null));
                                }
                                else
                                {
                                    GameObject _potUI = ListPotUI[0];
                                    StartCoroutine(_potUI.GetComponent<PotBetController>().DealerLoseChipAnimation(null));
                                }
                                for (int i = 0; i < _actionModel.table_values.Count; i++)
                                {
                                    UserModel otherUser = _actionModel.table_values[i];
                                    UserModel _user = _MatchManager.GetPlayerByUid(otherUser.Uid);
                                    if (_user != null)
                                    {
                                        _user.Money = otherUser.Money;
                                        _user.PlayerUI.GetComponent<PlayerController>().UpdateMoneyPlayer(_user);
                                    }
                                }
                                break;
                        }
                        CounterTime.GetComponent<CounterLabel>().CounterToGameStart(5);
                        ShowDealderText(_actionModel.msg);
                    });
                }, 0);
                break;
            case 1103:
                // 1103 reports a player leaving; the message about the local player is skipped
                // here.
                int _outUid = Int32.Parse(response["uid"].ToString());
                if (_outUid == myPlayer.Uid)
                {
                    return;
                }
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    int _newDealerID = int.Parse(response["newOwner"].ToString());
                    // The table falls back to the bot dealer only when newOwner is 0 and a player
                    // dealer currently exists.
                    if (_newDealerID == 0 && _MatchManager.XocdiaComponent.DealerId > 0)
                    {
                        _MatchManager.XocdiaComponent.DealerId = 0;
                        ShowNotificatonOnGame("Nhà cái đã thoát khỏi bàn chơi.");
                        updateMatchDealer();
                    }
                });
                break;
        }
    }

    #endregion

    #region ACTION

    public void CallBossAction()
    {
        showProgressLoadingIngame("Xin cái...");
        UDPConnection.getInstance().sendRequest(RequestDataModel.CallBossAction(_MatchManager.Match_id, false));
    }

    /// <summary>
    /// The pot sent is the PotBuy saved from the last 1141 offer.
    /// </summary>
    public void BuyPotAction(int type)
    {
        showProgressLoadingIngame("Mua cửa...");
        UDPConnection.getInstance().sendRequest(RequestDataModel.PlayerBuyPot(_MatchManager.Match_id, _MatchManager.XocdiaComponent.PotBuy, 2));

    }

    /// <summary>
    /// Coroutine
    /// </summary>
    /// <returns></returns>
    

    IEnumerator UpdatePlayerEnd()
    {
        // Starts one second after the 1114 result, then handles players flagged as out.
        yield return new WaitForSeconds(1);
        bool isOut = false;
        for (int i = 0; i < _MatchManager.ListPlayer.Count; i++)
        {
            UserModel _user = _MatchManager.ListPlayer[i];
            if (_user.IsOutGame)
            {
                // When the local player is out, RoomScene loads and the table reset below is
                // skipped.
                if (_user.Uid == myPlayer.Uid)
                {
                    myPlayer.IsOutGame = true;
                    goToScecen("RoomScene");
                    isOut = true;
                }
                else
                {
                    _MatchManager.RemovePlayerOut(_user);
                }
            }
        }
        if (!isOut)
        {
            // Otherwise, after 3 more seconds the pots are cleared and the bowl is reset for the
            // next round.
            yield return new WaitForSeconds(3);
            for (int i = 0; i < ListPotUI.Length; i++)
            {
                GameObject _potUI = ListPotUI[i];
                _potUI.GetComponent<PotBetController>().resetUI();
            }
            BatDiaView.GetComponent<XocDiaController>().resetBatPos();
        }
    }

    /// <summary>
    /// UPDATE HISTORY MATCH
    /// </summary>
    /// <param name="result"></param>
    /// <returns></returns>
    IEnumerator UpdateHistoryMatch(int result)
    {
        // Half a second after the result, one item is appended to HistoryList.
        yield return new WaitForSeconds(0.5f);
        GameObject historyItem = Instantiate(ItemHistoryXD, ItemHistoryXD.transform.position, Quaternion.identity);
        historyItem.transform.SetParent(HistoryList.transform);
        // An even sum sets true and an odd sum false, so a sum of 3 gives false.
        if (result % 2 == 0)
        {
            historyItem.GetComponent<ItemHistoryXdController>().setHistoryItemData(true);
        }
        else
        {
            historyItem.GetComponent<ItemHistoryXdController>().setHistoryItemData(false);
        }
        // SetParent keeps the world transform by default, so the local scale is reset to 1 to fit
        // the list.
        historyItem.transform.localScale = new Vector3(1, 1, 1);
    }
    #endregion
}
