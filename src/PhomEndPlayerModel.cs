/*
 * One player's result at the end of a Phom match: rank, cards left, money won and new cash.
 */
using System;
using System.Collections;

public class PhomEndPlayerModel
{
    public int uidPlayer;
    public int rank;
    public string cards = string.Empty;
    public string note = string.Empty;
    public long winMoney;
    public long money;
    public bool outGame;

    public void PasterData(IDictionary data)
    {
        uidPlayer = Convert.ToInt32(data["uidPlayer"]);
        rank = Convert.ToInt32(data["rank"]);
        cards = Convert.ToString(data["cards"]);
        note = Convert.ToString(data["note"]);
        winMoney = Convert.ToInt64(data["winMoney"]);
        money = Convert.ToInt64(data["money"]);
        outGame = Convert.ToBoolean(data["outGame"]);
    }
}
