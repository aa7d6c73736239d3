/*
 * Fills one leaderboard row from a TopUserModel. The rank chooses the rank background and which of
 * the king and rank images stay visible, and Type chooses a star icon for level boards or a money
 * icon for money boards. Then the avatar, name, rank number, level, money and Id are set. The
 * avatar is requested only on a local-area-network connection, and its image is hidden for a
 * second.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using UIWidgetsSamples;

public class TopCellComponent : MonoBehaviour {
	[SerializeField]
	private GameObject ImgRank;
	[SerializeField]
	private GameObject ImgKing;
	[SerializeField]
	private GameObject ImgStar;
	[SerializeField]
	private GameObject Avatar;
	[SerializeField]
	private Text TxtRank;
	[SerializeField]
	private Text UserName;
	[SerializeField]
	private Text Level;
	[SerializeField]
	private Text Money;
	[SerializeField]
	private  Sprite imgStar;
	[SerializeField]
	public int Id;
	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void setDataTopUser(TopUserModel userData){
		// Rank 1 keeps the king shown, rank 2 hides it, and rank 3 also hides the rank background.
		// Any other rank also greys the rank number. Nothing here turns hidden images back on.
		if(userData.Rank==1)
		{
            Sprite sprRank = Resources.Load<Sprite>("Image/top/bg_id_top");
            ImgRank.GetComponent<Image>().sprite = sprRank;
			// If Type matches neither board type, imgStar keeps whatever sprite it already held.
			if(userData.Type==(int)TopType.TypeLevel){
                imgStar = Resources.Load<Sprite>("Image/top/gr_4_star");
			}else if(userData.Type==(int)TopType.TypeMoney){
                imgStar = Resources.Load<Sprite>("Image/top/ico_money_1");
			}
            ImgStar.GetComponent<Image>().sprite = imgStar; 
		}
        
		else if(userData.Rank==2)
		{
            Sprite sprRank = Resources.Load<Sprite>("Image/top/bg_id_top");
            ImgRank.GetComponent<Image>().sprite = sprRank;
			if(userData.Type==(int)TopType.TypeLevel){
                imgStar = Resources.Load<Sprite>("Image/top/gr_3_star");
			}else if(userData.Type==(int)TopType.TypeMoney){
                imgStar = Resources.Load<Sprite>("Image/top/ico_money_1");
			}
            ImgStar.GetComponent<Image>().sprite = imgStar; 
			ImgKing.SetActive(false);
		}
        
		else if(userData.Rank==3)
		{
			if(userData.Type==(int)TopType.TypeLevel){
                imgStar = Resources.Load<Sprite>("Image/top/ico_star_yellow");
			}else if(userData.Type==(int)TopType.TypeMoney){
                imgStar = Resources.Load<Sprite>("Image/top/ico_money_1");
			}
            ImgStar.GetComponent<Image>().sprite = imgStar; 
			ImgKing.SetActive(false);
			ImgRank.SetActive(false);
		}
         
        else
        {
			if(userData.Type==(int)TopType.TypeLevel){
                imgStar = Resources.Load<Sprite>("Image/top/ico_star_black");
			}else if(userData.Type==(int)TopType.TypeMoney){
                imgStar = Resources.Load<Sprite>("Image/top/ico_money_2");
			}
            ImgStar.GetComponent<Image>().sprite = imgStar; 
			ImgKing.SetActive(false);
			ImgRank.SetActive(false);
			TxtRank.color=Color.gray;
		}
        var avatarView = Avatar.GetComponent<ListViewImagesComponent>();
		// ReachableViaLocalAreaNetwork means Wi-Fi or cable, so on mobile data the avatar item is
		// never set.
		if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
		{
            var avatarItem = new ListViewImagesItem();
			avatarItem.Url = userData.Avatar;
			avatarItem.Height = 70f;
			avatarView.SetData(avatarItem);
			// Load disables the avatar image, waits one second, then enables it again.
			StartCoroutine(Load(avatarView));
		}
		UserName.text = userData.UserName;
        TxtRank.text = userData.Rank.ToString();
		Level.text = "Level " + userData.Level;
		Money.text = MPHelper.FormatMoney(userData.Money);
		// Stores the user's Id on the cell so it can be read back from the row.
		Id = userData.Id;
         
	}

     

    IEnumerator Load(ListViewImagesComponent _image)
	{
		_image.Image.enabled = false;
		yield return new WaitForSeconds(1.0f);
		_image.Image.enabled = true;
	}
}
