/*
 * Fills two labels with an owner's winnings and experience gain, blanking or hiding each one when
 * its value is not positive.
 */
using UnityEngine;
using UnityEngine.UI;

public class OwnerWinComponent : MonoBehaviour
{
	[SerializeField]
	public Text Money;
	[SerializeField]
	public Text Exp;

	public void updateMoney (long money, long exp)
	{
		// Zero or less only empties the money text and leaves Money.enabled as it was.
		if (money > 0) {
			Money.enabled = true;
			Money.text = "THẮNG " + MPHelper.FormatGameMoney (money) + " " + BaseGameController.appConfig.gameConFig.Currency;
		} else {
			Money.text = string.Empty;
		}
		if (exp > 0) {
			Exp.enabled = true;
			Exp.text = exp.ToString ();
		} else {
			Exp.enabled = false;
		}
	}
}
