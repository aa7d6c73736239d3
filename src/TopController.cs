/*
 * Requests a player ranking from the server, turns the reply into a list of cells, and lets the
 * user open any listed player's profile. Start and a tab change both run LoadTopUser, which shows
 * a loading indicator and then sends a request for CurrentType built by GetTopUserList. Replies
 * come back through pasterDataResponse. It parses them on a worker task and then queues the UI
 * work back onto the main thread. Tapping a cell calls SelectItemList, and that profile reply
 * reaches ShowProfile through the same handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BeardedManStudios.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TopController : BaseGameController {

    [SerializeField]
    private GameObject TopCell;

    [SerializeField]
    private GameObject ListTopUserUI;

    /// <summary>
    /// SelectType compares each of these with the clicked object by reference, so a tab only gets
    /// highlighted if it is in this array.
    /// </summary>
    [SerializeField]
    private GameObject[] BtnTypes;

    [SerializeField]
    private List<TopUserModel> _ListTopUser = new List<TopUserModel>();
    [SerializeField]
    private List<RoomModel> ListUser = new List<RoomModel>();

    /// <summary>
    /// Read both when the request is built and when each reply row is parsed.
    /// </summary>
    [SerializeField]
    private TopType CurrentType = TopType.TypeMoney;
    [SerializeField]
    private Scrollbar _Scrollbar;
    // Use this for initialization
    protected override void Start() {
        base.Start();
        StartCoroutine(LoadTopUser());
    }

    // Update is called once per frame
    protected override void Update() {
        base.Update();
    }

    public void ActionBack() {

    }

    public void SelectType() {
        // The clicked tab is identified by its GameObject name, and any name other than the two
        // cases falls back to the money ranking.
        string _typestr = EventSystem.current.currentSelectedGameObject.name;
        GameObject _button = EventSystem.current.currentSelectedGameObject;
        TopType _type = TopType.TypeMoney;
        switch (_typestr) {
            case "TopDaiGia":
                _type = TopType.TypeMoney; break;
            case "TopLevel":
                _type = TopType.TypeLevel; break;
            default:
                break;
        }
        // Clicking the tab that is already active returns here, so no duplicate request is sent.
        if (CurrentType == _type) {
            return;
        }

        // The coroutine runs only until its first wait, so CurrentType is already updated on the
        // next line before the request is built.
        StartCoroutine(LoadTopUser());
        CurrentType = _type;
        // The selected tab gets a fully opaque background and one text color, and every other tab
        // gets a transparent background and a second text color.
        for (int i = 0; i < BtnTypes.Length; i++) {
            GameObject _tab = BtnTypes[i];
            if (_tab == _button) {
                Image _image = _tab.GetComponent<Image>();
                Color _color = _image.color;
                _color.a = 1;
                _image.color = _color;
                Text[] _texts = _tab.GetComponentsInChildren<Text>();
                for (int j = 0; j < _texts.Length; j++) {
                    _texts[j].color = new Color(244.0f / 255.0f, 248.0f / 255.0f, 0.0f / 255.0f, 1.0f);
                }
            }else {
                Image _image = _tab.GetComponent<Image>();
                Color _color = _image.color;
                _color.a = 0;
                _image.color = _color;
                Text[] _texts = _tab.GetComponentsInChildren<Text>();
                for (int j = 0; j < _texts.Length; j++) {
                    _texts[j].color = new Color(0f / 255.0f, 237.0f / 255.0f, 248.0f / 255.0f, 1.0f);
                }
            }
        }
    }

    IEnumerator LoadTopUserUI() {
        // Old cells are destroyed first, so repeated loads don't stack rows.
        foreach (Transform child in ListTopUserUI.transform) {
            Destroy(child.gameObject);
        }
        for (int i = 0; i < _ListTopUser.Count; i++) {
            
            var _topcellUI = Instantiate(TopCell, TopCell.transform.position, Quaternion.identity);
            TopCellComponent topcellComponent = _topcellUI.GetComponent<TopCellComponent>();
            topcellComponent.setDataTopUser(_ListTopUser[i]);
            // SetParent keeps the world transform by default, which can change the local scale
            // under a scaled parent, so the scale is set back to one.
            _topcellUI.transform.SetParent(ListTopUserUI.transform);
            _topcellUI.transform.localScale = new Vector3(1,1,1);
            Button tempButton = _topcellUI.GetComponent<Button>();
            // The listener takes no argument, because SelectItemList finds the tapped cell through
            // the event system's selected object.
            tempButton.onClick.AddListener(() => { SelectItemList(); });
        }
		// After a short wait the scrollbar is set to 1, which is the top end of a vertical bar.
		yield return new WaitForSeconds (0.2f);
		_Scrollbar.value = 1;
    }
    public void SelectItemList() {
        GameObject EventButton = EventSystem.current.currentSelectedGameObject;
        TopCellComponent topCell = EventButton.GetComponent<TopCellComponent>();
        // The reply to this profile request arrives later in pasterDataResponse under its own mid.
        UDPConnection.getInstance().sendRequest(RequestDataModel.GetProfile(topCell.Id));
    }

    public void ShowProfile(ProfileModel profileModel) {
        GameUIInstance.InitInstance();
        var popupProfile = Instantiate(GameUIInstance.GetPopupUserProfile());
        popupProfile.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().showDialog(true);
        popupProfile.GetComponent<CanvasManager>().Dialog.GetComponent<ProfileCompoment>().setDataProfile(profileModel);
    }

    /// <summary>
    /// pasterDataResponse matches replies by the same mid value, and "a" carries the TopType as an
    /// integer.
    /// </summary>
    public static JSONObject GetTopUserList(int type) {
        JSONObject request = new JSONObject(JSONObject.Type.OBJECT);
        request.AddField("mid", 1207);
        request.AddField("a", type);
        request.AddField("3", myPlayer.Uid);
        return request;
    }
    IEnumerator LoadTopUser() {
		showProgressLoading ("Đang tải dữ liệu...");
		// The request goes out only after this wait, so code the caller runs right after
		// StartCoroutine takes effect first.
		yield return new WaitForSeconds (0.1f);
        StartCoroutine(WaitForHttpRequest(GetTopUserList((int)CurrentType)));
    }

    public override void pasterDataResponse(IDictionary response) {
        base.pasterDataResponse(response);
        // Replies with no code are ignored, and a code of 0 also returns early, so only nonzero
        // codes reach the switch.
        if (response["code"] == null) {
            return;
        }
        string mId = response["mid"].ToString();
        int errorCode = Convert.ToInt32(response["code"].ToString());
        if (errorCode == 0) {
            return;
        }
        switch (int.Parse(mId)) {
            case 1207:
                // Parsing runs on a worker task, and the cell building is queued to the main
                // thread because Unity objects may only be touched there.
                Task.Run(() => {
                    ListUser.Clear();
                    // Both lists are cleared before the rebuild, so each reply replaces the
                    // ranking instead of adding to it.
                    _ListTopUser.Clear();
                    IList list = (IList)response["list"];
                    for (int i = 0; i < list.Count; i++) {
                        IDictionary _top = (IDictionary)list[i];
                        TopUserModel _topuser = new TopUserModel();
                        _topuser.PasterDataInGame(_top,(int)CurrentType);
                        _ListTopUser.Add(_topuser);
                    }
                    ListUser = ListUser.OrderByDescending(room => room.NumberPlayer).ToList();
                    UnityMainThreadDispatcher.Instance().Enqueue(() => {
                        StartCoroutine(LoadTopUserUI());
                    });
                });
                break;
            case 1210: {
                    // The whole response is parsed into the profile, and the popup is opened on
                    // the main thread.
                    Task.Run(() => {
                        ProfileModel profileModel = new ProfileModel();
                        profileModel.PasterDataInGame(response);
                        UnityMainThreadDispatcher.Instance().Enqueue(() => {
                            ShowProfile(profileModel);
                        });
                    });
                    break;
                }
            case 1204: {
                    break;
                }
            default:
                break;
        }
    }
}
