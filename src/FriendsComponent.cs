/*
 * Fills one friend row and sends add or remove requests. setDataListFrends shows the avatar (only
 * on a local-area network), the name, level, money and an online dot. By TypeTab it then shows the
 * UnFriends button (1) or the AddFriends button (2) and records in makefriends which action
 * applies. UnFriend builds the request from Id and makefriends with GetMakeFriend, sends it
 * through UDPConnection and destroys the row.
 */
using System;
using UIWidgetsSamples;
using UnityEngine;
using UnityEngine.UI;

public class FriendsComponent : MonoBehaviour
{

    [SerializeField]
    private GameObject AddFriends;

    [SerializeField]
    private GameObject UnFriends;

    [SerializeField]
    private GameObject Chat;

    [SerializeField]
    private GameObject Avatar;

    [SerializeField]
    private Text UserName;

    [SerializeField]
    private Text Level;

    [SerializeField]
    private Text Money;

    [SerializeField]
    private Text KetBan;

    [SerializeField]
    private Image Online;

    [SerializeField]
    public int Id = 0;

    /// <summary>
    /// True means add and false means remove. It stays false when TypeTab is neither 1 nor 2, so
    /// UnFriend then sends a remove.
    /// </summary>
    private bool makefriends;
 
    // Use this for initialization
    void Start ()
	{
		
	}

	// Update is called once per frame
	void Update ()
	{

	}

    public void setDataListFrends(FriendModel userData, int TypeTab)
    {
        var avatarView = Avatar.GetComponent<ListViewImagesComponent>();
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            var avatarItem = new ListViewImagesItem();

            avatarItem.Url = userData.Avatar;
            avatarItem.Height = 70f;

            avatarView.SetData(avatarItem);

        }

        UserName.text = userData.UserName;
        Level.text = "Level " + userData.Level;
        Money.text = MPHelper.FormatMoney(userData.Money);
        Id = userData.Id;

        Sprite status;

        // Only the value 1 counts as online; any other value gets the red dot.
        if (userData.Online == 1)
        {
            status = Resources.Load<Sprite>("Image/top/bg_point_green");
        }
        else
        {
            status = Resources.Load<Sprite>("Image/top/bg_point_red");
        }

        Online.GetComponent<Image>().sprite = status;

       
        // The buttons are only ever activated here and never hidden.
        if (TypeTab == 1)
        {
            UnFriends.SetActive(true);
            makefriends = false;
        }
        if (TypeTab == 2)
        {
            AddFriends.SetActive(true);
            makefriends = true;
        }

    }


    public void UnFriend()
    {
        UDPConnection.getInstance().sendRequest(GetMakeFriend(Id, makefriends));
        // The row is destroyed right after sending, without waiting for any reply.
        Destroy(gameObject);

    }

    /// <summary>
    /// For Id 42 with makefriends true this builds {"mid":1204,"dest_uid":42,"1":"add"}; with
    /// false, "1" is "remove".
    /// </summary>
    public static JSONObject GetMakeFriend(int Id,bool makefriends)
    {
        JSONObject js = new JSONObject(JSONObject.Type.OBJECT);
        js.AddField("mid", 1204);
        js.AddField("dest_uid", Id);

        if (makefriends)
        {
            js.AddField("1", "add");
        }
        else
        {
            js.AddField("1", "remove");
        }
        return js;
    }

}
