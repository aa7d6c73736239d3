/*
 * Fills one shop cell from an ItemShopModel: the price in VND, the base and bonus-adjusted game
 * money, the bonus percent and the syntax text. It copies the id, syntax strings and number into
 * public fields for other code to read.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopCellCompoment : MonoBehaviour
{
	[SerializeField]
	Text
		TxtMoneyVN;
	[SerializeField]
	Text
		TxtMoneyGame;
	[SerializeField]
	Text
		TxtMoneyGameOld;
	[SerializeField]
	Text
		TxtSyntax;
	[SerializeField]
	public int
		Id;
	[SerializeField]
	public string
		Syntax1;
	[SerializeField]
	public string
		Syntax2;
	[SerializeField]
	public long
		Number;
	[SerializeField]
	public Button
		btnClick;
	[SerializeField]
	Text
		TxtRate;
	[SerializeField]
	GameObject
		Line;

	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{

	}

	/// <summary>
	/// Sets the data shop.
	/// </summary>
	/// <param name="userData">User data.</param>
	public void setDataShop (ItemShopModel userData)
	{
		TxtMoneyVN.text = MPHelper.FormatGameMoney (userData.Money) + "VND";
		//old
		TxtMoneyGameOld.text = MPHelper.FormatGameMoney (userData.VirtualAmt);
		TxtRate.text = "+" + userData.percentRate.ToString () + "%";
		//new number
		TxtMoneyGame.text = MPHelper.FormatGameMoney (userData.VirtualAmt + (userData.VirtualAmt * userData.percentRate / 100f));
		// This branch runs when either syntax is set, but the label shows only Syntax1 and Number.
		if (userData.Syntax1 != null || userData.Syntax2 != null) {
			TxtSyntax.text = "Soạn: " + userData.Syntax1 + " Gửi " + userData.Number;
			this.Syntax1 = userData.Syntax1;
			this.Syntax2 = userData.Syntax2;
			this.Number = userData.Number;
		}
		this.Id = userData.Id;
		// Line is shown for a positive rate, and this method never hides it otherwise.
		if (userData.percentRate > 0)
			Line.SetActive (true);
	}
}
