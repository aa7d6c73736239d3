/*
 * One player's result at the end of a shedding game: the cards left, the money won or lost and a
 * note shown over the seat.
 */
using System;
using System.Collections;

public class EndResultModel
{
    public long uid;
    public string cards = string.Empty;
    public long money;
    public string note = string.Empty;

    public void PasterData(IDictionary data)
    {
        uid = Convert.ToInt64(data["uid"]);
        cards = Convert.ToString(data["cards"]);
        money = Convert.ToInt64(data["money"]);
        note = Convert.ToString(data["note"]);
    }
}
