/*
 * One friend row: Online is 1 while the friend is online.
 */
public class FriendModel
{
    public int Id;
    public string UserName = string.Empty;
    public string Avatar = string.Empty;
    public int Level;
    public long Money;
    public int Online;
}
