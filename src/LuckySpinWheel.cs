/*
 * Spins a wheel to a target angle, plays a sound while it turns, and notifies the
 * LuckySpinController on the BG-tagged object when it stops. isWheel blocks a second spin until
 * then.
 */
using UnityEngine;

public class LuckySpinWheel : MonoBehaviour
{
    [SerializeField]
    private TweenRotation twRotation;
    public float duration;
    private bool isWheel;
    private float counter;

    public int numbCycle = 10;
    // Use this for initialization
    void Start()
    {

    }

    [ContextMenu("start Spin")]
    public void startWheel(int angle)
    {
        if (isWheel)
        {
            return;
        }

        GetComponent<AudioSource>().Play();

        isWheel = true;

        TweenRotation twR = this.gameObject.AddComponent<TweenRotation>();
        twR.from = new Vector3(0, 0, this.gameObject.transform.localEulerAngles.z);
        // With numbCycle 10 and angle 45, the target is 3645 degrees: ten full turns, stopping at
        // 45.
        twR.to = new Vector3(0, 0, 360 * numbCycle + angle);
        twR.duration = duration;
        // twRotation only supplies the easing curve.
        twR.animationCurve = twRotation.animationCurve;
        twR.onFinished.Clear();
        EventDelegate.Add(twR.onFinished, finishWheel);
    }

    void finishWheel()
    {
        GetComponent<AudioSource>().Stop();

        var _main = GameObject.FindGameObjectWithTag("BG");
        _main.GetComponent<LuckySpinController>().FinishWheel();

        isWheel = false;
    }
}
