/*
 * Runs the splash scene. It checks for internet access, initializes the Facebook SDK, and advances
 * a loading bar one percent per frame until app config has arrived, then opens LoginScene or
 * SelectCard depending on gameConFig.CashOut. MaxSliderValue caps the bar until pasterDataResponse
 * handles the config reply (mid 1506). The reply then raises the cap to the slider's maximum, or
 * loads the next scene directly when there is no slider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using System;

public class SplashViewController : BaseGameController {
    [SerializeField]
    private Slider sliderLoading;
    [SerializeField]
    private Text txtPercentLoading;
    [SerializeField]
    private int CurrentValue;
    [SerializeField]
    private int MaxSliderValue = 90;
    [SerializeField]
    private GameObject _ReceiveThread;
    protected override void Start () {
        base.Start ();
        // Removes any existing background music object.
        if (MusicBg != null) {
            Destroy (MusicBg);
        }

        // Without a connection the server link is dropped, an error popup whose close button quits
        // the app is queued, and config loading never starts.
        if (!SYSAZAClientUtil.checkInternetAvail ()) {
            UDPConnection.getInstance ().disconnectServer ();
            
            string msg = "Không có kết nối internet, vui lòng kiểm tra lại kết nối mạng.";
            UnityMainThreadDispatcher.Instance ().Enqueue (() => {
                var popup = Instantiate (GameUIInstance.GetNotificationOutGame ());
                popup.GetComponent<CanvasManager> ().Dialog.GetComponent<DialogManager> ().setNotificationText (msg);
                popup.GetComponent<CanvasManager> ().Dialog.GetComponent<DialogManager> ().showDialog (true);
                popup.GetComponent<CanvasManager> ().Dialog.GetComponent<DialogManager> ().btnClose.onClick.AddListener (() => {
                    Application.Quit ();
                });
            });
            return;
        }

        // Keeps the receive-thread object alive across the scene change that follows.
        DontDestroyOnLoad (_ReceiveThread);
        StartCoroutine (LoadAppconfig ());
    }

    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake () {
        StartCoroutine (FbInit ());
    }

    /// <summary>
    /// Passed to FB.Init: freezes game time while the game is hidden and restores it when shown.
    /// </summary>
    private void OnHideUnity (bool isGameShown) {
        if (!isGameShown) {
            Time.timeScale = 0;
        } else {
            Time.timeScale = 1;
        }
    }
    private IEnumerator FbInit () {
        // Waits one second before touching the SDK. If it is already initialized, only the
        // activation event is sent.
        yield return new WaitForSeconds (1);
        if (!Facebook.Unity.FB.IsInitialized) {
            // Initialize the Facebook SDK
            Facebook.Unity.FB.Init (InitCallback, OnHideUnity);
        } else {
            // Already initialized, signal an app activation App Event
            Facebook.Unity.FB.ActivateApp ();
        }
    }
    private void InitCallback () {
        if (Facebook.Unity.FB.IsInitialized) {
            // Signal an app activation App Event
            Facebook.Unity.FB.ActivateApp () ;
        } else {
            Debug.Log ("Failed to Initialize the Facebook SDK");
        }
    }

    // Update is called once per frame
    protected override void Update () {
        base.Update ();
        if (sliderLoading != null) {
            // Example with a slider maxValue of 100: the bar counts up to the default cap of 90
            // and stalls. Once the config reply sets the cap to 100, it continues to 100, and the
            // equality below loads the next scene.
            if (CurrentValue < MaxSliderValue) {
                CurrentValue++;
                sliderLoading.value = CurrentValue;
                txtPercentLoading.text = CurrentValue + "%";
            }
            if (CurrentValue == (int) sliderLoading.maxValue) {
                if (BaseGameController.appConfig.gameConFig.CashOut) {
                    SceneManager.LoadScene ("LoginScene");
                }else{
                    SceneManager.LoadScene ("SelectCard");
                }

            }
        }
    }

    private IEnumerator LoadAppconfig () {
        // With config already present, the scene is loaded at once; otherwise the HTTP request's
        // reply arrives in pasterDataResponse.
        yield return new WaitForSeconds (1);
        if (BaseGameController.appConfig.gameConFig == null) {
            StartCoroutine (WaitForHttpRequest (RequestDataModel.GetAppConfig ()));
        } else {
            //Load Scene
            UnityMainThreadDispatcher.Instance ().Enqueue (() => {
                if (BaseGameController.appConfig.gameConFig.CashOut) {
                    SceneManager.LoadScene ("LoginScene");
                }else{
                    SceneManager.LoadScene ("SelectCard");
                }
                
            });
        }
    }
    public override void pasterDataResponse (System.Collections.IDictionary response) {
        base.pasterDataResponse (response);
        // Replies without a code, or with code 0, are ignored here after the base class has
        // handled them.
        if (response["code"] == null)
            return;
        
        string mid = response["mid"].ToString ();
        int _code = Convert.ToInt32 (response["code"].ToString ());
        if (_code == 0) {
            return;
        }
        int _mid = Int32.Parse (mid);
        // Only the config reply (mid 1506) is handled. It is parsed into appConfig before the next
        // scene is picked from gameConFig.CashOut.
        if (_mid == 1506) {
            appConfig.PasterDataConfig (response);
            if (sliderLoading != null) { //fix for drag slider check
                MaxSliderValue = (int) sliderLoading.maxValue;
            } else {
                UnityMainThreadDispatcher.Instance ().Enqueue (() => {
                    if (BaseGameController.appConfig.gameConFig.CashOut) {
                        SceneManager.LoadScene ("LoginScene");
                    }else{
                        SceneManager.LoadScene ("SelectCard");
                    }
                    
                });
            }
        }
    }
}
