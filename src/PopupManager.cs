/*
 * Animates a popup view in and out according to its type. Open and Close each start one coroutine
 * matched to that type, and every coroutine has the same shape. An opening coroutine first puts
 * the view in its starting state, waits wait seconds, then starts the motion with duration and
 * easeOpen. A closing coroutine only waits and then moves, scales or fades the view away with
 * easeClose.
 */
using UnityEngine;
using System.Collections;

public class PopupManager : BaseViewController
{
    public TypePopup type;
    public float duration = 0.5f;
    public UITweener.Method easeOpen;
    public UITweener.Method easeClose;
    public float wait=0;
    protected override void Awake()
    {
        base.Awake();
    }
    // Use this for initialization
    void Start()
    {
    }
    // Update is called once per frame
    void Update()
    {
    }
    [ContextMenu("Open")]
    public void Open()
    {
        // A type with no case here starts nothing, and calling Open again while a coroutine is
        // running starts a second one beside it.
        switch (type)
        {
            case TypePopup.RightToLeft:
                StartCoroutine(FromRight());
                break;
            case TypePopup.LeftToRight:
                StartCoroutine(FromLeft());
                break;
            case TypePopup.TopToBot:
                StartCoroutine(FromTop());
                break;
            case TypePopup.BotToTop:
                StartCoroutine(FromBot());
                break;
            case TypePopup.Scale:
                StartCoroutine(ScaleOut());
                break;
            case TypePopup.Fade:
                StartCoroutine(FadeIn());
                break;
            case TypePopup.CrossFade:
                StartCoroutine(CrossFadeIn());
                break;
        }
    }
    [ContextMenu("Close")]
    public void Close()
    {
        // Each exit continues the entry's direction, so a RightToLeft popup leaves to the left
        // rather than going back to the right.
        switch (type)
        {
            case TypePopup.RightToLeft:
                StartCoroutine(ToLeft());
                break;
            case TypePopup.LeftToRight:
                StartCoroutine(ToRight());
                break;
            case TypePopup.TopToBot:
                StartCoroutine(ToBot());
                break;
            case TypePopup.BotToTop:
                StartCoroutine(ToTop());
                break;
            case TypePopup.Scale:
                StartCoroutine(ScaleIn());
                break;
            case TypePopup.Fade:
                StartCoroutine(FadeOut());
                break;
            case TypePopup.CrossFade:
                StartCoroutine(CrossFadeOut());
                break;
        }
    }

   IEnumerator FromRight()
    {
        // The starting placement runs before the wait, so the view holds that start during the
        // delay; even with wait at 0 the yield puts the move on a later frame.
        setLeftRect(getScreenWidth());
        yield return new WaitForSeconds(wait); 
        moveToPivotParent(duration, easeOpen);
    }
    IEnumerator FromLeft()
    {       
        setRightRect(0);
        yield return new WaitForSeconds(wait); 
        moveToPivotParent(duration, easeOpen);
    }
    IEnumerator FromTop()
    {
        setBotRect(getScreenHeight());
        yield return new WaitForSeconds(wait); 
        moveToPivotParent(duration, easeOpen);
    }
    IEnumerator FromBot()
    {
        setTopRect(0);
        yield return new WaitForSeconds(wait); 
        moveToPivotParent(duration, easeOpen);
    }

    IEnumerator ToLeft()
    {    
        yield return new WaitForSeconds(wait); 
        // The shift is half of screen width plus view width: a screen 800 wide and a view 200 wide
        // give a move of 500 to the left.
        moveBy(duration,new Vector3(-(getScreenWidth() + getWidthRect()) / 2, 0, 0), easeClose);
    }
    IEnumerator ToRight()
    {        
        yield return new WaitForSeconds(wait); 
        moveBy(duration,new Vector3((getScreenWidth() + getWidthRect()) / 2, 0, 0), easeClose);
    }
    IEnumerator ToBot()
    {
        yield return new WaitForSeconds(wait); 
        moveBy(duration,new Vector3(0, -(getScreenHeight() + getHeightRect()) / 2, 0), easeClose);
    }
    IEnumerator ToTop()
    {
        yield return new WaitForSeconds(wait); 
        moveBy(duration,new Vector3(0, (getScreenHeight() + getHeightRect()) / 2, 0), easeClose);
    }

    IEnumerator ScaleOut()
    {
        setScale(new Vector3(0, 0, 1));
        yield return new WaitForSeconds(wait); 
        scaleTo(duration, new Vector3(1, 1, 1), easeOpen);
    }
    IEnumerator ScaleIn()
    {

        yield return new WaitForSeconds(wait); 
        scaleTo(duration, new Vector3(0, 0, 1), easeClose);
    }
    IEnumerator FadeIn()
    {
        setAlpha(0);
        yield return new WaitForSeconds(wait); 
        // Fades always use ValueAnimator.LINEAR, so easeOpen and easeClose do not shape alpha.
        alphaTo(duration, ValueAnimator.LINEAR, 1);
    }
    IEnumerator FadeOut()
    {        
        yield return new WaitForSeconds(wait); 
        alphaTo(duration, ValueAnimator.LINEAR, 0);
    }
    IEnumerator CrossFadeIn()
    {
        setAlpha(0);
        setScale(3, 3, 1);
        yield return new WaitForSeconds(wait); 
        // Alpha and scale tweens start in the same frame, so the view fades in while shrinking
        // from three times its size to normal.
        alphaTo(duration, ValueAnimator.LINEAR, 1);
        scaleTo(duration, new Vector3(1, 1, 1), easeOpen);
    }
    IEnumerator CrossFadeOut()
    {
        yield return new WaitForSeconds(wait); 
        alphaTo(duration, ValueAnimator.LINEAR, 0);
        scaleTo(duration, new Vector3(3, 3, 1), easeClose);        
    }
}
