/*
 * Drives the lobby scene after login. On Start it shows the unread-message badge, keeps a single
 * background music object alive across scenes, resumes an interrupted match if the player model
 * records one, and fills the headline and event labels from the game config. Game buttons call
 * SelectGameID, SelectGame or SelectGameZenrorio, which store a game ID in appConfig.gameID and
 * load the Tai Xiu or RoomScene scene. The pressed button is kept in _btnGameSelect so that
 * ScaleButton1 can shrink it back after a pop tween. Server responses refresh the event labels and
 * the headline ticker, and the back action asks for confirmation before logging out to LoginScene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class HomeController : BaseGameController
{

    [SerializeField] private GameObject BgMusic;
    [SerializeField] private Text TxtEventRate;
    [SerializeField] private Text TxtEventMsg;
    [SerializeField] private GameObject UnReadMsg;
    [SerializeField] private GameObject ThongBao;
    [SerializeField] private Text TxtUnReadMsg;
    [SerializeField] private GameObject BtnCashOut;
    [SerializeField] private GameObject HeaderView;
    [SerializeField] private GameObject FooterView;
    [SerializeField] private GameObject Temd1;
    [SerializeField] private GameObject Temd2;
    /// <summary>
    /// Set while SelectGameDelayed is pending, so repeated taps are ignored until its wait ends.
    /// </summary>
    private bool isSelectGame;

    protected override void Start()
    {
        base.Start();
        if (myPlayer.UnreadMsg > 0)
        {
            UnReadMsg.SetActive(true);

            TxtUnReadMsg.text = myPlayer.UnreadMsg.ToString();
        }

        // Keeps one music object across scene loads: the first visit adopts this scene's BgMusic,
        // and later visits destroy the new copy so the music neither restarts nor doubles.
        if (MusicBg == null)
        {
            MusicBg = BgMusic;
        }
        else
        {
            Destroy(BgMusic);
        }
        DontDestroyOnLoad(MusicBg);
        if (appConfig.BackGroundSound)
        {
            if (!MusicBg.activeSelf)
            {
                MusicBg.SetActive(true);
            }
        }
        else
        {
            if (MusicBg.activeSelf == true)
            {
                MusicBg.SetActive(false);
            }
        }

        // A positive MatchReJoined marks a match to rejoin; each branch resets it to -1 so the
        // next lobby Start does not rejoin again.
        if (myPlayer.MatchReJoined > 0)
        {
            // Channel 18 has its own scene and is entered by loading it directly; channel 4 uses
            // the NewJoinGame request and every other channel uses JoinGame, both passing the
            // match ID as a string.
            if (myPlayer.channel == 18)
            {
                showProgressLoading("Vào bàn...");
                appConfig.gameID = myPlayer.channel;
                SceneManager.LoadScene("Tai Xiu");
                // LoadScene completes on a later frame, so this reset still runs within the
                // current Start.
                myPlayer.MatchReJoined = -1;
            }
            else if (myPlayer.channel == 4)
            {
                MPHelper.DebugLog("select Match: " + myPlayer.MatchReJoined);
                appConfig.gameID = myPlayer.channel;
                UDPConnection.getInstance().sendRequest(RequestDataModel.NewJoinGame(false, myPlayer.MatchReJoined.ToString(), myPlayer.channel));
                showProgressLoading("Vào bàn...");
                myPlayer.MatchReJoined = -1;
            }
            else
            {
                MPHelper.DebugLog("select Match: " + myPlayer.MatchReJoined);
                appConfig.gameID = myPlayer.channel;
                UDPConnection.getInstance().sendRequest(RequestDataModel.JoinGame(false, myPlayer.MatchReJoined.ToString(), myPlayer.channel));
                showProgressLoading("Vào bàn...");
                myPlayer.MatchReJoined = -1;
            }

        }

        if (!appConfig.gameConFig.CashOut)
        {
            BtnCashOut.SetActive(false);
        }
        ThongBao.GetComponent<ScrollRectSnap_Auto>().updateMsg(appConfig.gameConFig.HeadLine);
        TxtEventMsg.text = appConfig.gameConFig.msgEventSafe;
        TxtEventRate.text = "+" + appConfig.gameConFig.percentSafe + "%";
        StartCoroutine(StartSceneAnimation());
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }


    /// <summary>
    /// Waits 0.3 s, then slides the footer and header over 0.4 s to the local positions of the
    /// Temd2 and Temd1 marker objects; clearing onFinished ensures no earlier callback runs when
    /// these tweens end.
    /// </summary>
    private IEnumerator StartSceneAnimation()
    {
        yield return new WaitForSeconds(0.3f);

        TweenPosition _tpos2 = TweenPosition.Begin(FooterView, 0.4f, Temd2.transform.localPosition);
        _tpos2.onFinished.Clear();
        TweenPosition _tpos1 = TweenPosition.Begin(HeaderView, 0.4f, Temd1.transform.localPosition);
        _tpos1.onFinished.Clear();
    }



    /// <summary>
    /// Button last pressed in the lobby; ScaleButton1 acts on whatever this holds when a pop tween
    /// ends.
    /// </summary>
    GameObject _btnGameSelect;
    /// <summary>
    /// Shrinks the stored button back to scale 1 over 0.1 s, ending the pop started by SelectGameID
    /// or SelectGameDelayed.
    /// </summary>
    private void ScaleButton1()
    {
        TweenScale _twScale1 = TweenScale.Begin(_btnGameSelect, 0.1f, new Vector3(1f, 1f, 1f));
        _twScale1.onFinished.Clear();
    }

    /// <summary>
    /// The pop runs before the availability check, so a button for an unavailable game still
    /// reacts. The tween has zero duration, so the button jumps to 1.2 and its onFinished then
    /// chains ScaleButton1. ID 18 goes to Tai Xiu and every other accepted ID goes to RoomScene.
    /// </summary>
    public void SelectGameID(int GameID)
    {

        bool check = appConfig.checkGameID(GameID);
        Debug.Log("check Game id" + check+"==="+GameID);

        _btnGameSelect = EventSystem.current.currentSelectedGameObject;
        TweenScale _twScale = TweenScale.Begin(_btnGameSelect, 0f, new Vector3(1.2f, 1.2f, 1.2f));
        _twScale.onFinished.Clear();
        EventDelegate.Add(_twScale.onFinished, ScaleButton1);

        if (!check)
        {
            showNotificationmsg("Game đang được phát triển, bạn vui lòng đợi bản cập nhật sau.");
            return;
        }
        if (GameID == 18)
        {
            appConfig.gameID = GameID;
            SceneManager.LoadScene("Tai Xiu");
        }
        else
        {
            appConfig.gameID = GameID;
            SceneManager.LoadScene("RoomScene");
        }
    }
    /// <summary>
    /// Maps the clicked object's name to a game ID. TLMN and SAM open Profile and TopScene and
    /// return without touching appConfig.gameID; POKER, for example, sets 3 and opens RoomScene. An
    /// unmatched name keeps SceneID 0 and still opens RoomScene with game ID 0.
    /// </summary>
    public void SelectGame()
    {
        string name = EventSystem.current.currentSelectedGameObject.name;
        int SceneID = 0;
        switch (name)
        {
            case "TLMN":
                SceneManager.LoadSceneAsync("Profile");
                return;
            case "TLMNDL":
                SceneID = 7;

                break;
            case "SAM":
                SceneManager.LoadSceneAsync("TopScene");
                return;
            case "XITO":
                SceneID = 2;
                break;
            case "XOCDIA":
                SceneID = 17;
                break;
            case "LIENG":
                SceneID = 13;
                break;
            case "BAUCUA":
                SceneID = 10;
                break;
            case "3CAY":
                SceneID = 1;
                break;
            case "POKER":
                SceneID = 3;
                break;
            case "PHOM":
                SceneID = 4;
                break;
            default:
                break;
        }
        appConfig.gameID = SceneID;
        SceneManager.LoadSceneAsync("RoomScene");
    }

    /// <summary>
    /// Scales the button to 1.2 over 0.15 s, chaining ScaleButton1, then waits 0.25 s so the pop is
    /// visible before any load. The check is taken before the wait but acted on after it.
    /// isSelectGame is cleared after the wait on both paths, so the guard reopens even when the
    /// game is unavailable.
    /// </summary>
    private IEnumerator SelectGameDelayed(int GameID)
    {
        bool check = appConfig.checkGameID(GameID);
        Debug.Log("check Game id" + check + "===" + GameID);
        TweenScale _twScale1 = TweenScale.Begin(_btnGameSelect, 0.15f, new Vector3(1.2f, 1.2f, 1.2f));

        _twScale1.onFinished.Clear();
        EventDelegate.Add(_twScale1.onFinished, ScaleButton1);


        yield return new WaitForSeconds(0.25f);
        isSelectGame = false;
        if (!check)
        {
            showNotificationmsg("Game đang được phát triển, bạn vui lòng đợi bản cập nhật sau.");
            yield break;
        }
        if (GameID == 18)
        {
            appConfig.gameID = GameID;
            showProgressLoading("Vào bàn...");
            SceneManager.LoadSceneAsync("Tai Xiu");
        }
        else
        {
            showProgressLoading("Đang tải dữ liệu...");
            appConfig.gameID = GameID;
            SceneManager.LoadSceneAsync("RoomScene");
        }
    }
    /// <summary>
    /// A second tap is ignored while isSelectGame is true. _btnGameSelect must be stored before
    /// StartCoroutine, because the coroutine runs up to its first yield immediately and tweens that
    /// button.
    /// </summary>
    public void SelectGameZenrorio(int GameID)
    {
        if (isSelectGame)
        {
            return;
        }
        isSelectGame = true;
        _btnGameSelect = EventSystem.current.currentSelectedGameObject;
        StartCoroutine(SelectGameDelayed(GameID));
    }

    /// <summary>
    /// Reads mid first, then ignores responses with no code or with code 0. Message 1001 rewrites
    /// the event labels from gameConFig, and 97 carries a headline for the ticker, which is queued
    /// through UnityMainThreadDispatcher so the UI update runs on Unity's main thread. Message 1505
    /// and any other ID do nothing here.
    /// </summary>
    public override void pasterDataResponse(IDictionary response)
    {
        base.pasterDataResponse(response);
        string Mid = response["mid"].ToString();
        if(response["code"] == null)
        {
            return;
        }
        int Code = Convert.ToInt32(response["code"].ToString());

        if (Code == 0) { return; }
        switch (int.Parse(Mid))
        {
            case 1001:
                {
                    TxtEventMsg.text = appConfig.gameConFig.msgEventSafe;
                    TxtEventRate.text = "+" + appConfig.gameConFig.percentSafe + "%";
                    break;
                }
            case 1505:
                break;
            case 97:
                if (response["msg"] != null)
                {
                    string msg = response["msg"].ToString();
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        ThongBao.GetComponent<ScrollRectSnap_Auto>().updateMsg(msg);
                    });
                }
                break;
            default:
                break;

        }

    }

    /// <summary>
    /// Resetting LastChanelLogin to 0 and saving means LoginController's Start matches none of its
    /// auto-login channels on the next launch.
    /// </summary>
    private void LogOutAccount()
    {
        appConfig.LastChanelLogin = 0;
        appConfig.SaveAppConfig();
        goToScecen("LoginScene");
    }
    /// <summary>
    /// Each call instantiates a new confirmation popup; only btn1 gets a listener here, and that
    /// listener logs out.
    /// </summary>
    public override void BackAction()
    {
        GameObject dialog = Instantiate(GameUIInstance.GetPopup());

        dialog.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().setNotificationText("Bạn có muốn đăng xuất  game không?");
        dialog.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().showDialog(true);

        Button BtnOk = dialog.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().btn1.GetComponent<Button>();
        BtnOk.onClick.AddListener(() => {
            LogOutAccount();
        });

    }
}
