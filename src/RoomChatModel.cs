/*
 * One chat message at a table (1300) or in Tai Xiu (105): who sent it and what.
 */
using System;
using System.Collections;

public class RoomChatModel
{
    public string userName = string.Empty;
    public string msg = string.Empty;

    public void pasterDataChat(IDictionary response)
    {
        userName = Convert.ToString(response["sender"]);
        msg = Convert.ToString(response["msg"]);
    }
}
