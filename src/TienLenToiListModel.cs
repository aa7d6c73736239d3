/*
 * A player who has finished the hand, with the rank reached (1 first).
 */
using System;
using System.Collections;

public class TienLenToiListModel
{
    public int uid;
    public int rank;

    public void PasterData(IDictionary data)
    {
        uid = Convert.ToInt32(data["uid"]);
        rank = Convert.ToInt32(data["rank"]);
    }
}
