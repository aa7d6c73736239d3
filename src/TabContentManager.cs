/*
 * Slides a tab's content in from an edge, or out past one, of the area described by the
 * TabContentParentManager on ContentParent. Entering coroutines place one edge of this view at the
 * parent's opposite edge, wait, then move to the parent's center. Leaving coroutines wait, then
 * shift by the gap between a parent edge and this view's far edge. The parent's values are read on
 * each call, so the parent's Start must already have filled them.
 */
using UnityEngine;
using System.Collections;

public class TabContentManager : BaseViewController
{
    public float duration = 0.5f;
    public GameObject ContentParent;
    public float wait = 0;
    public UITweener.Method ease;
    protected override void Awake()
    {
        base.Awake();
    }
    // Use this for initialization
    void Start()
    {
        
    }

    public IEnumerator FromRight()
    {
        setLeftRect(ContentParent.GetComponent<TabContentParentManager>().ContentParentRight);
        yield return new WaitForSeconds(wait); 
        moveTo(duration, new Vector3(ContentParent.GetComponent<TabContentParentManager>().ContentParentCenterX, ContentParent.GetComponent<TabContentParentManager>().ContentParentCenterY), ease);
    }
    public IEnumerator FromLeft()
    {       
        setRightRect(ContentParent.GetComponent<TabContentParentManager>().ContentParentLeft);
        yield return new WaitForSeconds(wait); 
        moveTo(duration, new Vector3(ContentParent.GetComponent<TabContentParentManager>().ContentParentCenterX, ContentParent.GetComponent<TabContentParentManager>().ContentParentCenterY), ease);
    }
    public IEnumerator FromTop()
    {
        setBotRect(ContentParent.GetComponent<TabContentParentManager>().ContentParentTop);
        yield return new WaitForSeconds(wait); 
        moveTo(duration, new Vector3(ContentParent.GetComponent<TabContentParentManager>().ContentParentCenterX, ContentParent.GetComponent<TabContentParentManager>().ContentParentCenterY), ease);
    }
    public IEnumerator FromBot()
    {
        setTopRect(ContentParent.GetComponent<TabContentParentManager>().ContentParentBot);
        yield return new WaitForSeconds(wait); 
        moveTo(duration, new Vector3(ContentParent.GetComponent<TabContentParentManager>().ContentParentCenterX, ContentParent.GetComponent<TabContentParentManager>().ContentParentCenterY), ease);
    }

    public IEnumerator ToLeft()
    {    
        yield return new WaitForSeconds(wait); 
        // The distance is measured after the wait, from where the view is at that moment; with the
        // parent's left edge at -300 and this view's right edge at 100, -400 is passed to moveBy,
        // the offset from 100 to -300.
        moveBy(duration, new Vector3(ContentParent.GetComponent<TabContentParentManager>().ContentParentLeft - getRightRect(), 0, 0), ease);
    }
    public IEnumerator ToRight()
    {        
        yield return new WaitForSeconds(wait); 
        // Mirrors ToLeft: the offset carries this view's left edge onto the parent's right edge.
        moveBy(duration, new Vector3(ContentParent.GetComponent<TabContentParentManager>().ContentParentRight - getLeftRect(), 0, 0), ease);
    }
    public IEnumerator ToBot()
    {
        yield return new WaitForSeconds(wait); 
        moveBy(duration, new Vector3(0, ContentParent.GetComponent<TabContentParentManager>().ContentParentBot - getTopRect(), 0), ease);
    }
    public IEnumerator ToTop()
    {
        yield return new WaitForSeconds(wait); 
        moveBy(duration, new Vector3(0, ContentParent.GetComponent<TabContentParentManager>().ContentParentTop - getBotRect(), 0), ease);
    }
}
