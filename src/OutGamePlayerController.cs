/*
 * Fills an out-of-game player panel from a UserModel. Level, formatted money and user name go into
 * whichever Text fields are assigned, and the avatar URL is passed to a ListViewImagesComponent on
 * the Avatar object. UpdatePlayerMoney refreshes only the money text.
 */
using UnityEngine;
using UnityEngine.UI;
using UIWidgetsSamples;
public class OutGamePlayerController : MonoBehaviour {

	[SerializeField]
	private GameObject Avatar;
	[SerializeField]
	private Text Level;
	[SerializeField]
	private Slider SliderExp;
	[SerializeField]
	private Text Money;
	[SerializeField]
	private Text UserName;
	public void LoadPlayerData(UserModel playerData)
	{
		// set leveL
		if(Level!=null)
		{
			Level.text=playerData.Level+"";
		}

		if(Money!=null)
		{
			Money.text=MPHelper.FormatMoney(playerData.Money);
		}
		if(UserName!=null)
		{
			UserName.text=playerData.UserName;
		}

		//Load avatar
		//get gameObject avatar:
		if (Avatar != null){
			ListViewImagesComponent SelectedAvatarComponent = Avatar.GetComponent<ListViewImagesComponent>();
			ListViewImagesItem data = new ListViewImagesItem();
			// The image is shown in cycle mode, and its requested height is taken from the image's
			// current width (sizeDelta.x).
			SelectedAvatarComponent.isCycleImage = true;
			data.Url=MPHelper.GetAvatarUrl(playerData.Avatar);
			data.Height = SelectedAvatarComponent.Image.rectTransform.sizeDelta.x;
			SelectedAvatarComponent.SetData(data);

		}
	}
	public void UpdatePlayerMoney(UserModel playerData)
	{
		if(Money!=null)
		{
			Money.text=MPHelper.FormatMoney(playerData.Money);
		}
	}

}
