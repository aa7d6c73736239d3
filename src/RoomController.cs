/*
 * Runs the room-list screen for the current game. It asks the server for waiting tables of the
 * selected room type, rebuilds the list from the reply, and sends join or quick-play requests when
 * the player picks a table. Start syncs the background music with the config and shows a top-up
 * prompt once if the player was kicked out. It also preloads the play scene without activating it
 * and slides the header and footer into place. The type buttons change CurrentType and trigger a
 * reload, and a mid 1201 reply replaces ListMatch, sorts it and redraws the cells on the main
 * thread.
 */
using UnityEngine;
using System.Collections;
using BeardedManStudios.Threading;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine.UI;

public class RoomController : BaseGameController
{

	[SerializeField]
	GameObject[] BtnTypes;

	[SerializeField]
	GameObject ListMatchUI;

	[SerializeField]
	GameObject RoomCell4Player;

	[SerializeField]
	GameObject Roomcell6Player;

	[SerializeField]
	GameObject Roomcell8Player;

	[SerializeField]
	GameObject Roomcell32Player;

    AsyncOperation async;

	/// <summary>
	/// Sent with every waiting-list request. It starts as TypeTapSu, which is also the fallback in
	/// SelectType.
	/// </summary>
	[SerializeField]
	RoomType CurrentType = RoomType.TypeTapSu;

	[SerializeField]
	List<RoomModel> ListMatch = new List<RoomModel> ();

	[SerializeField]
	GameObject HeaderView;

	[SerializeField]
	GameObject FooterView;

	[SerializeField]
	GameObject Temd1;



	[SerializeField]
	GameObject Temd2;

	protected override void Start ()
	{

		base.Start ();
		// The music object is only toggled when its active state differs from the BackGroundSound
		// setting. Without a MusicBg this step is skipped.
		if (MusicBg != null) {
			if (appConfig.BackGroundSound) {
				if (!MusicBg.activeSelf) {
					MusicBg.SetActive(true);
				
				}
			} else {
				if (MusicBg.activeSelf) {
					MusicBg.SetActive(false);
				}
			}
		}
		StartCoroutine (LoadWaitingRoom ());
		if(myPlayer.IsOutGame)
		{
			var Popup =Instantiate(GameUIInstance.GetPopup());
			Popup.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().setNotificationText("Bạn bị kick ra vì hết tiền, bạn có muốn nạp thêm tiền không?");
			Popup.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().showDialog(true);
		    var CloseBtn= Popup.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().btn1.GetComponent<Button>();
		    CloseBtn.onClick.AddListener(() => MoneyPopupAction());
			// Cleared so the kick-out prompt appears only once per kick.
			myPlayer.IsOutGame=false;		
		}
        StartCoroutine(PrepareLoadScene());
		StartCoroutine (StartSceneAnimation ());
	}
		

	protected override void Update ()
	{
		base.Update ();
	}

	IEnumerator StartSceneAnimation ()
	{
		yield return new WaitForSeconds (0.3f);
		TweenPosition _tpos1 = TweenPosition.Begin (HeaderView, 0.4f, Temd1.transform.localPosition);
		_tpos1.onFinished.Clear ();
		TweenPosition _tpos2 = TweenPosition.Begin (FooterView, 0.4f, Temd2.transform.localPosition);
		_tpos2.onFinished.Clear ();
	}

	IEnumerator PrepareLoadScene()
    {
        yield return new WaitForSeconds(1f);
        {
            Debug.Log("PrepareLoadScene");
            string name = MPHelper.getNameScenePlay(appConfig.gameID);
            // Activation is held back, so the play scene loads in the background but does not
            // replace this scene until allowSceneActivation is set to true. Until then Unity
            // reports progress no higher than 0.9.
            loadSceneAsync = SceneManager.LoadSceneAsync(name);
            loadSceneAsync.allowSceneActivation = false;
        }
        yield return new WaitForSeconds(1f);
        Debug.Log("PrepareLoadScene" + loadSceneAsync.progress);
    }
	
	IEnumerator loadScene(String levelName)
	{
        async = SceneManager.LoadSceneAsync(levelName);
        async.allowSceneActivation = false;
        yield return async;
    }

     

	public void SelectType ()
	{
		// The pressed button is identified by the name of the currently selected object. A name
		// not in the switch leaves roomType at TypeTapSu.
		string btnName = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name;
		GameObject obj = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
        RoomType roomType= RoomType.TypeTapSu;
        Debug.Log("roomType"+btnName);
        switch (btnName)
		{
		case "BtnTapSu":
			{
				roomType = RoomType.TypeTapSu;
			}
			break;
		case "BtnDaiGia":
			{
				roomType = RoomType.TypeDaiGia;
			}
			break;
		case "BtnVip":
			{
				roomType = RoomType.TypeVip;
			}
			break;
		}

		// Pressing the type that is already active does nothing, so no duplicate request is sent.
		if (CurrentType == roomType)
			return;
		
		// Starting the coroutine before CurrentType is assigned still sends the new type. The
		// coroutine runs only up to its 0.1 second wait here and reads CurrentType afterwards.
		StartCoroutine(LoadWaitingRoom());
		CurrentType = roomType;

		// The pressed button gets an opaque image and dark text. Every other button gets a fully
		// transparent image and the other text color.
		for (int i = 0; i < BtnTypes.Length; i++) {
			GameObject _btn = BtnTypes [i];
			if (_btn == obj) {
				Image _img = _btn.GetComponent<Image> ();
				Color _color = _img.color;
				_color.a = 1f;
				_img.color = _color;
				Text[] _chil = _btn.GetComponentsInChildren<Text> ();
			
				foreach (Text _txt in _chil) {
					_txt.color = new Color (0.227450982f, 0.007843138f, 0.007843138f, 1f); 
				}

			} else {
				Image _img = _btn.GetComponent<Image> ();
				Color _color = _img.color;
				_color.a = 0f;
				_img.color = _color;
				Text[] _chil = _btn.GetComponentsInChildren<Text> ();

				foreach (Text _txt in _chil) {
					_txt.color = new Color (0.933333337f, 0.870588244f, 0.0274509806f, 1f); 
				}
			
			}
		}
	}

	IEnumerator LoadWaitingRoom()
	{
		showProgressLoading("Đang tải dữ liệu...");
		yield return new WaitForSeconds(0.1f);
		UDPConnection.getInstance().sendRequest(RequestDataModel.GetWaitingList((int) CurrentType,appConfig.gameID));
	}

	public void ReloadAction ()
	{
		StartCoroutine (LoadWaitingRoom ());
	}

	IEnumerator LoadUIListMatch ()
	{
		// The old cells are destroyed first, so each reply fully replaces what is shown.
		foreach (Transform child in ListMatchUI.transform) {
			Destroy (child.gameObject);
		}

		// The prefab is chosen from the first room's Capacity only and used for every cell.
		// Capacities 4, 6 and 8 get their own table prefabs, and any other value gets the
		// 32-player one. An empty list just leaves the container cleared.
		if (ListMatch.Count > 0) {
			RoomModel _match = ListMatch [0];
			GameObject _MatchCellCached;

			if (_match.Capacity == 4) {
				_MatchCellCached = (GameObject)Resources.Load ("UI/Zenrorio/Table4Player");
			} else if (_match.Capacity == 6) {
				_MatchCellCached = (GameObject)Resources.Load ("UI/Zenrorio/Table6Player");
			} else if (_match.Capacity == 8) {
				_MatchCellCached = (GameObject)Resources.Load ("UI/Zenrorio/Table8Player");
			} else {
				_MatchCellCached = (GameObject)Resources.Load ("UI/Zenrorio/Table32Player");
			}

			for (int i = 0; i < ListMatch.Count; i++) {
				RoomModel _matchData = ListMatch [i];
				GameObject _matchCell = Instantiate (_MatchCellCached);
				_matchCell.GetComponent<TableCellItemController> ().LoadDataMatch (_matchData);
				_matchCell.transform.SetParent (ListMatchUI.transform);
				_matchCell.transform.localScale = new Vector3 (1f, 1f, 1f);
				Button tempButton = _matchCell.GetComponent<Button> ();
                // A local declared inside the loop gives each listener its own MatchID. The button
                // is also named with it, and selectCell reads that name back.
                int tempInt = _matchData.MatchID;
                tempButton.name = tempInt + "";   
                tempButton.onClick.AddListener(() => selectCell(tempInt+""));
			}
		}
		yield return true;
		
	}

    public void selectCell(string MatchID)
	{
		// The parameter is replaced with the selected object's name. For a cell made in
		// LoadUIListMatch, both hold the same MatchID.
		MatchID = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name;
		MPHelper.DebugLog ("select Match: " + MatchID);
        // Game 4 sends a NewJoinGame request, and all other games send JoinGame. Both use false
        // where QuickPlayAction passes true.
        if (appConfig.gameID == 4)
        {
            UDPConnection.getInstance().sendRequest(RequestDataModel.NewJoinGame(false, MatchID, appConfig.gameID));
        }
        else
            UDPConnection.getInstance().sendRequest(RequestDataModel.JoinGame(false, MatchID, appConfig.gameID));
        showProgressLoading ("Vào bàn...");
	}

	/// <summary>
	/// Quick play sends no chosen table. Game 4 sends QuickPlayGame with an empty id, and other
	/// games send JoinGame with id "0".
	/// </summary>
	public void QuickPlayAction(){
        if (appConfig.gameID == 4)
            UDPConnection.getInstance().sendRequest(RequestDataModel.QuickPlayGame(true, string.Empty, appConfig.gameID, 0));
        else
		UDPConnection.getInstance().sendRequest(RequestDataModel.JoinGame(true,"0",appConfig.gameID));
		showProgressLoading ("Vào bàn...");
	}

	public override void pasterDataResponse (IDictionary response)
	{
		// Uses the same guards as the profile screen: no code or code 0 ends handling before mid
		// is parsed.
		base.pasterDataResponse (response);
		if(response["code"]==null)
			return;
		var mid=response["mid"].ToString();
		int code = System.Convert.ToInt32(response["code"].ToString());
		if(code==0)
		{
			return;
		}
		int _mid = System.Int32.Parse (mid);
		switch (_mid) {
		case 1201:
			{
				Task.Run (() =>
				{
					// Emptied first, so each mid 1201 reply replaces the whole list rather than
					// adding to it.
					ListMatch.Clear();
					IList _listResponse = (IList)response ["list"];
					for (int i = 0; i < _listResponse.Count; i++) {
						RoomModel _matchModel = new RoomModel ();
						// Each list entry arrives as a string that RoomModel parses itself.
						_matchModel.pasterDataMatch ((string)_listResponse[i]);
						ListMatch.Add (_matchModel);
					}
                        // OrderBy is stable, so sorting by MinBet and then by NumberPlayer
                        // descending orders by player count first, with ties in ascending bet. For
                        // example, (bet 100, 2 players), (50, 2) and (200, 3) become (200, 3),
                        // (50, 2), (100, 2).
                        ListMatch = ListMatch.OrderBy(match => match.MinBet).ToList();
                        ListMatch = ListMatch.OrderByDescending(match => match.NumberPlayer).ToList();
                        UnityMainThreadDispatcher.Instance ().Enqueue (() =>
					{
						StartCoroutine(LoadUIListMatch ());
					});
				}, 0);
			}
			break;
		}
	}


}
