/*
 * Shows a whole-second countdown in a Text label: CounterToGameStart sets the value and starts one
 * coroutine that lowers it each second until 0.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CounterLabel : MonoBehaviour
{
    private int _counterTime;

	[SerializeField]
	public Text CounterTime;

	private bool isCounting = false;

    public void CounterToGameStart(int time)
    {
        _counterTime = time;
        this.CounterTime.text = _counterTime.ToString();
        // A second call while counting only resets the value, and the running coroutine carries on
        // from it.
        if (isCounting)
        {
            return;
        }
        this.StartCoroutine(counterTime());
    }

    private IEnumerator counterTime()
    {
        isCounting = true;
        while (_counterTime > 0)
        {
            yield return new WaitForSeconds(1);
            _counterTime--;
            if (_counterTime >= 0)
            {
                this.CounterTime.text = _counterTime.ToString();
            }
        }
        isCounting = false;
    }

    void OnDisable()
    {
        isCounting = false;
    }
}
