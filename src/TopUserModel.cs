/*
 * One row of a ranking (mid 1207), with the ranking type it was asked for.
 */
using System;
using System.Collections;

public class TopUserModel
{
    public int Id;
    public int Rank;
    public int Type;
    public string UserName = string.Empty;
    public string Avatar = string.Empty;
    public int Level;
    public long Money;

    public void PasterDataInGame(IDictionary data, int type)
    {
        Type = type;
        Id = Convert.ToInt32(data["uid"]);
        Rank = Convert.ToInt32(data["rank"]);
        UserName = Convert.ToString(data["username"]);
        Avatar = Convert.ToString(data["avatar"]);
        Level = Convert.ToInt32(data["level"]);
        Money = Convert.ToInt64(data["money"]);
    }
}
