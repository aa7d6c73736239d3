/*
 * The mids of the older Xi To screen (PlayPokerViewController): the deal, a bet and the end.
 */
public enum LobbyMessageType
{
    UP_TO_CALL = 1104,
    JOIN_MATCH = 1112,
    UP_TO_WINEND = 1114
}
