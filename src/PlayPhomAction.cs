/*
 * What the Phom server lets the player do now (phomComponent.phomStatus).
 */
public enum PlayPhomAction
{
    CAN_DRAW_CARD,
    CAN_DRAW_OR_EAT_CARD,
    CARD_ON_HAND,
    CARD_ON_HAND_CAN_SEND,
    CARD_PLAYED
}
