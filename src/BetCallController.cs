/*
 * Turns a 0..1 bet slider into a bet amount: Curbet = MinBet + round(slider × MaxBet), and it is
 * pushed to the bet text on every change. setBetValue must run first to set MinBet and MaxBet,
 * reset the slider and label the tick marks. The plus and minus buttons step the slider by 0.2,
 * clamped to 0..1.
 */
using UnityEngine;
using UnityEngine.UI;

public class BetCallController : MonoBehaviour {

	[SerializeField]
	private Slider SliderBet;
	
	[SerializeField]
	private GameObject BetText;

	[SerializeField]
	private long MinBet;
	
	[SerializeField]
	private long MaxBet;
	
	[SerializeField]
	public long Curbet;

	[SerializeField]
	private Button BtnCall;

    [SerializeField]
    private Button BtnAllIn;

    [SerializeField]
    private long MatchMinbet;
    
    [SerializeField]
    private Text[] ListMajorTick;

    private int Numb = 50;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void SelectBtnPlus()
	{
		SliderBet.value+=0.2f;
		if(SliderBet.value>1){
			SliderBet.value=1;
		}
		
		// Example: MinBet 1000, MaxBet 5000, slider 0.4 gives 1000 + 2000 = 3000.
		long newValue=(long)Mathf.Round(SliderBet.value*MaxBet);
		Curbet=MinBet+newValue;
		BetText.GetComponent<BetViewComponent>().UpdateBetMoney(Curbet);
	}
	
	public void SelectBtnMinus()
	{
		SliderBet.value-=0.2f;
		if(SliderBet.value<0){
			SliderBet.value=0f;
		}
		
		long newValue=(long)Mathf.Round(SliderBet.value*MaxBet);
		Curbet=MinBet+newValue;
		BetText.GetComponent<BetViewComponent>().UpdateBetMoney(Curbet);
	}

	public void SliderChange()
	{
		long newValue =(long)Mathf.Round(SliderBet.value*MaxBet);

		
		Curbet=MinBet+newValue;
		BetText.GetComponent<BetViewComponent>().UpdateBetMoney(Curbet);
	}

    public void setMaxNumb(int num)
    {
        Numb = num;
    }
	
	public void setBetValue(long minbet,long maxbet,long matchMinbet){
		MinBet=minbet;
        MatchMinbet = matchMinbet; 
		SliderBet.value=0f;
        long max= maxbet-minbet;
        // The slider span is the smaller of maxbet - minbet and 50 × matchMinbet. For example,
        // maxbet 100000, minbet 1000 and matchMinbet 500 give 99000 against 25000, so MaxBet is
        // 25000.
        if (max < 50 * matchMinbet) // 50 = 10 + 5 *8
        {
            MaxBet = max;
        }else
        {
            MaxBet = 50 * matchMinbet;
        }

		Curbet=MinBet;
		BetText.GetComponent<BetViewComponent>().UpdateBetMoney(Curbet);
        for (int i = 0; i < ListMajorTick.Length; i++)
        {
            // Labels are (1.5i + 1) × (MaxBet / 5) using integer division first; with MaxBet 25000
            // they read 5000, 12500, 20000 and so on.
            long numb = MaxBet / 5;
            ListMajorTick[i].text = MPHelper.FormatMoney((i * 1.5 + 1) * numb);
        }
    }
}
