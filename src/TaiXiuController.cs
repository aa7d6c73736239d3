using System;
using System.Collections;
using System.Collections.Generic;
using BeardedManStudios;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;


/// <summary>
/// Drives one Tai Xiu table screen: it joins the room, parses server messages into _TaiXiuModel and
/// refreshes the pots, dice, history strip, timers and player money from that model.
/// </summary>
public class TaiXiuController : BaseGameController
{
    int None;
    [SerializeField]
    private Text NumbTaiPlayer;
    [SerializeField]
    private Text NumbXiuPlayer;
    [SerializeField]
    private Text TotalBetTai;
    [SerializeField]
    private Text TotalBetXiu;
    [SerializeField]
    private Text BetTai;
    [SerializeField]
    private Text BetXiu;
    [SerializeField]
    private GameObject CounterTimeWaiting;
    [SerializeField]
    private GameObject Dice1;
    [SerializeField]
    private GameObject Dice2;
    [SerializeField]
    private GameObject Dice3;
    [SerializeField]
    private Sprite[] ListSpriteDice;
    [SerializeField]
    private GameObject PotTai;
    [SerializeField]
    private GameObject PotXiu;
    [SerializeField]
    private GameObject WinTai;
    [SerializeField]
    private GameObject WinXiu;

    [SerializeField]
    private GameObject HistoryList;
    [SerializeField]
    private GameObject ItemHistoryXD;
    private int Tai = 1;
    private int Xiu = 2;
    [SerializeField]
    private GameObject notification;
    /// <summary>
    /// Shared state between network handlers and UI refreshes. Message handlers write it, and
    /// LoadTaiXiuUI or the inline text updates read it back. MatchStatus 2 is the only state in
    /// which DatcuaAction sends a bet; messages 102 and 103 set it to 1 and message 101 sets it to
    /// 2.
    /// </summary>
    public TaiXiuModel _TaiXiuModel = new TaiXiuModel();
    [SerializeField]
    private GameObject PopupHelp;
    [SerializeField]
    private GameObject PopupTop;
    [SerializeField]
    private GameObject PopupHistory;
    [SerializeField]
    private ScrollRect scrollResultMatch;
    [SerializeField]
    private GameObject MyPlayerUI;
    /// <summary>
    /// Newest entry in the history strip, kept so the next entry can deselect it before it becomes
    /// the selected one.
    /// </summary>
    private GameObject _lastHistoryItem;
    [SerializeField]
    private GameObject chipView;
    [SerializeField]
    private GameObject _ChipMove;
    [SerializeField]
    private GameObject BotDealer;
    [SerializeField]
    private GameObject TxtWinMoney;
    [SerializeField]
    private GameObject TxtMatchStatus;
    [SerializeField]
    private GameObject Dia;
    [SerializeField]
    private GameObject PopupChat;
    [SerializeField]
    private GameObject WinObject;
    [SerializeField]
    private GameObject LoseObject;

    /// <summary>
    /// Set to 1 after an accepted bet on the Tai side and 2 after one on the Xiu side (message
    /// 100). Message 101 resets it to 0 when a new round opens.
    /// </summary>
    private int isBet = 0;
    int currentBet = 1;    

    /// <summary>
    /// Reset to 0 at the start of betting, end of betting and on result; nothing in this class adds
    /// to it.
    /// </summary>
    int curTotalBet = 0;    
    /// <summary>
    /// Base start-up runs first. Joining is then deferred through a coroutine, and the player panel
    /// is filled from the shared myPlayer before any server reply arrives.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        StartCoroutine(JoindGame());
        MyPlayerUI.GetComponent<OutGamePlayerController>().LoadPlayerData(BaseGameController.myPlayer);

        // The table's own background music object is switched off when the scene opens.
        if (MusicBg != null)
        {
            MusicBg.SetActive(false);
        }
    }

    protected override void Update()
    {
        base.Update();        
    }
    /// <summary>
    /// Sets the chip selector's money to 1000 before the first bet can be placed. It waits 0.75
    /// seconds, then asks the server to join. The join reply (message 1105) is what fills the model
    /// and the screen.
    /// </summary>
    IEnumerator JoindGame()
    {
        chipView.GetComponent<ChipController>().setChipMoney(1000);
        yield return new WaitForSeconds(0.75f);
        UDPConnection.getInstance().sendRequest(RequestDataModel.JoinGame(true, string.Empty, 18));
    }

    public void ShowLoadingInGame(bool show)
    {
    }

    /// <summary>
    /// Copies counts and bet totals from the model into the labels, and passes the match id to the
    /// history popup. The history strip is rebuilt only when the model holds a history string. That
    /// string is set only by message 1105, so the later calls from 102 and 103 leave the strip
    /// alone.
    /// </summary>
    void LoadTaiXiuUI()
    {
        NumbTaiPlayer.text = _TaiXiuModel.NumbTai.ToString();
        NumbXiuPlayer.text = _TaiXiuModel.NumbXiu.ToString();
        TotalBetXiu.text = MPHelper.FormatGameMoney(_TaiXiuModel.TotalXiuBet);
        TotalBetTai.text = MPHelper.FormatGameMoney(_TaiXiuModel.TotalTaiBet);
        BetTai.text = MPHelper.FormatGameMoney(_TaiXiuModel.TaiBet);
        BetXiu.text = MPHelper.FormatGameMoney(_TaiXiuModel.XiuBet);

        
        PopupHistory.GetComponent<HistoryTXController>().MatchID = _TaiXiuModel.MatchID;
        if (_TaiXiuModel.History.Length > 0)
        {

            // Old entries are destroyed before the server's full history is added again, so a
            // rejoin does not double the strip.
            foreach (Transform child in HistoryList.transform)
            {
                GameObject.Destroy(child.gameObject);
            }

            // History arrives as results joined by '#', for example "1#2#1", which starts three
            // entry coroutines with values 1, 2 and 1. RemoveEmptyEntries drops empty pieces from
            // leading, trailing or doubled separators.
            string[] _value = { "#" };
            string[] _historyText = _TaiXiuModel.History.Split(_value, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < _historyText.Length; i++)
            {
                StartCoroutine(UpdateHistoryMatch(short.Parse(_historyText[i])));
            }
            // Clearing the string marks the history as consumed, so the next LoadTaiXiuUI call
            // skips the rebuild.
            _TaiXiuModel.History = string.Empty;            
        }
        
    }
    /// <summary>
    /// On resume the join request is sent again, so a fresh 1105 reply resynchronises match state,
    /// money and history after the app was in the background.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        if (paused)
        {

        }
        else
        {
            UDPConnection.getInstance().sendRequest(RequestDataModel.JoinGame(true, string.Empty, 18));
        }
    }
    /// <summary>
    /// Appends one result to the history strip after a 0.5 second delay. The previous newest entry
    /// is deselected and the new one selected. After another 0.1 seconds, setting
    /// verticalNormalizedPosition to 1 scrolls the list to its top.
    /// </summary>
    IEnumerator UpdateHistoryMatch(int result)
    {
        yield return new WaitForSeconds(0.5F);
        if (_lastHistoryItem != null)
        {
            _lastHistoryItem.GetComponent<TaiXiuHistoryItem>().SetSelect(false);
        }
        GameObject historyItem = Instantiate(ItemHistoryXD, ItemHistoryXD.transform.position, Quaternion.identity);
        // Resetting localScale to 1 after reparenting keeps the clone at its designed size inside
        // the list layout.
        historyItem.transform.SetParent(HistoryList.transform);
        historyItem.GetComponent<TaiXiuHistoryItem>().setHistoryTaiXiu(result);
        historyItem.transform.localScale = new Vector3(1f, 1f, 1f);
        _lastHistoryItem = historyItem;
        _lastHistoryItem.GetComponent<TaiXiuHistoryItem>().SetSelect(true);
        yield return new WaitForSeconds(0.1F);
        scrollResultMatch.verticalNormalizedPosition = 1;
    }
#region socket
    
    /// <summary>
    /// Routes each server message by its "mid" id after the base class has handled it. Any reply
    /// whose "code" is 0 is ignored here. Parsing runs on a BeardedManStudios background task, and
    /// every change to Unity objects is queued onto UnityMainThreadDispatcher, because Unity
    /// objects may only be touched from the main thread.
    /// </summary>
    public override void pasterDataResponse(IDictionary response)
    {
        base.pasterDataResponse(response);
        string mid = response["mid"].ToString();
        int code = Convert.ToInt32(response["code"].ToString());
        if (code == 0)
        {
            return;
        }
        switch (int.Parse(mid))
        {
            // Full table state on join or rejoin: match id, status, seconds remaining, history,
            // the player's own bet and both pots.
            case 1105:
                BeardedManStudios.Threading.Task.Run(() =>
                {
                    _TaiXiuModel.MatchID = response["8"].ToString();
                    _TaiXiuModel.MatchStatus = short.Parse(response["e"].ToString());
                    string potTai = response["a"].ToString();
                    string potXiu = response["b"].ToString();
                    _TaiXiuModel.History = response["d"].ToString();
                    int totalBet = int.Parse(response["c"].ToString());
                    _TaiXiuModel.TimeRemain = short.Parse(response["f"].ToString());
                    string[] separators = { "#" };
                    // The player's bet is signed: positive is on Tai and negative on Xiu. For
                    // example, "c" = -5000 gives XiuBet 5000 and TaiBet 0, and "c" = 0 gives both
                    // 0.
                    if (totalBet > 0)
                    {
                        _TaiXiuModel.TaiBet = totalBet;
                        _TaiXiuModel.XiuBet = 0;
                    }
                    else
                    {
                        _TaiXiuModel.XiuBet = -totalBet;
                        _TaiXiuModel.TaiBet = 0;
                    }

                    // Each pot string is "count#total", for example "12#350000", which gives
                    // NumbTai 12 and TotalTaiBet 350000. Any other number of parts leaves the
                    // previous model values in place.
                    string[] _valueTaiSplitText = potTai.Split(separators, StringSplitOptions.RemoveEmptyEntries);
                    if (_valueTaiSplitText.Length == 2)
                    {
                        _TaiXiuModel.NumbTai = int.Parse(_valueTaiSplitText[0]);
                        _TaiXiuModel.TotalTaiBet = double.Parse(_valueTaiSplitText[1]);
                    }
                    string[] _valueXiSplitText = potXiu.Split(separators, StringSplitOptions.RemoveEmptyEntries);
                    if (_valueXiSplitText.Length == 2)
                    {
                        _TaiXiuModel.NumbXiu = int.Parse(_valueXiSplitText[0]);
                        _TaiXiuModel.TotalXiuBet = double.Parse(_valueXiSplitText[1]);
                    }
                    var _money = long.Parse(response["5"].ToString());
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        BaseGameController.myPlayer.Money = _money;
                        MyPlayerUI.GetComponent<OutGamePlayerController>().UpdatePlayerMoney(BaseGameController.myPlayer);
                        LoadTaiXiuUI();
                        // A side where the player has no bet gets TaiXiuCancelBet(true), which is
                        // also the call used when the whole stake is refunded in message 102.
                        if (_TaiXiuModel.TaiBet == 0)
                        {
                            PotTai.GetComponent<PotBetController>().TaiXiuCancelBet(true);
                        }
                        if (_TaiXiuModel.XiuBet == 0)
                        {
                            PotXiu.GetComponent<PotBetController>().TaiXiuCancelBet(true);
                        }

                        PopupChat.GetComponent<ChatInGameTaiXiuController>()._matchID = _TaiXiuModel.MatchID;
                        // Status 1 shows the waiting countdown and the between-rounds text. Any
                        // other status keeps the counter running with the betting-open text.
                        if (_TaiXiuModel.MatchStatus == 1)
                        {

                            CounterTimeWaiting.SetActive(true);
                            CounterTimeWaiting.GetComponent<CounterLabel>().CounterToGameStart(_TaiXiuModel.TimeRemain);

                            ShowNotificatonOnGame("Chờ bắt đầu trận mới.");
                            TxtMatchStatus.GetComponent<Text>().text = "Chờ bắt đầu trận mới.";
                        }
                        else
                        {
                            CounterTimeWaiting.GetComponent<CounterLabel>().CounterToGameStart(_TaiXiuModel.TimeRemain);
                            ShowNotificatonOnGame("Trận đấu đang diễn ra, mời đặt cược.");
                            TxtMatchStatus.GetComponent<Text>().text = "Trận đấu đang diễn ra, mời đặt cược.";
                        }                        
                    });
                }, 0);
                break;
            // New round opens: status becomes 2 so DatcuaAction will send bets, with a fixed 30
            // second countdown. The dice, win banners and win/lose overlays from the previous
            // round are hidden, and the bowl animation restarts.
            case 101:
                _TaiXiuModel.MatchStatus = 2;
                isBet = 0;
                _TaiXiuModel.TimeRemain = 30;
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    curTotalBet = 0;
                    WinObject.SetActive(false);
                    LoseObject.SetActive(false);
                    
                    CounterTimeWaiting.GetComponent<CounterLabel>().CounterToGameStart(_TaiXiuModel.TimeRemain);
                    Dice1.SetActive(false);
                    Dice2.SetActive(false);
                    Dice3.SetActive(false);
                    ShowNotificatonOnGame("Trận đấu bắt đầu, mời đặt cược.");
                    TxtMatchStatus.GetComponent<Text>().text = "Trận đấu đang diễn ra, mời đặt cược.";
                    WinTai.SetActive(false);
                    WinXiu.SetActive(false);
                    Dia.GetComponent<XocDiaController>().startAnimation();
                });
                break;
            // Reply to the player's own bet. Field "a" is the player's signed total on the round,
            // with the same positive-Tai, negative-Xiu rule as message 1105. Only the side named
            // by the sign is updated; the other side keeps its earlier value.
            case 100:
                BeardedManStudios.Threading.Task.Run(() =>
                {
                    var _totalBet = int.Parse(response["a"].ToString());
                    if (_totalBet > 0)
                    {
                        isBet = 1;
                        _TaiXiuModel.TaiBet = _totalBet;
                    }
                    else
                    {
                        _TaiXiuModel.XiuBet = _totalBet * -1;
                        isBet = 2;
                    }
                    string potTai = response["b"].ToString();
                    string potXiu = response["c"].ToString();
                    string[] separators = { "#" };
                    string[] _valueTaiSplitText = potTai.Split(separators, StringSplitOptions.RemoveEmptyEntries);
                    if (_valueTaiSplitText.Length == 2)
                    {
                        _TaiXiuModel.NumbTai = int.Parse(_valueTaiSplitText[0]);
                        _TaiXiuModel.TotalTaiBet = double.Parse(_valueTaiSplitText[1]);
                    }
                    string[] _valueXiSplitText = potXiu.Split(separators, StringSplitOptions.RemoveEmptyEntries);
                    if (_valueXiSplitText.Length == 2)
                    {
                        _TaiXiuModel.NumbXiu = int.Parse(_valueXiSplitText[0]);
                        _TaiXiuModel.TotalXiuBet = double.Parse(_valueXiSplitText[1]);
                    }
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        NumbTaiPlayer.text = _TaiXiuModel.NumbTai.ToString();
                        NumbXiuPlayer.text = _TaiXiuModel.NumbXiu.ToString();
                        TotalBetXiu.text = MPHelper.FormatGameMoney(_TaiXiuModel.TotalXiuBet);
                        TotalBetTai.text = MPHelper.FormatGameMoney(_TaiXiuModel.TotalTaiBet);
                        BetTai.text = MPHelper.FormatGameMoney(_TaiXiuModel.TaiBet);
                        BetXiu.text = MPHelper.FormatGameMoney(_TaiXiuModel.XiuBet);
                        var money = long.Parse(response["5"].ToString());
                        BaseGameController.myPlayer.Money = money;
                        MyPlayerUI.GetComponent<OutGamePlayerController>().UpdatePlayerMoney(BaseGameController.myPlayer);
                        // A chip flies to the pot only when field "3" is present and non-empty.
                        // The chip value comes from ChipController.CurrentChip at the moment of
                        // the reply, not from the amount the server accepted.
                        if (response["3"] != null)
                        {
                            var valueAnimationBet = response["3"].ToString();
                            if (valueAnimationBet.Length > 0)
                            {
                                if (_totalBet > 0)
                                {
                                    userBet(PotTai, ChipController.CurrentChip);
                                }
                                else
                                {
                                    userBet(PotXiu, ChipController.CurrentChip);
                                }                                
                            }
                        }
                    });
                }, 0);
                break;

            // Betting closes and status returns to 1. When MoneyReject is non-zero, part or all of
            // the stake was returned. A MoneyBet of 0 means nothing stayed on the table, so both
            // pots are fully cleared. Otherwise only the side that still holds a stake, chosen by
            // MoneyBet's sign, gets the partial cancel.
            case 102:
                _TaiXiuModel.MatchStatus = 1;
                TaiXiuEndBetModel _endBetModel = new TaiXiuEndBetModel();
                _endBetModel.PasterData(response);
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    if (_endBetModel.MoneyReject != 0)
                    {
                        // EndGame false shows only the floating amount, without the win or lose
                        // overlay or sound.
                        ShowWinMoney(_endBetModel.MoneyReject, false);
                        if (_endBetModel.MoneyBet == 0)
                        {
                            _TaiXiuModel.TaiBet = 0;
                            _TaiXiuModel.XiuBet = 0;
                            PotTai.GetComponent<PotBetController>().TaiXiuCancelBet(true);
                            PotXiu.GetComponent<PotBetController>().TaiXiuCancelBet(true);
                        }
                        else
                        {
                            if(_endBetModel.MoneyBet > 0)
                            {
                                PotTai.GetComponent<PotBetController>().TaiXiuCancelBet(false);
                            }
                            else
                            {
                                PotXiu.GetComponent<PotBetController>().TaiXiuCancelBet(false);
                            }
                        }

                        BaseGameController.myPlayer.Money = _endBetModel.Cash;
                        ShowNotificatonOnGame("Kết thúc đặt cược, nhà cái trả lại " + MPHelper.FormatGameMoney(_endBetModel.MoneyReject) + " " + BaseGameController.appConfig.gameConFig.Currency);
                        MyPlayerUI.GetComponent<OutGamePlayerController>().UpdatePlayerMoney(BaseGameController.myPlayer);
                    }
                    else
                    {
                        ShowNotificatonOnGame("Kết thúc đặt cược, nhà cái cân cửa.");
                    }
                   

                    _TaiXiuModel.NumbTai = _endBetModel.NumbTaiBet;
                    _TaiXiuModel.NumbXiu = _endBetModel.NumbXiuBet;
                    _TaiXiuModel.TotalTaiBet = _endBetModel.TotalTaiBet;
                    _TaiXiuModel.TotalXiuBet = _endBetModel.TotalXiuBet;
                    // MoneyBet follows the same sign rule. When it is 0 the else branch sets
                    // XiuBet to 0, and TaiBet keeps whatever the branch above left there.
                    if (_endBetModel.MoneyBet > 0)
                    {
                        _TaiXiuModel.TaiBet = _endBetModel.MoneyBet;
                    }
                    else
                    {
                        _TaiXiuModel.XiuBet = -_endBetModel.MoneyBet;
                    }
                    LoadTaiXiuUI();

                    // Fixed 10 second countdown for the interval between end of betting and the
                    // result.
                    CounterTimeWaiting.GetComponent<CounterLabel>().CounterToGameStart(10);
                    TxtMatchStatus.GetComponent<Text>().text = "Kết thúc đặt cược,  nhà cái cân cửa chờ mở bát.";
                    curTotalBet = 0;
                });
                break;
            // Round result: all model totals are zeroed and status returns to 1. "a" carries the
            // three dice as "d#d#d", "b" the winning side (1 Tai, 2 Xiu), "c" the player's signed
            // winnings and "5" the new balance.
            case 103:
                BeardedManStudios.Threading.Task.Run(() =>
                {
                    _TaiXiuModel.TotalTaiBet = 0;
                    _TaiXiuModel.TotalXiuBet = 0;
                    _TaiXiuModel.TaiBet = 0;
                    _TaiXiuModel.XiuBet = 0;
                    _TaiXiuModel.NumbTai = 0;
                    _TaiXiuModel.NumbXiu = 0;
                    _TaiXiuModel.MatchStatus = 1;
                    var money = long.Parse(response["5"].ToString());
                    string _result = response["a"].ToString();
                    long winMoney = long.Parse(response["c"].ToString());
                    var result = short.Parse(response["b"].ToString());
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        curTotalBet = 0;
                        _TaiXiuModel.TimeRemain = 10;
                        CounterTimeWaiting.SetActive(true);
                        // The counter is first started at TimeRemain + 5 = 15 seconds. Further
                        // down in this handler it is started again with 10.
                        CounterTimeWaiting.GetComponent<CounterLabel>().CounterToGameStart(_TaiXiuModel.TimeRemain+5);
                        Dice1.SetActive(true);
                        Dice2.SetActive(true);
                        Dice3.SetActive(true);
                        string[] separators = { "#" };
                        string[] _valueText = _result.Split(separators, StringSplitOptions.RemoveEmptyEntries);
                        // Dice faces 1 to 6 map to sprite indexes 0 to 5, so ListSpriteDice needs
                        // at least six entries. For example, "3#5#6" uses sprites 2, 4 and 5. If
                        // the string does not split into exactly three parts, no dice sprite or
                        // pot result is applied.
                        if (_valueText.Length == 3)
                        {
                            Dice1.GetComponent<Image>().sprite = ListSpriteDice[short.Parse(_valueText[0]) - 1];
                            Dice2.GetComponent<Image>().sprite = ListSpriteDice[short.Parse(_valueText[1]) - 1];
                            Dice3.GetComponent<Image>().sprite = ListSpriteDice[short.Parse(_valueText[2]) - 1];
                            // When all three dice are equal, both pots lose to the dealer whatever
                            // "b" says. That check comes before the Tai and Xiu branches.
                            if(short.Parse(_valueText[0])  == short.Parse(_valueText[1]) && short.Parse(_valueText[0]) == short.Parse(_valueText[2]))
                            {
                                WinTai.SetActive(false);
                                WinXiu.SetActive(false);
                                ShowNotificatonOnGame("Bộ ba đồng nhất, nhà cái thắng.");
                                PotTai.GetComponent<PotBetController>().showResultMatch(false, BotDealer);
                                PotXiu.GetComponent<PotBetController>().showResultMatch(false, BotDealer);
                            }
                            else if (result == 1)
                            {
                                WinTai.SetActive(true);
                                PotTai.GetComponent<PotBetController>().showResultMatch(true, BotDealer);
                                PotXiu.GetComponent<PotBetController>().showResultMatch(false, BotDealer);
                            }
                            else if (result == 2)
                            {
                                WinXiu.SetActive(true);
                                PotTai.GetComponent<PotBetController>().showResultMatch(false, BotDealer);
                                PotXiu.GetComponent<PotBetController>().showResultMatch(true, BotDealer);
                            }
                        }
                        Dia.GetComponent<XocDiaController>().ShowResultTaiXiu();
                        NumbTaiPlayer.text = _TaiXiuModel.NumbTai.ToString();
                        NumbXiuPlayer.text = _TaiXiuModel.NumbXiu.ToString();
                        TotalBetXiu.text = MPHelper.FormatGameMoney(_TaiXiuModel.TotalXiuBet);
                        TotalBetTai.text = MPHelper.FormatGameMoney(_TaiXiuModel.TotalTaiBet);
                        BetTai.text = MPHelper.FormatGameMoney(_TaiXiuModel.TaiBet);
                        BetXiu.text = MPHelper.FormatGameMoney(_TaiXiuModel.XiuBet);
                        CounterTimeWaiting.SetActive(true);
                        CounterTimeWaiting.GetComponent<CounterLabel>().CounterToGameStart(10);
                        BaseGameController.myPlayer.Money = money;
                        MyPlayerUI.GetComponent<OutGamePlayerController>().UpdatePlayerMoney(BaseGameController.myPlayer);
                        // A negative winMoney shows the lose overlay, a positive one the win
                        // overlay. Zero shows neither.
                        ShowWinMoney(winMoney, true);
                        StartCoroutine(UpdateHistoryMatch(result));
                        TxtMatchStatus.GetComponent<Text>().text = "Chờ bắt đầu trận mới.";
                        LoadTaiXiuUI();
                        
                    });
                }, 0);
                break;
            // Leave notice. It is acted on only when the uid is the local player's, which is the
            // answer to the quit request sent by CancelMatch. The balance comes from field "30"
            // when present, otherwise from field "8", and then HomeScene is loaded.
            case 1103:
                BeardedManStudios.Threading.Task.Run(() =>
                {
                    int uidOut = int.Parse(response["uid"].ToString());
                    if (uidOut == BaseGameController.myPlayer.Uid)
                    {
                        UnityMainThreadDispatcher.Instance().Enqueue(() =>
                        {
                            if (response["30"] != null)
                            {
                                var moneyCancel = long.Parse(response["30"].ToString());                                
                                BaseGameController.myPlayer.Money = moneyCancel;
                            }
                            else
                            {
                                var money = long.Parse(response["8"].ToString());                                
                                BaseGameController.myPlayer.Money = money;
                            }
                            goToScecen("HomeScene");
                        });
                    }
                }, 0);
                break;

            // History page data is forwarded only while the history popup is open, so replies that
            // arrive after it closes are dropped.
            case 108:
                if (PopupHistory.activeSelf)
                {
                    PopupHistory.GetComponent<HistoryTXController>().pasterDataResponse(response);
                }
                break;
            // Chat lines arrive in two message forms. This one is parsed by RoomChatModel itself,
            // while message 1300 below is built from its "sender" and "msg" keys. Both end in the
            // same chat popup.
            case 105:
                BeardedManStudios.Threading.Task.Run(() =>
                {
                    RoomChatModel _chatData = new RoomChatModel();
                    _chatData.pasterDataChat(response);
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        PopupChat.GetComponent<ChatInGameTaiXiuController>().UpdateChat(_chatData);
                    });
                }, 0);
                break;

            case 1300:
                BeardedManStudios.Threading.Task.Run(() =>
                {
                    RoomChatModel chatModel = new RoomChatModel();
                    chatModel.userName = response["sender"].ToString();
                    chatModel.msg = response["msg"].ToString();
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        PopupChat.GetComponent<ChatInGameTaiXiuController>().UpdateChat(chatModel);
                    });
                }, 0);
                break;

            default:
                break;
        }
    }
#endregion
#region  action
    /// <summary>
    /// Spawns a floating amount label next to the template and destroys it after 4 seconds. Zero
    /// shows nothing. Negative amounts are printed as formatted, with a white-to-gray gradient when
    /// the label has one. Positive amounts get a "+" prefix. The win or lose overlay and its sound
    /// are changed only when EndGame is true.
    /// </summary>
    void ShowWinMoney(long moneyWin, bool EndGame)
    {
        if (moneyWin == 0) return;
        GameObject _WinMoney = Instantiate(TxtWinMoney, TxtWinMoney.transform.position, Quaternion.identity);
        _WinMoney.SetActive(true);
        // Parenting under the template's parent and resetting the scale places the copy in the
        // same canvas spot and at the same size as the template.
        _WinMoney.transform.SetParent(TxtWinMoney.transform.parent);
        _WinMoney.transform.localScale = new Vector3(1f, 1f, 1f);
        Destroy(_WinMoney, 4);
        if (moneyWin < 0)
        {
            _WinMoney.GetComponent<Text>().text = MPHelper.FormatGameMoney(moneyWin);
            if (_WinMoney.GetComponent<Gradient>() != null)
            {
                Gradient _gradient = _WinMoney.GetComponent<Gradient>();
                _gradient.topColor = Color.white;
                _gradient.bottomColor = Color.gray;
            }
            if (EndGame)
            {
                WinObject.SetActive(false);
                LoseObject.SetActive(true);
                MPSoundManager.getInstance().PlaySound("thua");
            }
        }
        else
        {           
            _WinMoney.GetComponent<Text>().text = "+" + MPHelper.FormatGameMoney(moneyWin);
            if (EndGame)
            {
                WinObject.SetActive(true);
                LoseObject.SetActive(false);
                MPSoundManager.getInstance().PlaySound("thangroi");
            }
        }
    }

    /// <summary>
    /// Opens a confirmation dialog. Only its first button is wired, and it calls CancelMatch.
    /// Leaving the scene waits for the server's 1103 reply for this player.
    /// </summary>
    public void CloseAction()
    {
        GameObject _popUp = Instantiate<GameObject>(GameUIInstance.GetPopup());
        _popUp.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().setNotificationText("Bạn có muốn thoát game không?");
        _popUp.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().showDialog(true);

        Button _button = _popUp.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().btn1.GetComponent<Button>();
        _button.onClick.AddListener(delegate
        {
            CancelMatch();
        });
    }

    private void CancelMatch()
    {
        // Sends the quit request for the current match id and shows a loading indicator until the
        // 1103 reply loads HomeScene.
        UDPConnection.getInstance().sendRequest(RequestDataModel.QuitMatch(_TaiXiuModel.MatchID));
        showProgressLoading("Thoát game...");
    }
   
    /// <summary>
    /// Each call clones the notification template under the same parent, so several notices can be
    /// on screen at once. The clone's own controller handles what it shows and how it goes away.
    /// </summary>
    public void ShowNotificatonOnGame(string content)
    {
        GameObject notify = Instantiate(notification, notification.transform.position, Quaternion.identity);
        notify.SetActive(true);
        notify.transform.SetParent(notification.transform.parent.transform);
        notify.GetComponent<NotificationController>().ChangeContent(content);
    }

    /// <summary>
    /// Type 1 opens the top popup, 2 opens history and requests its first list, and 3 opens help.
    /// Any other value does nothing.
    /// </summary>
    public void PopupAction(int type)
    {
        switch (type)
        {
            case 1:
                PopupTop.SetActive(true);
                PopupTop.GetComponent<DialogManager>().showDialog(true);
                break;
            case 2:
                PopupHistory.SetActive(true);
                PopupHistory.GetComponent<DialogManager>().showDialog(true);
                // The history list is requested only after the popup is active, because message
                // 108 is forwarded only while the popup is open.
                PopupHistory.GetComponent<HistoryTXController>().GetListHistory();
                break;
            case 3:
                PopupHelp.SetActive(true);
                PopupHelp.GetComponent<DialogManager>().showDialog(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Turns dragging back on for this object, and for its drag handle when that component exists.
    /// </summary>
    public void ClosePopup()
    {
        gameObject.GetComponent<UIWidgets.Draggable>().enabled = true;
        if (gameObject.GetComponent<UIWidgets.DraggableHandle>() != null)
        {
            gameObject.GetComponent<UIWidgets.DraggableHandle>().enabled = true;
        }
    }

    /// <summary>
    /// Animates one chip from the selected chip button to a random spot in the given pot. The chip
    /// is added to the pot's ListChips and parented to its BetArea first, so the pot controller can
    /// later clear or pay it out. It starts at the area's local origin before the move sets its
    /// path.
    /// </summary>
    private void userBet(GameObject piece, int chip)
    {
        Vector3 to = piece.GetComponent<PotBetController>().GetRandomChipPos();
        GameObject chips = Instantiate<GameObject>(_ChipMove);
        piece.GetComponent<PotBetController>().ListChips.Add(chips);
        chips.transform.SetParent(piece.GetComponent<PotBetController>().BetArea.transform);
        chips.transform.localPosition = new Vector3(0, 0, 0);
        chips.GetComponent<ChipMoveController>().setChipImage(chip, 0);
        Vector3 from = chipView.GetComponent<ChipController>().getChipWihId(chip).transform.position;
        chips.GetComponent<ChipMoveController>().moveChipFromPointToPoint(from, to, BaseGameController.myPlayer.Uid);
    }

     /// <summary>
     /// Sends a bet only while MatchStatus is 2. The amount is pot times the selected chip money,
     /// so the sign of pot carries into the request. For example, pot = -1 with chip money 1000
     /// sends -1000, matching the negative-is-Xiu rule used in server replies. Screen updates wait
     /// for the server's message 100.
     /// </summary>
     public void DatcuaAction(int pot)
    {
        if (_TaiXiuModel.MatchStatus == 2)
        {
            long _betAmount = pot * chipView.GetComponent<ChipController>().getChipMoney();
            UDPConnection.getInstance().sendRequest(RequestDataModel.TaiXiuBetAction(_TaiXiuModel.MatchID, _betAmount));
        }
    }
#endregion
}
