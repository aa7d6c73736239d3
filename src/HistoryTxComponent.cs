/*
 * Fills one betting-history row of the high-low dice game from a HistoryTXModel. The sign of
 * MoneyBet picks the side bet on, with its label and sprite on PotDat, and the amount is shown as
 * an absolute value. Pot picks the result side shown on PotVe, or hides PotVe.
 */
using UIWidgetsSamples;
using UnityEngine;
using UnityEngine.UI;

public class HistoryTxComponent : MonoBehaviour
{
    [SerializeField]
    private Text MatchNumb;
    [SerializeField]
    private Text Time;
    [SerializeField]
    private Text Pot;
    [SerializeField]
    private Text TxtPotVe;
    [SerializeField]
    private Text Result;
    [SerializeField]
    private Text PotMoney;
    [SerializeField]
    private Text WinMoney;
    [SerializeField]
    private Text MatchID;
    [SerializeField]
    private Image PotDat;
    [SerializeField]
    private Image PotVe;
    [SerializeField]
    private Sprite bgTai;
    [SerializeField]
    private Sprite bgXiu;


    // Use this for initialization
    void Start ()
	{
		
	}

	// Update is called once per frame
	void Update ()
	{

	}

    public void SetData(HistoryTXModel _data)
    {
        MatchNumb.text = _data.MatchNum.ToString();
        Time.text = _data.Time;
        Result.text = _data.Result;
        WinMoney.text = MPHelper.FormatGameMoney(_data.WinMoney);
        MatchID.text = _data.MatchID;

        // A positive MoneyBet means "Tài": 5000 shows 5000 with bgTai, while -5000 shows 5000 with
        // bgXiu. Zero also falls into the "Xỉu" branch.
        if (_data.MoneyBet > 0)
        {
            PotMoney.text = MPHelper.FormatGameMoney(_data.MoneyBet);
            Pot.text = "Tài";
            PotDat.sprite = bgTai;
        }
        else
        {
            PotMoney.text = MPHelper.FormatGameMoney(_data.MoneyBet * -1);
            Pot.text = "Xỉu";
            PotDat.sprite = bgXiu;
        }

        PotVe.transform.gameObject.SetActive(true);
        if(_data.Pot == 0)
        {
            // Any Pot other than 0 or 1 is shown as "Xỉu".
            PotVe.transform.gameObject.SetActive(false);
        }
        else if (_data.Pot == 1)
        {
            TxtPotVe.text = "Tài";
            PotVe.sprite = bgTai;
        }
        else
        {
            TxtPotVe.text = "Xỉu";
            PotVe.sprite = bgXiu;
        }



    }

}
