using UnityEngine;
using UnityEngine.UI;

public class MsgComponet : MonoBehaviour
{
	[SerializeField]
	GameObject
		Avatar;
	[SerializeField]
	Text
		Sender;
	[SerializeField]
	Text
		Msg;
	[SerializeField]
	public int
		Id;
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	/// <summary>
	/// Sets the data list msg.
	/// </summary>
	/// <param name="userData">User data.</param>
	public void setDataListMsg (MsgModel userData)
	{
		UIWidgetsSamples.ListViewImagesComponent listView = Avatar.GetComponent<UIWidgetsSamples.ListViewImagesComponent> ();
		if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
			UIWidgetsSamples.ListViewImagesItem newItem = new UIWidgetsSamples.ListViewImagesItem ();
			newItem.Url = userData.Avatar;
			newItem.Height = 70;
			listView.SetData (newItem);
		}
		Sender.text = userData.Sender;
		Msg.text = userData.Msg;
		this.Id = userData.Id;
	}

	//xoá 1 item khỏi list
	public void deleteItem ()
	{
		Destroy (this.gameObject);
	}

}
