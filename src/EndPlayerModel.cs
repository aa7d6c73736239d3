/*
 * One player's account after a match: the new cash, and whether the player must leave the table.
 */
using System;
using System.Collections;

public class EndPlayerModel
{
    public long uid;
    public double cash;
    public bool outGame;

    public void PasterData(IDictionary data)
    {
        uid = Convert.ToInt64(data["uid"]);
        cash = Convert.ToDouble(data["cash"]);
        outGame = Convert.ToBoolean(data["outGame"]);
    }
}
