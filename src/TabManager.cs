/*
 * Holds the Content object whose TabContentManager TabGroupManager slides when this tab is
 * selected.
 */
using UnityEngine;

public class TabManager : BaseViewController
{
    public GameObject Content;
    protected override void Awake()
    {
        base.Awake();
    }
    // Use this for initialization
    void Start()
    {
        
    }    
}
