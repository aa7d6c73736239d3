/*
 * The in-game menu buttons; each passes its value to BaseGamePlayController.InGameAction.
 */
public enum InGameTag
{
    TagBack,
    TagChat,
    TagMoney,
    TagNetWork,
    TagInvited,
    TagBackBacay,
    TagSetting
}
