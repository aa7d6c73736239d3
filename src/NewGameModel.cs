/*
 * A table that the player has just opened as its owner (join reply 1105 / 96): GlobalData.newGame.
 */
public class NewGameModel
{
    public string Match_id = string.Empty;
    public int Capacity;
    public long MinBet;
    public long OwnerCash;
}
