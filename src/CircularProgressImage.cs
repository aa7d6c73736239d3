/*
 * Runs a circular countdown by filling an Image fully and tweening its fill amount down to zero
 * over a set time. startCounter picks that time from the configured game ID and passes it to
 * CountingDown, PhomBocBaiCounter uses a fixed 15 seconds, and StopCounter empties the fill and
 * zeroes the counter.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CircularProgressImage : MonoBehaviour
{
    public const float DEFAULT_COUNTDOWN_TIME = 20.0f;
    [SerializeField]
    Image circularSilder;

    [SerializeField]
    private float TimeCounter;
    [SerializeField]
    private float _timeTick = .1f;

    void Start()
    {
        circularSilder.fillAmount = 0f;
    }

    public void CountingDown(bool isStart, float duration)
    {
        // Any existing tween has its start value reset to 0, whether a countdown is starting or
        // being stopped.
        if (this.GetComponent<TweenFillAmount>() != null)
        {
            TweenFillAmount twFillAmount = this.GetComponent<TweenFillAmount>();
            twFillAmount.from = 0;
        }
        if (isStart)
        {
            this.GetComponent<Image>().fillAmount = 1;

            // The fill starts at 1 and the tween runs it down to 0 over duration seconds; clearing
            // onFinished means nothing runs when it ends.
            TweenFillAmount twFillAmount = TweenFillAmount.Begin(gameObject, duration, 0);
            twFillAmount.onFinished.Clear();
        }
        else
        {
            TweenFillAmount twFillAmount = this.GetComponent<TweenFillAmount>();
            if (twFillAmount != null)
                twFillAmount.from = 0;
        }
    }

	public void startCounter()
	{
		// Game IDs 1, 3 and 4 get 15 seconds, and every other ID, listed or not, gets the
		// 20-second default, so gameID 3 runs a 15 s sweep.
		switch (BaseGameController.appConfig.gameID)
		{
		case 2:
		case 7:
		case 8:
		case 12:
		case 13:
			TimeCounter = DEFAULT_COUNTDOWN_TIME;
			break;
		case 1:
			TimeCounter = 15.0f;
			break;
		case 3:
		case 4:
			TimeCounter = 15.0f;
			break;
		default:
			TimeCounter = DEFAULT_COUNTDOWN_TIME;
			break;
		}

		circularSilder.fillAmount = 1;
		CountingDown (true, TimeCounter);
	}

	public void PhomBocBaiCounter(){
		circularSilder.fillAmount = 1;
		CountingDown(true, 15f);
	}

    IEnumerator BeginCouter()
    {
        while (TimeCounter > 0.0f)
        {
            yield return new WaitForSeconds(_timeTick);
            TimeCounter -= _timeTick;
            circularSilder.fillAmount = TimeCounter / DEFAULT_COUNTDOWN_TIME;
        }
    }

    public void StopCounter()
    {
        if (this.GetComponent<TweenFillAmount>() != null)
        {
            TweenFillAmount twFillAmount = this.GetComponent<TweenFillAmount>();
            twFillAmount.from = 0;
        }
        circularSilder.fillAmount = 0;
        TimeCounter = 0;
    }
}
