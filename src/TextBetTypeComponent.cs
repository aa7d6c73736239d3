/*
 * Shows a bet-action label: UpdateStatusBet maps a bet type code to a sprite name, finds that
 * sprite under Resources/Image/xito, and pops the object from half size to full size.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextBetTypeComponent : MonoBehaviour
{
	#region
	private Sprite getSpriteWithName (string nameSprite)
	{
		// Loads every sprite in the folder on each call and returns the first one whose name
		// matches, or null.
		Sprite[] availableSprites = Resources.LoadAll<Sprite>("Image/xito");
		for (int i = 0; i < availableSprites.Length; i++) {
			if (availableSprites [i].name == nameSprite) {
				return availableSprites [i];
			}

		}
		return null;
	}
	#endregion

	public void UpdateStatusBet (int betType)
	{
		string nameBetType = string.Empty;

		// A code outside -1..5 leaves the name empty, so no sprite matches and the image is given
		// null.
		switch (betType) {
		case -1:
			nameBetType = "icon_text_upbo";
			break;
		case 1:
			nameBetType = "icon_text_theo";
			break;
		case 2:
			nameBetType = "icon_text_to";
			break;
		case 0:
			nameBetType = "icon_text_xembai";
			break;
		case 3:
			nameBetType = "icon_text_tohet";
			break;
		case 4:
			nameBetType = "icon_text_bao";
			break;
		case 5:
			nameBetType = "icon_text_fold";
			break;
		}
		Debug.Log ("update Status bet" + betType);
		this.GetComponent<Image> ().sprite = this.getSpriteWithName (nameBetType);
		// Starting at half scale lets the 0.2-second tween grow the icon back to full size.
		this.gameObject.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
		TweenScale tweenScale = TweenScale.Begin (this.gameObject, 0.2f, new Vector3 (1f, 1f, 1f));
		tweenScale.onFinished.Clear ();
	}
}
