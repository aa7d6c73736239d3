/*
 * Drives one Ba Cay seat's view on top of IngamePlayerController. It clears the seat's visuals on
 * reset and, at match end, shows the money change, the hand's point text and an end-of-match icon.
 * One EndgameBacayStatus overload hands the signed WinMoney straight to the icon component. The
 * other picks one of the four icon codes from whether this seat is the owner, the win count and
 * the player count, then updateTypeEndMatch maps that code to a resource path. Both overloads
 * remove the bet status first, and both expect Point, when set, to have a Text child.
 */
using UnityEngine;
using UnityEngine.UI;

public class BacayPlayControler : IngamePlayerController
{
    /// <summary>
    /// Codes understood by updateTypeEndMatch; any other value leaves the icon path empty.
    /// </summary>
    public const int WIN = 52;
    public const int LOSE = 53;
    public const int WIN_ALL = 54;
    public const int LOSE_ALL = 55;
	
	[SerializeField]
	public GameObject Point;
	
	[SerializeField]
	public Text MoneyWin;
	[SerializeField]
	public GameObject EndGame;
	
	public override void UpdateData(UserModel userData)
	{
		base.UpdateData(userData);
	}
	
	/// <summary>
	/// Hides the bet view and resets its shown amount to 0; does nothing when BetView is unset.
	/// </summary>
	public void ResetPotView(){
		if(BetView!=null){
			BetView.SetActive(false);
			BetView.GetComponent<BetViewComponent>().UpdateBetMoney(0);
		}
	}

	/// <summary>
	/// Clears the win text, hides the point badge, blanks the end icon with an empty path, and
	/// turns off interaction on the hand. Unlike the other views, the hand view is used without a
	/// null check.
	/// </summary>
	public override void ResetUI(){
		base.ResetUI();
		if (MoneyWin != null)
		{
			MoneyWin.text = string.Empty;
		}
		
		if (Point != null)
		{
			Point.SetActive(false);
		}
		if (EndGame != null)
		{
            EndGame.GetComponent<EndMatchImageComponent>().updateIcon(string.Empty);
		}
        OnHandCardView.GetComponent<OnhandCardController> ().setIsInteractive (false);
	}
	
	/// <summary>
	/// Only positive amounts get an explicit '+', so 5000 shows as "+" plus the formatted 5000,
	/// while zero and negative amounts appear as the formatter returns them.
	/// </summary>
	public void updateMoneyWin(long money)
	{
		string show=MPHelper.FormatGameMoney(money);
		if (money > 0)
		{
			show="+"+show;
		}
		
		MoneyWin.text = show;
	}
    public void EndgameBacayStatus(BacayEndModel _endUserData)
	{
		RemoveBetStatus();
		
		if (EndGame != null)
		{
            EndGame.GetComponent<EndMatchImageComponent>().updateIcon(_endUserData.WinMoney);
		}
		
		updateMoneyWin(_endUserData.WinMoney);

		if(Point!=null){
			Point.SetActive(true);
			Point.GetComponentInChildren<Text>().text=_endUserData.Point;
		}
	}
    /// <summary>
    /// For the owner's seat, a positive WinMoney gives WIN_ALL when countWin is 1 and WIN
    /// otherwise. A non-positive WinMoney gives LOSE_ALL when countWin equals allPlayer - 1 (e.g. 4
    /// players and countWin 3) and LOSE otherwise. Other seats get WIN or LOSE by the sign of
    /// WinMoney alone.
    /// </summary>
    public void EndgameBacayStatus(BacayEndModel _endUserData,int ownweID,int countWin,int allPlayer)
    {
        RemoveBetStatus();

        if (EndGame != null)
        {
            if (_endUserData.Uid == ownweID)
            {
                if (_endUserData.WinMoney > 0)
                {
                    if (countWin == 1)
                    {
                        updateTypeEndMatch(WIN_ALL); // Thắng Cả làng
                    }
                    else
                    {
                        updateTypeEndMatch(WIN); // Thắng
                    }
                }
                else
                {
                    if (countWin == allPlayer - 1)
                    {
                        updateTypeEndMatch(LOSE_ALL); // Thua cả làng
                    }
                    else
                    {
                        updateTypeEndMatch(LOSE); // Thua
                    }
                }

            }
            else
            {
                if (_endUserData.WinMoney > 0)
                {
                    updateTypeEndMatch(WIN); // Thắng
                }
                else
                {
                    updateTypeEndMatch(LOSE); // Thua
                }
            }
        }

        updateMoneyWin(_endUserData.WinMoney);

        if (Point != null)
        {
            Point.SetActive(true);
            // Removes the word "điểm" and trims, so a point text like "9 điểm" shows as "9".
            Point.GetComponentInChildren<Text>().text = _endUserData.Point.Replace("điểm","").Trim();
        }
    }

    /// <summary>
    /// Resolves a result code to a sprite path; an unknown code still calls updateIcon, with an
    /// empty path.
    /// </summary>
    public void updateTypeEndMatch(int type)
    {
        string img = string.Empty;
        switch (type)
        {
            case WIN:
                img = "Win52/Bacay/thang";
                break;
            case LOSE:
                img = "Win52/Bacay/thua";
                break;
            case WIN_ALL:
                img = "Win52/Bacay/ca_lang_sang_tien";
                break;
            case LOSE_ALL:
                img = "Win52/Bacay/Icon_Phat-luong";
                break; 
        }

        if (EndGame != null)
        {
            EndGame.GetComponent<EndMatchImageComponent>().updateIcon(img);
        }
    }
}
