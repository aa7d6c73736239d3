/*
 * The mids of the Phom table: deal, discard, draw, eat, lay and send melds, and the match end.
 */
public enum ActionTypes
{
    ACTION_GAME_PHOM_GUIBAI = 90,
    ACTION_GAME_PHOM_HABAI = 91,
    ACTION_GAME_PHOM_ANBAI = 92,
    ACTION_GAME_PHOM_BOCBAI = 93,
    ACTION_GAME_CHIA_BAI = 94,
    ACTION_GAME_PHOM_DANH = 95,
    ACTION_GAME_PHOM_MATCH_END = 1114
}
