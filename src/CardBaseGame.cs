/*
 * Abstract base for card-game scenes: it sets up the match state, sends player actions and routes
 * server replies to handlers that subclasses supply. Awake builds the match from whichever
 * one-shot hand-off in GlobalData is set, and Start then hides the background music object and
 * calls SetupUIStart. Ready, start, card and quit requests go through the UDPConnection singleton,
 * keyed by the current match id. Incoming responses arrive through pasterDataResponse, which uses
 * the "mid" field to pick one of the abstract handlers. Card lists travel as sprite ids joined
 * with '#'.
 */
using System.Collections.Generic;
using BeardedManStudios.Threading;
using LitJson;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public abstract class CardBaseGame : BaseGameController
{
    /// <summary>
    /// Built in LoadUIStart during Awake, so subclasses can read it from Start and SetupUIStart
    /// onward.
    /// </summary>
    protected MatchManager _MatchManager;

    [SerializeField] private GameObject notification;
    [SerializeField] private GameObject LoadingIngame;

    protected bool isPlaying;
    protected string cardData;
    protected int currentTurnId;
    protected int nextTurnID;
    protected int currentOwnerId;
    /// <summary>
    /// Subclasses fill and drain this list; this class only creates it.
    /// </summary>
    protected List<IDictionary> listRespone = new List<IDictionary>();

    protected abstract void SetupMusic();
    protected abstract void SetupUIStart();
    protected abstract void MATCH_READY(IDictionary response);
    protected abstract void MATCH_JOINED(IDictionary response);
    protected abstract void KICK_OUT(IDictionary response);
    protected abstract void MATCH_CANCEL(IDictionary response);
    protected abstract void GET_POKER(IDictionary response);
    protected abstract void MATCH_TURN(IDictionary response);
    protected abstract void MATCH_END(IDictionary response);
    protected abstract void CHAT(IDictionary response);

    #region unity method
    protected virtual void Awake()
    {
        LoadUIStart();
    }

    protected override void Start()
    {
        base.Start();

        if (MusicBg != null)
        {
            MusicBg.SetActive(false);
        }

        SetupUIStart();
    }

    protected override void Update()
    {
        base.Update();
    }
    #endregion

    /// <summary>
    /// Fills _MatchManager from one of two hand-offs, and newGame wins if both are set. A new game
    /// makes the local player the owner: it copies the game id, capacity, match id and minimum bet,
    /// takes the owner's cash as the player's money, and seats the player as a ready owner. A
    /// resumed match takes over GlobalData.matchManager as it is. Each hand-off is set to null once
    /// used, so a later scene load cannot pick up stale data. If neither is set, the freshly built
    /// MatchManager keeps its defaults.
    /// </summary>
    protected void LoadUIStart()
    {
        _MatchManager = new MatchManager();

        if (GlobalData.newGame != null)
        {
            _MatchManager.GameId = appConfig.gameID;
            _MatchManager.OwnerID = myPlayer.Uid;
            _MatchManager.Capacity = GlobalData.newGame.Capacity;
            _MatchManager.Match_id = GlobalData.newGame.Match_id;
            _MatchManager.MinBet = GlobalData.newGame.MinBet;
            myPlayer.Money = GlobalData.newGame.OwnerCash;

            UserModel player = new UserModel();
            player.Uid = myPlayer.Uid;
            player.Avatar = myPlayer.Avatar;
            player.Money = myPlayer.Money;
            player.Level = myPlayer.Level;
            player.UserName = myPlayer.UserName;
            player.Ready = true;
            player.Owner = true;
            _MatchManager.ListPlayer.Add(player);

            GlobalData.newGame = null;
        }
        else if (GlobalData.matchManager != null)
        {
            _MatchManager = GlobalData.matchManager;
            GlobalData.matchManager = null;
        }

        // These mirrors are taken after either branch, so they show the new-game or resumed state.
        isPlaying = _MatchManager.IsPlaying;
        currentTurnId = _MatchManager.curTurnId;
        currentOwnerId = _MatchManager.OwnerID;
    }

    /// <summary>
    /// Splits encoded cards into sprite ids and drops empty pieces: "3#7##12" gives ["3","7","12"],
    /// and "#3#7" gives ["3","7"]. Null or empty input gives null, not an empty array.
    /// </summary>
    protected string[] getSpriteId(string cardData)
    {
        if (cardData == null || cardData.Length == 0)
            return null;

        string[] separators = { "#" };
        return cardData.Split(separators, System.StringSplitOptions.RemoveEmptyEntries);
    }

    /// <summary>
    /// Joins ids with '#' and then strips the leading separator: ["3","7"] builds "#3#7" and
    /// returns "3#7". A null or empty array gives string.Empty.
    /// </summary>
    protected string getCardData(string[] spritesId)
    {
        if (spritesId == null || spritesId.Length == 0)
            return string.Empty;

        string cardData = string.Empty;
        foreach (string sprite in spritesId)
        {
            cardData += "#" + sprite;
        }

        if (cardData.Length > 0)
            cardData = cardData.Substring(1);

        return cardData;
    }

    /// <summary>
    /// Unlike the array overload, this returns null for a null or empty list and keeps the leading
    /// '#': ["3","7"] gives "#3#7". getSpriteId drops the empty first piece, so it still decodes to
    /// ["3","7"].
    /// </summary>
    protected string getCardData(List<string> spritesId)
    {
        if (spritesId == null || spritesId.Count == 0)
            return null;

        string cardData = string.Empty;
        foreach (string sprite in spritesId)
        {
            cardData += "#" + sprite;
        }

        return cardData;
    }

    private IEnumerator HideLoadingScene()
    {
        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// Clones the notification template at the template's position under the same parent. The
    /// template itself stays as the source for later copies.
    /// </summary>
    public void ShowNotificatonOnGame(string content)
    {
        GameObject newMessage = Instantiate(notification, notification.transform.position, Quaternion.identity);
        newMessage.SetActive(true);
        newMessage.transform.SetParent(notification.transform.parent.transform);
        newMessage.GetComponent<NotificationController>().ChangeContent(content);
    }

    /// <summary>
    /// Shows the in-game loading canvas and writes msg into its dialog text. Nothing here hides it
    /// again.
    /// </summary>
    public void ShowProgressLoadingIngame(string msg)
    {
        LoadingIngame.SetActive(true);
        DialogManager dialogManager = LoadingIngame.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>();
        dialogManager.contentText.text = msg;
    }

    /// <summary>
    /// Builds a confirmation popup from the shared prefab. Only btn1 gets a listener, and it sends
    /// the quit request.
    /// </summary>
    public void ShowPopupExit()
    {
        GameObject popupInstance = Instantiate(GameUIInstance.GetPopup());
        popupInstance.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().setNotificationText("Bạn có muốn thoát game không?");
        popupInstance.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().showDialog(true);
        Button button1 = popupInstance.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().btn1.GetComponent<Button>();
        button1.onClick.AddListener(delegate
        {
            SendExit();
        });   
    }

    public void SendReady()
    {
        Debug.Log("SendReady");
        UDPConnection.getInstance().sendRequest(RequestDataModel.ReadyAction(_MatchManager.Match_id));
    }

    public void SendStart()
    {
        Debug.Log("SendStart");
        UDPConnection.getInstance().sendRequest(RequestDataModel.StartMatchAction(_MatchManager.Match_id));
    }

    protected void SendCard(string cardData, bool isGiveUp)
    {
        Debug.Log("SendCard: " + cardData);
        UDPConnection.getInstance().sendRequest(RequestDataModel.PlayerPlayCard(_MatchManager.Match_id, cardData, isGiveUp));
    }

    /// <summary>
    /// Sends the quit request for the current match, then shows a progress message while the reply
    /// is pending.
    /// </summary>
    public void SendExit()
    {
        UDPConnection.getInstance().sendRequest(RequestDataModel.QuitMatch(_MatchManager.Match_id));
        showProgressLoading("Thoát game...");
    }

    /// <summary>
    /// The base handler runs first on every response. A "code" of 0 stops here before "mid" is
    /// read, and any "mid" not listed below is ignored. int.Parse throws if either field is not an
    /// integer. Each matched message hands the same response object to its abstract handler through
    /// Task.Run.
    /// </summary>
    public override void pasterDataResponse(IDictionary response)
    {
        base.pasterDataResponse(response);

        int code = int.Parse(response["code"].ToString());
        if (code == 0)
        {
            return;
        }
        int mid = int.Parse(response["mid"].ToString());
        switch (mid)
        {
            case 1106:
                Debug.Log("MATCH_JOINED");
                Task.Run(() =>
                {
                    MATCH_JOINED(response);
                });
                break;
            case 1117:
                Debug.Log("KICK_OUT");
                Task.Run(() =>
                {
                    KICK_OUT(response);
                });
                break;
            case 1103:
                Debug.Log("MATCH_CANCEL");
                Task.Run(() =>
                {
                    MATCH_CANCEL(response);
                });
                break;
            case 1110:
                Debug.Log("MATCH_READY");
                Task.Run(() =>
                {
                    MATCH_READY(response);
                });
                break;
            case 1112:
                Debug.Log("GET_POKER");
                Task.Run(() =>
                {
                    GET_POKER(response);
                });
                break;
            case 1104:
                Debug.Log("MATCH_TURN");
                Task.Run(() =>
                {
                    MATCH_TURN(response);
                });
                break;
            case 1114:
                Debug.Log("MATCH_END");
                Task.Run(() =>
                {
                    MATCH_END(response);
                });
                break;
            case 1300:
                Debug.Log("MATCH_CHAT");
                Task.Run(() =>
                {
                    CHAT(response);
                });
                break;
        }
    }
}
