/*
 * Tweens the fill amount of an Image on the same object, blending from from toward to by the tween
 * factor; Begin starts from the fill currently shown.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tween the image's fill amount.
/// </summary>

public class TweenFillAmount : UITweener
{
    [Range(0f, 1f)]
    public float from = 1f;
    [Range(0f, 1f)]
    public float to = 1f;
    private bool mCached = false;
    private Image mImage;

    [System.ObsoleteAttribute("Use 'value' instead")]
    public float fillAmount { get { return this.value; } set { this.value = value; } }

    void Cache()
    {
        mCached = true;
        mImage = GetComponent<Image>();
    }
    public float value
    {
        get
        {
            // The Image lookup runs only once; with no Image the getter returns 0 and the setter
            // does nothing.
            if (!mCached) Cache();
            return mImage != null ? mImage.fillAmount : 0f;
        }
        set
        {
            if (!mCached) Cache();
            if (mImage != null) mImage.fillAmount = value;
        }
    }
    /// <summary>
    /// For example, from 1, to 0.2 and factor 0.5 set the fill to 0.6.
    /// </summary>
    override protected void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }
    /// <summary>
    /// Start the tweening operation.
    /// </summary>
    static public TweenFillAmount Begin(GameObject go, float duration, float fillAmount)
    {
        TweenFillAmount comp = UITweener.Begin<TweenFillAmount>(go, duration);
        // from is read from the current fill before the tween advances, so the tween continues
        // from whatever fill is showing.
        comp.from = comp.value;
        comp.to = fillAmount;

        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }

    override public void SetStartToCurrentValue() { from = value; }
    override public void SetEndToCurrentValue() { to = value; }
}
