/*
 * A player: the logged-in account (myPlayer, filled from the 1000 login reply) or a player at a
 * table.
 */
using System;
using System.Collections;

public class UserModel
{
    public int Uid;
    public string UserName = string.Empty;
    public long Money;
    public int Level;
    public string Avatar = string.Empty;
    public int UnreadMsg;
    public int MatchReJoined = -1;
    public int channel;
    public bool IsOutGame;
    public int Experience;
    public string Sex = string.Empty;
    public string PhoneNumber = string.Empty;
    public string EmailAdress = string.Empty;
    public string Birthday = string.Empty;

    public void PasterData(IDictionary response)
    {
        Uid = Convert.ToInt32(response["uid"]);
        UserName = Convert.ToString(response["username"]);
        Money = Convert.ToInt64(response["money"]);
        Level = Convert.ToInt32(response["level"]);
        Avatar = Convert.ToString(response["avatar"]);
        UnreadMsg = Convert.ToInt32(response["unread"]);
        MatchReJoined = Convert.ToInt32(response["match_id"]);
        channel = Convert.ToInt32(response["zone_id"]);
        Experience = Convert.ToInt32(response["exp"]);
        Sex = Convert.ToString(response["sex"]);
        PhoneNumber = Convert.ToString(response["mobile"]);
        EmailAdress = Convert.ToString(response["email"]);
        Birthday = Convert.ToString(response["birthday"]);
    }
}
