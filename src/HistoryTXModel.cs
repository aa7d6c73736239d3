/*
 * One past Tai Xiu round of mine (108): when, the result, my bet (positive on Tai, negative on
 * Xiu), the side that won (Pot 1 Tai, 2 Xiu, 0 neither: a triple) and my winnings.
 */
using System;
using System.Collections;

public class HistoryTXModel
{
    public string MatchID = string.Empty;
    public int MatchNum;
    public string Time = string.Empty;
    public string Result = string.Empty;
    public long MoneyBet;
    public int Pot;
    public long WinMoney;

    public void PasterData(IDictionary data)
    {
        MatchID = Convert.ToString(data["MatchID"]);
        MatchNum = Convert.ToInt32(data["MatchNum"]);
        Time = Convert.ToString(data["Time"]);
        Result = Convert.ToString(data["Result"]);
        MoneyBet = Convert.ToInt64(data["MoneyBet"]);
        Pot = Convert.ToInt32(data["Pot"]);
        WinMoney = Convert.ToInt64(data["WinMoney"]);
    }
}
