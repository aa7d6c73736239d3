/*
 * Coordinates a set of tabs so that selecting one slides its content in while the previous tab's
 * content slides out. Start makes the first tab current and hides the rest. selectTab then
 * compares positions in Tabs to choose a slide direction from type, and records the new current
 * tab.
 */
using UnityEngine;
using System.Collections;

public class TabGroupManager : BaseViewController
{
    public TypeTap type;
    public GameObject[] Tabs;
    private GameObject currentTab;
    private int currentTabPosition;
    protected override void Awake()
    {
        base.Awake();
    }
    // Use this for initialization
    void Start()
    {
        // Tabs must hold at least one element, as index 0 is read without a check.
        currentTab = Tabs[0];
        currentTabPosition = 0;
        StartCoroutine(HideContent());
    }
    IEnumerator HideContent()
    {
        // Counts down to index 1, so the first tab's content stays in place; each exit starts 0.2
        // seconds after the previous one.
        for (int i = Tabs.Length-1; i > 0; i--)
        {
            GameObject tab = Tabs[i];
            if (type == TypeTap.RightToLeft)
            {
                StartCoroutine(tab.GetComponent<TabManager>().Content.GetComponent<TabContentManager>().ToRight());
            }
            else
            {
                StartCoroutine(tab.GetComponent<TabManager>().Content.GetComponent<TabContentManager>().ToBot());
            }
            yield return new WaitForSeconds(0.2f);
        }
    }
    public void selectTab(bool isChecked)
    {
        // Returns when isChecked is false, so only a checked notification moves content.
        if (!isChecked)
        {
            return;
        }
        GameObject selectedTab = getCurrentSelectedGameObject();
        // Tabs are matched by name, so when two tabs share a name the earlier one in Tabs is used.
        if(selectedTab.name.Equals(currentTab.name))
        {
            return;
        }
        int position = 0;
        foreach (GameObject newTab in Tabs)
        {
            if (selectedTab.name.Equals(newTab.name))
            {
                if(type == TypeTap.RightToLeft){
                    // Picking a tab earlier in Tabs brings it in from the left and sends the old
                    // one right; for example, current 2 and selected 0 runs FromLeft and ToRight.
                    if(position<currentTabPosition)
                    {
                        StartCoroutine(newTab.GetComponent<TabManager>().Content.GetComponent<TabContentManager>().FromLeft());
                        StartCoroutine(currentTab.GetComponent<TabManager>().Content.GetComponent<TabContentManager>().ToRight());
                    }else{
                        StartCoroutine(newTab.GetComponent<TabManager>().Content.GetComponent<TabContentManager>().FromRight());
                        StartCoroutine(currentTab.GetComponent<TabManager>().Content.GetComponent<TabContentManager>().ToLeft());
                    }
                }else{
                    if(position<currentTabPosition){
                        StartCoroutine(newTab.GetComponent<TabManager>().Content.GetComponent<TabContentManager>().FromTop());
                        StartCoroutine(currentTab.GetComponent<TabManager>().Content.GetComponent<TabContentManager>().ToBot());
                    }else{
                        StartCoroutine(newTab.GetComponent<TabManager>().Content.GetComponent<TabContentManager>().FromBot());
                        StartCoroutine(currentTab.GetComponent<TabManager>().Content.GetComponent<TabContentManager>().ToTop());
                    }                     
                }
                currentTab = newTab;
                currentTabPosition = position;
                break;
            }
            position++;
        }
    }
}
