/*
 * Shows a bet amount as money text formatted by MPHelper.FormatMoney.
 */
using UnityEngine;
using UnityEngine.UI;

public class BetViewComponent : MonoBehaviour {

	[SerializeField] private Text LblMoneyBet;

	public void UpdateBetMoney(long _betMoney) {
		LblMoneyBet.text = MPHelper.FormatMoney (_betMoney);
	}
	

}
