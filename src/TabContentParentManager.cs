/*
 * Records its rect's size, center and edge positions into public fields once, in Start, for
 * TabContentManager to read. Until Start runs the fields hold zero or their serialized values, and
 * later layout changes are not reflected.
 */
using UnityEngine;

public class TabContentParentManager : BaseViewController
{
    public float ContentParentWidth;
    public float ContentParentHeight;
    public float ContentParentCenterX;
    public float ContentParentCenterY;
    public float ContentParentLeft;
    public float ContentParentRight;
    public float ContentParentTop;
    public float ContentParentBot;
    protected override void Awake()
    {
        base.Awake();
    }
    // Use this for initialization
    void Start()
    {
        ContentParentWidth = getWidthRect();
        ContentParentHeight = getHeightRect();
        ContentParentCenterX = getCenterRect();
        ContentParentCenterY = getMidRect();
        ContentParentLeft = getLeftRect();
        ContentParentRight = getRightRect();
        ContentParentTop = getTopRect();
        ContentParentBot = getBotRect();
    }
}
