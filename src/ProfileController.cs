/*
 * Loads and shows the logged-in player's profile. Start sends a request through the shared UDP
 * connection. pasterDataResponse picks out the reply with message id 1210 and builds a UserModel
 * from it, and setData fills the labels. The label update is queued through
 * UnityMainThreadDispatcher so that the UI objects are touched from the main thread.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ProfileController : BaseGameController
{
	public GameObject Avatar;

	public GameObject UserName;

	public GameObject Money;

	public GameObject Level;

	public GameObject Experience;

	public GameObject PhoneNumber;

	public GameObject EmailAdress;

	public GameObject Birthday;

	public GameObject Sex;

	protected override void Start()
	{
		base.Start();
		// Runs after base.Start, so the base setup is in place before the request goes out. It
		// requires BaseGameController.myPlayer to be set.
		sendRequest();
	}

	protected override void Update()
	{
	}

	private void sendRequest()
	{
		UDPConnection.getInstance().sendRequest(RequestDataModel.GetUserProfile(BaseGameController.myPlayer.Uid));
	}

	public override void pasterDataResponse(IDictionary response)
	{
		base.pasterDataResponse(response);
		// Only replies that carry a code are examined, and the message id then narrows them to
		// 1210. int.Parse throws if mid or the numeric fields are not numbers.
		if (response["code"] != null)
		{
			if (int.Parse(response["mid"].ToString()) != 1210)
			{
				return;
			}
			UserModel userModel = new UserModel();
			userModel.Avatar = response["avatar"].ToString();
			userModel.UserName = response["username"].ToString();
			userModel.Level = int.Parse(response["level"].ToString());
			userModel.Experience = int.Parse(response["exp"].ToString());
			userModel.Sex = response["sex"].ToString();
			UnityMainThreadDispatcher.Instance().Enqueue(() =>
			{
				setData(userModel);
			});
		}
	}

	private void setData(UserModel userModel)
	{
		setText(UserName, userModel.UserName);
		setText(Money, userModel.Money.ToString());
		setText(Level, userModel.Level.ToString());
		setText(Experience, userModel.Experience.ToString());
		// Empty or missing fields show the placeholder text instead of a blank label.
		setText(PhoneNumber, textIsEmpty(userModel.PhoneNumber) ? "Chưa cập nhật" : userModel.PhoneNumber);
		setText(EmailAdress, textIsEmpty(userModel.EmailAdress) ? "Chưa cập nhật" : userModel.EmailAdress);
		setText(Birthday, textIsEmpty(userModel.Birthday) ? "Chưa cập nhật" : userModel.Birthday);
		setText(Sex, textIsEmpty(userModel.Sex) ? "Chưa cập nhật" : userModel.Sex);
	}

	private Text getText(GameObject gameObject)
	{
		return gameObject.GetComponent<Text>();
	}

	private void setText(GameObject gameObject, string text)
	{
		gameObject.GetComponent<Text>().text = text;
	}

	/// <summary>
	/// Treats null the same as an empty string.
	/// </summary>
	private bool textIsEmpty(string text)
	{
		if (text != null)
		{
			return text.Equals(string.Empty);
		}
		return true;
	}
}
