/*
 * One message of the inbox.
 */
public class MsgModel
{
    public int Id;
    public string Sender = string.Empty;
    public string Avatar = string.Empty;
    public string Msg = string.Empty;
}
