/*
 * Shows a player's profile panel and handles its friend and kick buttons. setDataProfile must run
 * first: it fills the labels, loads the avatar, stores the model, uid and friend state, and hides
 * both buttons when the profile is the local player's. AddFriends and KickPlayer then build JSON
 * requests from that stored data and send them through the shared UDP connection.
 */
using UnityEngine;
using UnityEngine.UI;


public class ProfileCompoment : MonoBehaviour
{
	[SerializeField]
	Text
		Birthday;
	[SerializeField]
	Text
		Sex;
	[SerializeField]
	GameObject
		Avatar;
	[SerializeField]
	Text
		Experience;
	[SerializeField]
	Text
		UserName;
	[SerializeField]
	Text
		Level;
	[SerializeField]
	Text
		Level2;
	[SerializeField]
	Text
		LoseMatches;
	[SerializeField]
	Text
		WinMatches;
	[SerializeField]
	Text
		Money;
	[SerializeField]
	Text
		PhoneNumber;
	[SerializeField]
	Text
		EmailAdress;
	[SerializeField]
	public GameObject
		btnKetBan;
	[SerializeField]
	public	GameObject
		btnKick;
	[SerializeField]
	Text
		Banbe;
	public string
		_matchID;
	private ProfileModel _userData;
	private bool
		makefriends;
	int Uid = 0;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	/// <summary>
	/// Sets the data list profile.
	/// </summary>
	/// <param name="usData">User data.</param>
	public void setDataProfile (ProfileModel usData)
	{
		// Kept so GetKickPlayer can read the uid later.
		_userData = usData;
		Birthday.text = usData.Birthday;
		Experience.text = usData.Experience.ToString ();
		UserName.text = usData.UserName;
		Uid = usData.Uid;
		Level.text = usData.Level.ToString ();
		// Level2 is optional and mirrors the first level label.
		if (Level2 != null)
			Level2.text = Level.text;
		LoseMatches.text = usData.LoseMatches.ToString ();
		WinMatches.text = usData.WinMatches.ToString ();

		if (usData.Sex == 1)
			Sex.text = "Nam";
		else
			Sex.text = "Nữ";
		Money.text = MPHelper.FormatMoney (usData.Money);
		PhoneNumber.text = usData.PhoneNumber;
		EmailAdress.text = usData.EmailAdress;
		// Avatar is optional. The item height is taken from the image's current width.
		if (Avatar != null) {
			UIWidgetsSamples.ListViewImagesComponent listView = Avatar.GetComponent<UIWidgetsSamples.ListViewImagesComponent> ();
			UIWidgetsSamples.ListViewImagesItem newItem = new UIWidgetsSamples.ListViewImagesItem ();

			listView.isCycleImage = true;
			newItem.Url = usData.Avatar;
			newItem.Height = listView.Image.rectTransform.sizeDelta.x;

			listView.SetData (newItem);
		}
		// Friend 0 means the two are not friends yet, so the button offers to add. makefriends
		// records which request the next press sends.
		if (usData.Friend == 0) {
			Banbe.text = "Kết bạn";
			makefriends = true;
		} else {
			Banbe.text = "Hủy kết bạn";
			makefriends = false;
		}
		// On one's own profile, both the add-friend and kick buttons are hidden, and either button
		// may be unassigned.
		if (usData.Uid == BaseGameController.myPlayer.Uid) {
			if (btnKetBan != null)
				this.btnKetBan.SetActive (false);
			if (btnKick != null)
				this.btnKick.SetActive (false);
		}
	}

	public void AddFriends ()
	{
		UDPConnection.getInstance ().sendRequest (GetMakeFriend (Uid, makefriends, Banbe));
		// The flag flips after sending, so the next press sends the opposite action, which matches
		// the label that GetMakeFriend has just set.
		makefriends = !makefriends;
	}

	/// <summary>
	/// Besides building message 1204 with action add or remove, it changes the label to show the
	/// state that follows the request.
	/// </summary>
	public static JSONObject GetMakeFriend (int Id, bool makefriends, Text Banbe)
	{
		JSONObject request = new JSONObject (JSONObject.Type.OBJECT);
		request.AddField ("mid", 1204);
		request.AddField ("dest_uid", Id);
		if (makefriends == true) {
			request.AddField ("1", "add");
			Banbe.text = "Hủy kết bạn";
		} else {
			request.AddField ("1", "remove");
			Banbe.text = "Kết bạn";
		}
		return request;
	}

	public JSONObject GetKickPlayer ()
	{
		JSONObject request = new JSONObject (JSONObject.Type.OBJECT);
		request.AddField ("mid", 1117);
		// _userData stays null until setDataProfile runs, so this throws if called earlier.
		request.AddField ("uid", _userData.Uid);
		request.AddField ("match_id", _matchID);
		return request;
	}

	public void KickPlayer ()
	{
		UDPConnection.getInstance ().sendRequest (GetKickPlayer ());
		// Destroys this object's parent, not only the object holding this component.
		Destroy (this.gameObject.transform.parent.gameObject);
	}
}
