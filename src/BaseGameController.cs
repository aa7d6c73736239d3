/*
 * Base of every screen controller. It holds what the screens share (the app config, the logged-in
 * player, the screen that receives server replies, the shop list, the background music and the
 * loading popup), becomes the top controller when it starts, pings the server while a player is
 * logged in and turns the Escape key into BackAction. The replies that every screen answers alike
 * are handled here: every reply hides the loading, a refusal (code 0) shows its message, a login
 * (1000) fills myPlayer, asks for the shop list and opens the home screen, the shop list (1001)
 * fills ListShop and the event texts, and a table joined (1105, 96 for Phom) goes into
 * GlobalData.newGame (a table opened as its owner) or GlobalData.matchManager and opens the game's
 * scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BaseGameController : MonoBehaviour
{
    public static AppConfig appConfig = AppConfig.LoadAppConfig();
    public static UserModel myPlayer;
    public static BaseGameController topController;
    public static List<ShopGroupModel> ListShop = new List<ShopGroupModel>();
    public static GameObject MusicBg;
    public static GameObject popupLoading;

    private const string HTTP_URL = "http://game-server.example:6668/?";
    private const float PING_TIME = 20f;

    [SerializeField] public GameObject PlayerUI;
    protected AsyncOperation loadSceneAsync;
    protected bool isFinishLoad;
    private float pingTime;

    protected virtual void Start()
    {
        topController = this;
        if (PlayerUI != null && myPlayer != null && myPlayer.Uid > 0)
        {
            PlayerUI.GetComponent<OutGamePlayerController>().LoadPlayerData(myPlayer);
        }
    }

    protected virtual void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BackAction();
        }
        if (myPlayer != null && myPlayer.Uid > 0)
        {
            pingTime += Time.deltaTime;
            if (pingTime >= PING_TIME)
            {
                pingTime = 0;
                UDPConnection.getInstance().sendRequest(RequestDataModel.PingToServer());
            }
        }
    }

    public virtual void BackAction()
    {
    }

    public virtual void pasterDataResponse(IDictionary response)
    {
        if (response["code"] == null)
        {
            return;
        }
        int code = Convert.ToInt32(response["code"].ToString());
        int mid = Convert.ToInt32(response["mid"].ToString());
        if (code == 0)
        {
            string msg = response["msg"] != null ? response["msg"].ToString() : string.Empty;
            UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {
                hideProgressLoading();
                showNotificationmsg(msg);
            });
            return;
        }
        UnityMainThreadDispatcher.Instance().Enqueue(hideProgressLoading);
        switch (mid)
        {
            case 1000:
                UserModel player = new UserModel();
                player.PasterData(response);
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    myPlayer = player;
                    UDPConnection.getInstance().setLogged(true);
                    UDPConnection.getInstance().sendRequest(RequestDataModel.GetShopList());
                    SceneManager.LoadScene("HomeScene");
                });
                break;
            case 1105:
            case 96:
                if (response["players"] == null)
                {
                    break; // Tai Xiu's own join: its screen reads it
                }
                if (Convert.ToBoolean(response["newGame"]))
                {
                    NewGameModel newGame = new NewGameModel();
                    newGame.Match_id = Convert.ToString(response["match_id"]);
                    newGame.Capacity = Convert.ToInt32(response["capacity"]);
                    newGame.MinBet = Convert.ToInt64(response["minBet"]);
                    newGame.OwnerCash = Convert.ToInt64(response["cash"]);
                    GlobalData.newGame = newGame;
                }
                else
                {
                    MatchManager matchManager = new MatchManager();
                    matchManager.PasterDataJoinGame(response);
                    GlobalData.matchManager = matchManager;
                }
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    if (loadSceneAsync != null)
                    {
                        loadSceneAsync.allowSceneActivation = true;
                    }
                    else
                    {
                        SceneManager.LoadScene(MPHelper.getNameScenePlay(appConfig.gameID));
                    }
                });
                break;
            case 1001:
                ListShop.Clear();
                foreach (IDictionary group in (IList)response["list"])
                {
                    ShopGroupModel shop = new ShopGroupModel();
                    shop.PasterData(group);
                    ListShop.Add(shop);
                }
                appConfig.gameConFig.msgEventSafe = Convert.ToString(response["msgEventSafe"]);
                appConfig.gameConFig.percentSafe = Convert.ToString(response["percentSafe"]);
                break;
        }
    }

    /// <summary>
    /// Opens the shop.
    /// </summary>
    public void MoneyPopupAction()
    {
        Instantiate(GameUIInstance.GetPopupShop());
    }

    public void showProgressLoading(string msg)
    {
        if (popupLoading == null)
        {
            popupLoading = Instantiate(GameUIInstance.GetLoading());
        }
        LoadingController loading = popupLoading.GetComponent<CanvasManager>().Dialog.GetComponent<LoadingController>();
        loading.Content.text = msg;
        loading.ShowLoading(true);
    }

    public void hideProgressLoading()
    {
        if (popupLoading == null)
        {
            return;
        }
        popupLoading.GetComponent<CanvasManager>().Dialog.GetComponent<LoadingController>().ShowLoading(false);
        Destroy(popupLoading, 0.8f);
        popupLoading = null;
    }

    public void showNotificationmsg(string msg)
    {
        GameObject popup = Instantiate(GameUIInstance.GetNotificationOutGame());
        DialogManager dialog = popup.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>();
        dialog.isDestroy = true;
        dialog.setNotificationText(msg);
        dialog.showDialog(true);
        dialog.btnClose.onClick.AddListener(dialog.CloseAction);
    }

    /// <summary>
    /// Opens a scene; going back to the login screen logs the account out of the server first.
    /// </summary>
    public void goToScecen(string sceneName)
    {
        if (sceneName == "LoginScene")
        {
            UDPConnection.getInstance().sendRequest(RequestDataModel.LogOutGame());
        }
        SceneManager.LoadScene(sceneName);
    }

    /// <summary>
    /// Sends a request over HTTP (key=value query) and queues the {"res":[...]} reply like a socket
    /// reply; a failed request queues a refusal for its mid.
    /// </summary>
    public IEnumerator WaitForHttpRequest(JSONObject request)
    {
        WWW www = new WWW(HTTP_URL + RequestDataModel.GetStringHttpRequest(request));
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            UDPConnection.getInstance().pasterDataResponse(www.text);
        }
        else
        {
            int mid = int.Parse(request.GetField("mid").ToString());
            UDPConnection.getInstance().pasterDataResponse(Messages.BuildErrorMessage(mid, "Không có kết nối internet, vui lòng kiểm tra lại kết nối mạng.").ToString());
        }
    }
}
