/*
 * How PopupManager opens and closes its popup.
 */
public enum TypePopup
{
    RightToLeft,
    LeftToRight,
    TopToBot,
    BotToTop,
    Scale,
    Fade,
    CrossFade
}
