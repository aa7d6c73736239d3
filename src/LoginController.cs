/*
 * Runs the login scene: password login, account registration behind a captcha, quick play (with a
 * captcha only on the first run) and Facebook login. Each path sends a request through the
 * UDPConnection singleton and shows a loading popup. The flags IsRegisterAction, IsQuickPlayAction
 * and isFbLogin record which path sent the pending request, and when a successful message 1000
 * arrives the response handler reads them to decide which credentials and login channel to save.
 * On the first Start of an app run, the saved channel (1 password, 2 quick play, 3 Facebook)
 * replays that login automatically. Message 98 supplies the captcha text that the user must
 * retype.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Facebook.Unity;
using System.Collections.Generic;
using System;

public class LoginController : BaseGameController
{
    [SerializeField] private GameObject MainView;
    [SerializeField] private GameObject LoginView;
    [SerializeField] private GameObject RegisterView;
    [SerializeField] private InputField TxtUserName;
    [SerializeField] private InputField TxtPass;
    [SerializeField] private InputField TxtRegUserName;
    [SerializeField] private InputField TxtRegPass;
    [SerializeField] private InputField TxtRegRePass;
    [SerializeField] private Text LblVersion;
    [SerializeField] private Text LblHotLine;
    /// <summary>
    /// Captcha dialog shared by registration and first-run quick play; CapChaAction compares its
    /// input with appConfig.CapCha.
    /// </summary>
    [SerializeField] private GameObject PopupCapCha;
    public GameObject Group;
    public GameObject HuongDan;

    /// <summary>
    /// Path flags read by the message 1000 handler; each action sets its own flag and clears some
    /// of the others.
    /// </summary>
    private bool IsRegisterAction;
    private bool IsQuickPlayAction;

    private bool isFbLogin;
    // Use this for initialization
    protected override void Start()
    {
        // The player model is created if absent, and its Uid is set to -1 before base.Start runs.
        if(myPlayer == null)
        {
            myPlayer = new UserModel();
        }
        // Destroys the music object the lobby keeps across scenes, so the music stops on returning
        // to login.
        if (MusicBg != null)
        {
            Destroy(MusicBg);
        }
        myPlayer.Uid = -1;
        base.Start();
        LblVersion.text = Application.version+"@"+appConfig.PartnerID;
        LblHotLine.text = appConfig.gameConFig.HotLine;
        // An empty saved user name leaves both fields as the scene has them; AutoLogin later sends
        // whatever these fields hold.
        if (appConfig.SaveUserName.Length > 0)
        {
            TxtUserName.text = appConfig.SaveUserName;
            TxtPass.text = appConfig.SavePass;
        }
        if (popupLoading != null)
        {
            hideProgressLoading();
        }

        if (!UDPConnection.getInstance ().Ready) {
			UDPConnection.getInstance ().disconnectServer ();

        }
        if(ListShop.Count > 0)
        {
            ListShop.Clear();
        }
        // AppStart is set before any auto-login, so returning to this scene does not log in again
        // while it stays true. Channel 0, which the lobby's logout saves, starts no auto-login.
        if (!appConfig.AppStart)
        {
            appConfig.AppStart = true;
            if (appConfig.LastChanelLogin == 1)
            {
                StartCoroutine(AutoLogin());
            }else if(appConfig.LastChanelLogin == 3)
            {
                LoginWithFbAction();
            }else if(appConfig.LastChanelLogin == 2)
            {
                QuickPlayAction();
            }
        }
    }

    // Update is called once per frame
    protected override  void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Awake runs before Start, so the connection is marked logged out before any login request is
    /// sent.
    /// </summary>
    void Awake()
    {
        UDPConnection.getInstance().setLogged(false);
    }
    /// <summary>
    /// Passed to FB.Init as the hide callback: it freezes game time while Unity is hidden and
    /// restores it on return.
    /// </summary>
    void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// Waits 1 s, then initializes the Facebook SDK, or only logs an app activation if the SDK is
    /// already initialized.
    /// </summary>
    IEnumerator FbInit()
    {
        yield return new WaitForSeconds(1.0f);
        if (!FB.IsInitialized)
        {
            FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            FB.ActivateApp();
        }
    }

    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    /// <summary>
    /// Waits 1 s before sending the password login with the field values that Start filled from
    /// saved settings.
    /// </summary>
    IEnumerator AutoLogin()
    {
        showProgressLoading("Đăng nhập...");
        IsRegisterAction = false;
        yield return new WaitForSeconds(1.0f);
        UDPConnection.getInstance().sendRequest(RequestDataModel.loginData(TxtUserName.text, TxtPass.text));
        isFbLogin = false;
    }

    #region Login Actions
    /// <summary>
    /// An empty field takes focus and aborts without sending a request. The register and quick-play
    /// flags and isFbLogin are cleared, so a successful message 1000 falls to the last branch and
    /// saves these two fields with channel 1.
    /// </summary>
    public void LoginAction()
    {
        IsRegisterAction = false;
        IsQuickPlayAction = false;
        if (TxtUserName.text.Length == 0)
        {
            TxtUserName.Select();
            return ;
        }
        if (TxtPass.text.Length == 0)
        {
            TxtPass.Select();
            return;
        }
        UDPConnection.getInstance().sendRequest(RequestDataModel.loginData(TxtUserName.text, TxtPass.text));
        showProgressLoading("Đăng nhập...");
        isFbLogin = false;
    }
    /// <summary>
    /// Panels sit at x 0 when shown and at ±1400 when off screen; this slides the login panel off
    /// to the left and the register panel in.
    /// </summary>
    public void RegisterViewAction()
    {
        TweenPosition _twPos = TweenPosition.Begin(LoginView, 0.4f, new Vector3(-1400f,0f,0f));
        _twPos.onFinished.Clear();
        TweenPosition _twPos2 = TweenPosition.Begin(RegisterView, 0.4f, Vector3.zero);
        _twPos2.onFinished.Clear();
    }
    /// <summary>
    /// Validates the form, then opens the captcha popup instead of sending anything; CapChaAction
    /// sends the registration once the code matches. Mismatched passwords show a notice and refocus
    /// the repeat field.
    /// </summary>
    public void RegisterAccountAction()
    {
        if(TxtRegUserName.text.Length == 0)
        {
            TxtRegUserName.Select();
            return;
        }
        if (TxtRegPass.text.Length == 0)
        {
            TxtRegPass.Select();
            return;
        }
        if (TxtRegRePass.text.Length == 0)
        {
            TxtRegRePass.Select();
            return;
        }
        if(TxtRegRePass.text != TxtRegPass.text)
        {
            showNotificationmsg("Mật khẩu nhập lại không đúng.");
            TxtRegRePass.Select();
            return;
        }
        IsQuickPlayAction = false;
        isFbLogin = false;
        PopupCapCha.SetActive(true);
        PopupCapCha.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().showDialog(true);
        PopupCapCha.GetComponent<CapChaController>().ReloadCapChaAction();
    }
    /// <summary>
    /// The typed code must equal appConfig.CapCha, which is stored from message 98. On a match,
    /// IsQuickPlayAction selects the quick play login, which leaves the popup open. Otherwise the
    /// registration is sent and IsRegisterAction is set, so a success saves the new account's
    /// credentials.
    /// </summary>
    public void CapChaAction()
    {
        string code = PopupCapCha.GetComponent<CapChaController>().TxtCapCha.text;
        if (!code.Equals(appConfig.CapCha))
        {
            showNotificationmsg("Mã nhập không đúng.");
        }else if (IsQuickPlayAction)
        {
            showProgressLoading("Đăng nhập...");
            UDPConnection.getInstance().sendRequest(RequestDataModel.QuickPlayLogin("QuickPlay", "QuickPlay", true));
            appConfig.SaveUserName = string.Empty;
        }
        else
        {
            PopupCapCha.SetActive(false);
            showProgressLoading("Đăng Ký...");
            IsRegisterAction = true;
            UDPConnection.getInstance().sendRequest(RequestDataModel.RegisterAccount(TxtRegUserName.text, TxtRegPass.text));
        }
        
    }
    public void BackLoginView()
    {
        TweenPosition _twPos = TweenPosition.Begin(LoginView, 0.4f, Vector3.zero);
        _twPos.onFinished.Clear();
        TweenPosition _twPos2 = TweenPosition.Begin(RegisterView, 0.4f, new Vector3(1400f, 0f, 0f));
        _twPos2.onFinished.Clear();
    }

    public void BackMainView()
    {
        TweenPosition _twPos = TweenPosition.Begin(MainView, 0.4f, Vector3.zero);
        _twPos.onFinished.Clear();
        TweenPosition _twPos2 = TweenPosition.Begin(LoginView, 0.4f, new Vector3(1400f, 0f, 0f));
        _twPos2.onFinished.Clear();
    }

    /// <summary>
    /// Requests read permissions for profile, email and friends; AuthCallback continues once the
    /// SDK returns.
    /// </summary>
    public void LoginWithFbAction()
    {
        IsRegisterAction = false;
        var perms = new List<string>() { "public_profile", "email", "user_friends" };
        FB.LogInWithReadPermissions(perms, AuthCallback);
        showProgressLoading("Đang tải dữ liệu...");
    }
    /// <summary>
    /// Only a logged-in SDK state counts as success: the access token's user ID is sent as the
    /// open-ID login, and isFbLogin is set so that a success saves channel 3. Otherwise the loading
    /// popup is hidden and nothing is sent.
    /// </summary>
    private void AuthCallback(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
            var aToken = Facebook.Unity.AccessToken.CurrentAccessToken;
            Debug.Log(aToken.UserId);
            foreach (string perm in aToken.Permissions)
            {
                Debug.Log(perm);
            }
            UDPConnection.getInstance().sendRequest(RequestDataModel.loginWithOpenID(aToken.UserId));
            showProgressLoading("Đăng nhập ...");
            isFbLogin = true;
        }
        else
        {
            Debug.Log("User cancelled login");
            hideProgressLoading();
        }
    }

    /// <summary>
    /// LoginView is activated before it slides in, so a panel that is disabled in the scene becomes
    /// visible.
    /// </summary>
    public void Win52MainViewDangNhapAction()
    {
        LoginView.SetActive(true);
        TweenPosition _twPos = TweenPosition.Begin(MainView, 0.4f, new Vector3(-1400f, 0f, 0f));
        _twPos.onFinished.Clear();
        TweenPosition _twPos2 = TweenPosition.Begin(LoginView, 0.4f, Vector3.zero);
        _twPos2.onFinished.Clear();
    }

    public void Win52LoginViewDangNhapAction()
    {
        LoginAction();
    }

    public void Win52LoginViewRegisterAction()
    {
        TweenPosition _twPos = TweenPosition.Begin(MainView, 0.4f, new Vector3(-1400f, 0f, 0f));
        _twPos.onFinished.Clear();
        TweenPosition _twPos2 = TweenPosition.Begin(RegisterView, 0.4f, Vector3.zero);
        _twPos2.onFinished.Clear();
    }

    public void Win52LoginViewBackAction()
    {
    }

    public void Win52RegisterViewBackAction()
    {
        TweenPosition _twPos = TweenPosition.Begin(MainView, 0.4f, Vector3.zero);
        _twPos.onFinished.Clear();
        TweenPosition _twPos2 = TweenPosition.Begin(RegisterView, 0.4f, new Vector3(1400f, 0f, 0f));
        _twPos2.onFinished.Clear();
    }

    /// <summary>
    /// Passing true slides Group off to -1400 and the guide panel in to 0; passing false reverses
    /// both.
    /// </summary>
    public void ShowHideHuongDan(bool show)
    {
        Vector3 GroupPos = show ? new Vector3(-1400f, 0f, 0f) : Vector3.zero;
        Vector3 HdPos = show ? Vector3.zero : new Vector3(1400f, 0f, 0f);
        TweenPosition _twPos = TweenPosition.Begin(Group, 0.4f, GroupPos);
        _twPos.onFinished.Clear();
        TweenPosition _twPos2 = TweenPosition.Begin(HuongDan, 0.4f, HdPos);
        _twPos2.onFinished.Clear();
    }

    public void Win52RegisterViewRegisterAction()
    {
        RegisterAccountAction();
    }

    /// <summary>
    /// While FirstAppRunning is true, the captcha must be passed first through CapChaAction. After
    /// one successful quick play, message 1000 clears that setting, and later calls log in
    /// directly.
    /// </summary>
    public void QuickPlayAction()
    {
       
        IsQuickPlayAction = true;
        IsRegisterAction = false;
        isFbLogin = false;
        if (appConfig.FirstAppRunning)
        {
            PopupCapCha.SetActive(true);
            PopupCapCha.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().showDialog(true);
            PopupCapCha.GetComponent<CapChaController>().ReloadCapChaAction();
        }
        else
        {
            showProgressLoading("Đăng nhập...");
            UDPConnection.getInstance().sendRequest(RequestDataModel.QuickPlayLogin("QuickPlay", "QuickPlay", true));
        }
    }
    #endregion

    public void LoginWithFacebookAction()
    {

    }

    /// <summary>
    /// Shows the register panel as a dialog rather than by sliding it in.
    /// </summary>
    public void DoThanhRegisterViewAction()
    {
        RegisterView.SetActive(true);
        RegisterView.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().showDialog(true);
    }

    /// <summary>
    /// Returns when code is missing or 0, so only nonzero codes are handled. Message 1000 is queued
    /// to the main thread because it reads input fields and saves settings. Its branches are tried
    /// in order (register, then Facebook, then quick play), with the password fields as the
    /// fallback. Each branch sets SaveUserName, SavePass and LastChanelLogin, which Start uses for
    /// the next auto-login.
    /// </summary>
    public override void pasterDataResponse(IDictionary response)
    {
        base.pasterDataResponse(response);
        if (response["code"] == null)
        {
            return;
        }
        string Mid = response["mid"].ToString();
        int code = Convert.ToInt32(response["code"].ToString());

        if (code == 0) { return; }

        switch (int.Parse(Mid))
        {
            case 1000:
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    if (IsQuickPlayAction)
                    {
                        // Cleared even if another flag wins below, which ends the first-run
                        // captcha requirement for quick play.
                        appConfig.FirstAppRunning = false;
                    }
                    if (IsRegisterAction)
                    {
                        appConfig.SaveUserName = TxtRegUserName.text;
                        appConfig.SavePass = TxtRegPass.text;
                        appConfig.LastChanelLogin = 1;
                    }else if (isFbLogin)
                    {
                        appConfig.SaveUserName = string.Empty;
                        appConfig.SavePass = string.Empty;
                        appConfig.LastChanelLogin = 3;
                    }
                    else if (IsQuickPlayAction)
                    {
                        appConfig.SaveUserName = string.Empty;
                        appConfig.SavePass = string.Empty;
                        appConfig.LastChanelLogin = 2;
                    }
                    else
                    {
                        appConfig.SaveUserName = TxtUserName.text;
                        appConfig.SavePass = TxtPass.text;
                        appConfig.LastChanelLogin = 1;
                    }
                    appConfig.SaveAppConfig();
                });
                break;
            case 98:
                // Field a holds the captcha text; it is stored for CapChaAction and shown in the
                // popup label.
                string Chars = response["a"].ToString();
                appConfig.CapCha = Chars;
                PopupCapCha.GetComponent<CapChaController>().LblCapCha.text = "Vui lòng nhập mã bảo mật "+Chars+ " để tiếp tục";
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Opens a telephone URI built from the configured hotline number, so the device can dial it.
    /// </summary>
    public void HotLineAction()
    {
        Application.OpenURL("tel://"+appConfig.gameConFig.HotLine);
    }

}
