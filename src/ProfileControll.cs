/*
 * Runs the profile screen. On start it requests the player's profile from the server, and
 * pasterDataResponse feeds the reply into profileModel and then into the ProfileCompoment on
 * ProfileUI. It also opens popups for changing the password, phone, email and birthday. Each
 * popup's second dialog button is wired to a submit method that reads the popup's inputs and sends
 * a JSON request over UDPConnection. The password popup is kept in a field so that a later reply
 * can close it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using BeardedManStudios.Threading;

public class ProfileControll : BaseGameController
{
	[SerializeField]
	private GameObject ProfileUI;

	/// <summary>
	/// The single change-password popup this controller tracks. It is replaced when a new one opens
	/// and destroyed when a mid 1123 reply is handled.
	/// </summary>
	private GameObject popupChanegePass;
	
	/// <summary>
	/// Filled from the profile reply inside Task.Run, then read by LoadProfileUI once that
	/// coroutine is started from the main-thread queue.
	/// </summary>
	private ProfileModel profileModel=new ProfileModel();

	protected override void Start()
	{
		base.Start();
		// The request goes out from a coroutine so that the loading indicator is shown before
		// anything is sent.
		StartCoroutine(LoadProfile());
	}

	protected override void Update()
	{
		base.Update();
	}

	IEnumerator LoadProfileUI()
	{
		// Hands the whole parsed model to the UI component. It is only started from the
		// main-thread queue in the mid 1210 case of pasterDataResponse.
		ProfileUI.GetComponent<ProfileCompoment> ().setDataProfile (this.profileModel);
		yield return true;
	}
	
	IEnumerator LoadProfile()
	{
		showProgressLoading("Đang tải dữ liệu...");
		// The short wait lets the loading overlay appear before the request is sent.
		yield return new WaitForSeconds(0.1f);
		UDPConnection.getInstance().sendRequest(RequestDataModel.GetProfile(myPlayer.Uid));
		GlobalData.TopCell=null;
	}

	public void SelectPopupChangePassword()
	{
		GameUIInstance.InitInstance ();
		// Any earlier popup is destroyed first, so at most one change-password popup is referenced
		// through this field.
		if(popupChanegePass != null)
		{
			Destroy (popupChanegePass);	
		}
		popupChanegePass = Instantiate (GameUIInstance.GetPopupChangePassword ());
		popupChanegePass.GetComponent<CanvasManager> ().Dialog.GetComponent<DialogManager> ().showDialog (true);
		var submit_ = popupChanegePass.GetComponent<CanvasManager> ().Dialog.GetComponent<DialogManager> ().btn2.GetComponent<Button>();
		// The lambda reads the field when the button is clicked, which is the popup created here
		// unless another has been opened since.
		submit_.onClick.AddListener(() => SubmitPassword(popupChanegePass));

	}




	/// <summary>
	/// Validates in a fixed order and stops at the first failure, each with its own notification:
	/// empty old password, empty new password, then a repeat that differs from the new one. For
	/// example, old "a", new "b" and repeat "c" pass the first two checks and fail the third. Only
	/// lengths are checked, so a password of spaces counts as filled.
	/// </summary>
	public void SubmitPassword(GameObject popupChanegePass)
	{
		string passold=popupChanegePass.GetComponent<CanvasManager>().Dialog.GetComponent<ChangePassController>().TxtPassOld.text;
		string passnew=popupChanegePass.GetComponent<CanvasManager>().Dialog.GetComponent<ChangePassController>().TxtPassNew.text;
		string repass=popupChanegePass.GetComponent<CanvasManager>().Dialog.GetComponent<ChangePassController>().TxtRePass.text;
		if (passold.Length == 0)
		{
			
			GameUIInstance.InitInstance ();
			var notification=Instantiate(GameUIInstance.GetNotificationOutGame ());
			notification.GetComponent<CanvasManager> ().Dialog.GetComponent<DialogManager> ().setNotificationText("Mật khẩu cũ không được để trống");
			notification.GetComponent<CanvasManager> ().Dialog.GetComponent<DialogManager> ().showDialog (true);
			return;
		}
		else if (passnew.Length == 0) {
			
			GameUIInstance.InitInstance ();
			var notification=Instantiate(GameUIInstance.GetNotificationOutGame ());
			notification.GetComponent<CanvasManager> ().Dialog.GetComponent<DialogManager> ().setNotificationText("Mật khẩu không được để trống");
			notification.GetComponent<CanvasManager> ().Dialog.GetComponent<DialogManager> ().showDialog (true);
			return;
		} else if (!repass.Equals(passnew)) {
			GameUIInstance.InitInstance ();
			var notification=Instantiate(GameUIInstance.GetNotificationOutGame ());
			notification.GetComponent<CanvasManager> ().Dialog.GetComponent<DialogManager> ().setNotificationText("Mật khẩu không giống nhau");
			notification.GetComponent<CanvasManager> ().Dialog.GetComponent<DialogManager> ().showDialog (true);
			return;
		} 

		// The popup stays open here. It is destroyed when the mid 1123 reply arrives.
		showProgressLoading("Đổi Mk...");
		UDPConnection.getInstance ().sendRequest (GetChangePass(passold,passnew));
	}


	/// <summary>
	/// Both request builders set mid 1123, the same value the reply switch matches to show the
	/// server message and close the password popup.
	/// </summary>
	public static JSONObject GetChangePass(string oldPass,string newPass)
	{
		JSONObject request = new JSONObject(JSONObject.Type.OBJECT);
		request.AddField("mid", 1123);
		request.AddField("password", oldPass);
		request.AddField("new_password", newPass);
		return request;
	}

	/// <summary>
	/// Every request carries uid, email, mobile, birthday and sex. Each submit method therefore
	/// fills the fields it does not edit from myPlayer's current values.
	/// </summary>
	public static JSONObject GetChangeInfo(string fullName,string email,string phone,string birth,string sex)
	{
		JSONObject request = new JSONObject(JSONObject.Type.OBJECT);
		request.AddField("mid", 1123);
		request.AddField("uid", myPlayer.Uid);
		request.AddField("email",email);
		request.AddField("mobile",phone);
		request.AddField("birthday",birth);
		request.AddField("sex",sex);
		return request;
	}


	/// <summary>
	/// The phone, email and birthday editors share one popup prefab. They differ only in the title,
	/// placeholder and note texts and in the submit method wired to the second dialog button. Each
	/// call creates a new popup instance.
	/// </summary>
	public void SelectEditPhone()
	{ 
		GameUIInstance.InitInstance ();
		var popupEdit=Instantiate(GameUIInstance.GetPopupEditProfile());
		popupEdit.GetComponent<CanvasManager> ().Dialog.GetComponent<DialogManager> ().showDialog (true);

		popupEdit.GetComponent<CanvasManager>().Dialog.GetComponent<EditProfileController>().Tilet.text = "NHẬP SỐ ĐIỆN THOẠI";
		popupEdit.GetComponent<CanvasManager>().Dialog.GetComponent<EditProfileController>().Placeholder.text= "Nhập số điện thoại của bạn";
		popupEdit.GetComponent<CanvasManager>().Dialog.GetComponent<EditProfileController>().Note.text= "Số điện thoại dùng để lấy lại mật khẩu và để xác nhận tài khoản khi nhận phần thưởng trong các sự kiện được ZENRORIO tổ chức ";
		var submit_ = popupEdit.GetComponent<CanvasManager> ().Dialog.GetComponent<DialogManager> ().btn2.GetComponent<Button>();
		submit_.onClick.AddListener(() => SubmitPhone(popupEdit));
	}

	public void SubmitPhone(GameObject popupEditPhone)
	{
		// The typed text is sent as-is, with no empty or format check. Email, birthday and sex are
		// taken unchanged from myPlayer.
		string Phone=popupEditPhone.GetComponent<CanvasManager>().Dialog.GetComponent<EditProfileController>().Input.text;
		UDPConnection.getInstance ().sendRequest (GetChangeInfo(myPlayer.UserName,myPlayer.EmailAdress,Phone,myPlayer.Birthday,myPlayer.Sex));
	}

	public void SelectEditEmail()
	{ 
		GameUIInstance.InitInstance ();
		var popupEdit=Instantiate(GameUIInstance.GetPopupEditProfile());
		popupEdit.GetComponent<CanvasManager> ().Dialog.GetComponent<DialogManager> ().showDialog (true);

		popupEdit.GetComponent<CanvasManager>().Dialog.GetComponent<EditProfileController>().Tilet.text = "NHẬP EMAIL";
		popupEdit.GetComponent<CanvasManager>().Dialog.GetComponent<EditProfileController>().Placeholder.text= "Nhập Email của bạn";
		popupEdit.GetComponent<CanvasManager>().Dialog.GetComponent<EditProfileController>().Note.text= "E-mail dùng để lấy lại mật khẩu và để xác nhận tài khoản khi nhận phần thưởng trong các sự kiện được ZENRORIO tổ chức";
		var submit_ = popupEdit.GetComponent<CanvasManager> ().Dialog.GetComponent<DialogManager> ().btn2.GetComponent<Button>();
		submit_.onClick.AddListener(() => SubmitEmial(popupEdit));
	}

	public void SubmitEmial(GameObject popupEditEmail)
	{
		// Only the email changes. Phone, birthday and sex come from myPlayer.
		string Email=popupEditEmail.GetComponent<CanvasManager>().Dialog.GetComponent<EditProfileController>().Input.text;
		UDPConnection.getInstance ().sendRequest (GetChangeInfo(myPlayer.UserName,Email,myPlayer.PhoneNumber,myPlayer.Birthday,myPlayer.Sex));
	}

	public void SelectEditBirthday()
	{ 
 		GameUIInstance.InitInstance ();
		var popupEdit=Instantiate(GameUIInstance.GetPopupEditProfile());
		popupEdit.GetComponent<CanvasManager> ().Dialog.GetComponent<DialogManager> ().showDialog (true);

		popupEdit.GetComponent<CanvasManager>().Dialog.GetComponent<EditProfileController>().Tilet.text = "NHẬP NGÀY SINH";
		popupEdit.GetComponent<CanvasManager>().Dialog.GetComponent<EditProfileController>().Placeholder.text= "Nhập ngày sinh của bạn";
		popupEdit.GetComponent<CanvasManager>().Dialog.GetComponent<EditProfileController>().Note.text= " ";
		var submit_ = popupEdit.GetComponent<CanvasManager> ().Dialog.GetComponent<DialogManager> ().btn2.GetComponent<Button>();
		submit_.onClick.AddListener(() => SubmitBirthday(popupEdit));
	}

	public void SubmitBirthday(GameObject popupEditBirthday)
	{
		// Only the birthday changes, and the typed text is sent without any date parsing.
		string Birthday=popupEditBirthday.GetComponent<CanvasManager>().Dialog.GetComponent<EditProfileController>().Input.text;
		UDPConnection.getInstance ().sendRequest (GetChangeInfo(myPlayer.UserName,myPlayer.EmailAdress,myPlayer.PhoneNumber,Birthday,myPlayer.Sex));
	}

	/// <summary>
	/// Replies without a code are dropped, and so are replies whose code converts to 0. The rest
	/// are routed by mid. For example, code "0" returns before the switch, while code "1" with mid
	/// "1210" refreshes the profile.
	/// </summary>
	public override void pasterDataResponse(IDictionary response)
	{
		base.pasterDataResponse(response);
		if(response["code"]==null)
			return;
		var mid=response["mid"].ToString();
		int code = System.Convert.ToInt32(response["code"].ToString());
		if(code==0)
		{
			return;
		}

		switch(int.Parse(mid))
		{
		case 1210:
			// Parsing runs through Task.Run. Starting the UI coroutine, which touches Unity
			// objects, is queued back onto the main-thread dispatcher.
			Task.Run(() =>
				{
					profileModel.PasterDataInGame(response);
					UnityMainThreadDispatcher.Instance().Enqueue(() =>
					{
						StartCoroutine(LoadProfileUI());
					});
				}, 0);
			break;
		case 1123:
				Task.Run(() =>
					{
						// The message is read before switching threads. Both the notification and
						// the popup destruction happen on the main thread.
						var msg=response["msg"].ToString();
						UnityMainThreadDispatcher.Instance().Enqueue(() =>
						{
							showNotificationmsg(msg);
							if(popupChanegePass != null)
							{
								Destroy (popupChanegePass);	
							}
						});
					}, 0);
				break;
		}


	}
}
