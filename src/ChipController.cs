/*
 * Tracks which of six chip denominations is selected and what each one is worth. The selection
 * lives in static fields, so any script can read the current chip index and its GameObject without
 * holding a reference to this component. The toggle handlers setChip1 to setChip6 change the index
 * and move the highlight. setChipMoney must run first with the table's minimum bet, because
 * getChipMoney multiplies the stored value and returns 0 until then.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChipController : MonoBehaviour
{
	/// <summary>
	/// Minimum bet from the last setChipMoney call. It stays 0 until that call, so every chip is
	/// worth 0 before it.
	/// </summary>
	private long _minbet;

	/// <summary>
	/// Shared by all instances. Start resets it to the blue chip, so it is null until some
	/// instance's Start has run.
	/// </summary>
	public static GameObject CurrentChipObject;

	/// <summary>
	/// Selected chip index from 1 to 6, using the same numbering as the cases in getChipMoney and
	/// getChipWihId.
	/// </summary>
	public static int CurrentChip = 1;

	[SerializeField]
	public GameObject chipBlue;

	[SerializeField]
	public GameObject chipGreen;

	[SerializeField]
	public GameObject chipYellow;

	[SerializeField]
	public GameObject chipRed;

	[SerializeField]
	public GameObject chipPurple;

	[SerializeField]
	public GameObject chipBlack;

	/// <summary>
	/// Labels for the six denominations. Chip5 and Chip6 may be left unassigned because
	/// setChipMoney checks them for null; Chip1 to Chip4 must be assigned.
	/// </summary>
	[SerializeField]
	private Text Chip1;

	[SerializeField]
	private Text Chip2;

	[SerializeField]
	private Text Chip3;

	[SerializeField]
	private Text Chip4;

	[SerializeField]
	private Text Chip5;

	[SerializeField]
	private Text Chip6;

	private void Start()
	{
		ChipController.CurrentChip = 1;
		ChipController.CurrentChipObject = chipBlue;
	}

	private void Update()
	{
	}

	/// <summary>
	/// Toggle callback that ignores isChecked, so checking or unchecking both select chip 1. It
	/// returns early when chip 1 is already current, which avoids deselecting and reselecting the
	/// same object.
	/// </summary>
	public void setChip1(bool isChecked)
	{
		if (ChipController.CurrentChip == 1)
		{
			return;
		}
		ChipController.CurrentChip = 1;
		// The index is already updated at this point. If the current object has no XocDiaChipItem,
		// the index changes but the stored object and its highlight stay as they were.
		if (ChipController.CurrentChipObject.GetComponent<XocDiaChipItem>() == null)
		{
			return;
		}
		ChipController.CurrentChipObject.GetComponent<XocDiaChipItem>().SetSelectChip(false);
		ChipController.CurrentChipObject = chipBlue;
		ChipController.CurrentChipObject.GetComponent<XocDiaChipItem>().SetSelectChip(true);
	}

	public void setChip2(bool isChecked)
	{
		if (ChipController.CurrentChip == 2)
		{
			return;
		}
		ChipController.CurrentChip = 2;
		if (ChipController.CurrentChipObject.GetComponent<XocDiaChipItem>() == null)
		{
			return;
		}
		ChipController.CurrentChipObject.GetComponent<XocDiaChipItem>().SetSelectChip(false);
		ChipController.CurrentChipObject = chipGreen;
		ChipController.CurrentChipObject.GetComponent<XocDiaChipItem>().SetSelectChip(true);
	}

	public void setChip3(bool isChecked)
	{
		if (ChipController.CurrentChip == 3)
		{
			return;
		}
		ChipController.CurrentChip = 3;
		if (ChipController.CurrentChipObject.GetComponent<XocDiaChipItem>() == null)
		{
			return;
		}
		ChipController.CurrentChipObject.GetComponent<XocDiaChipItem>().SetSelectChip(false);
		ChipController.CurrentChipObject = chipYellow;
		ChipController.CurrentChipObject.GetComponent<XocDiaChipItem>().SetSelectChip(true);
	}

	public void setChip4(bool isChecked)
	{
		if (ChipController.CurrentChip == 4)
		{
			return;
		}
		ChipController.CurrentChip = 4;
		if (ChipController.CurrentChipObject.GetComponent<XocDiaChipItem>() == null)
		{
			return;
		}
		ChipController.CurrentChipObject.GetComponent<XocDiaChipItem>().SetSelectChip(false);
		ChipController.CurrentChipObject = chipRed;
		ChipController.CurrentChipObject.GetComponent<XocDiaChipItem>().SetSelectChip(true);
	}

	public void setChip5(bool isChecked)
	{
		if (ChipController.CurrentChip == 5)
		{
			return;
		}
		ChipController.CurrentChip = 5;
		if (ChipController.CurrentChipObject.GetComponent<XocDiaChipItem>() != null)
		{
			ChipController.CurrentChipObject.GetComponent<XocDiaChipItem>().SetSelectChip(false);
			ChipController.CurrentChipObject = chipPurple;
			ChipController.CurrentChipObject.GetComponent<XocDiaChipItem>().SetSelectChip(true);
		}
	}

	public void setChip6(bool isChecked)
	{
		ChipController.CurrentChip = 6;
		if (ChipController.CurrentChipObject.GetComponent<XocDiaChipItem>() != null)
		{
			ChipController.CurrentChipObject.GetComponent<XocDiaChipItem>().SetSelectChip(false);
			ChipController.CurrentChipObject = chipBlack;
			ChipController.CurrentChipObject.GetComponent<XocDiaChipItem>().SetSelectChip(true);
		}
	}

	/// <summary>
	/// Chip values are fixed multiples of minBet: 1, 3, 10, 30, 100 and 500. With minBet 200 the
	/// labels show the formatted forms of 200, 600, 2000, 6000, 20000 and 100000.
	/// </summary>
	public void setChipMoney(long minBet)
	{
		_minbet = minBet;
		Chip1.text = MPHelper.FormatPotBet(minBet);
		Chip2.text = MPHelper.FormatPotBet(minBet * 3);
		Chip3.text = MPHelper.FormatPotBet(minBet * 10);
		Chip4.text = MPHelper.FormatPotBet(minBet * 30);
		if (Chip5 != null)
		{
			Chip5.text = MPHelper.FormatPotBet(minBet * 100);
		}
		if (Chip6 != null)
		{
			Chip6.text = MPHelper.FormatPotBet(minBet * 500);
		}
	}

	/// <summary>
	/// Returns the stake for the selected chip. For example, CurrentChip 4 with _minbet 200 gives
	/// 6000, and any index outside 1 to 6 gives 0.
	/// </summary>
	public long getChipMoney()
	{
		switch (ChipController.CurrentChip)
		{
		case 1:
			return _minbet;
		case 2:
			return _minbet * 3;
		case 3:
			return _minbet * 10;
		case 4:
			return _minbet * 30;
		case 5:
			return _minbet * 100;
		case 6:
			return _minbet * 500;
		default:
			return 0L;
		}
	}

	/// <summary>
	/// Maps an index to its chip object using the same numbering as CurrentChip. Unknown ids return
	/// null, so callers must check the result.
	/// </summary>
	public GameObject getChipWihId(int chipID)
	{
		switch (chipID)
		{
		case 1:
			return chipBlue;
		case 2:
			return chipGreen;
		case 3:
			return chipYellow;
		case 4:
			return chipRed;
		case 5:
			return chipPurple;
		case 6:
			return chipBlack;
		default:
			return null;
		}
	}
}
