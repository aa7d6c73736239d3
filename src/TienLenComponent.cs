/*
 * Tien Len and Sam Loc state of a match: my cards, the cards last played on the table
 * ('#'-separated), and who called Sam (0 nobody).
 */
public class TienLenComponent
{
    public string cards = string.Empty;
    public string lastCards = string.Empty;
    public int samCallId;
}
