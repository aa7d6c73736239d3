/*
 * The close of Tai Xiu betting (102): my accepted bet, the refused part returned, my cash and the
 * totals of each side.
 */
using System;
using System.Collections;

public class TaiXiuEndBetModel
{
    public long MoneyBet;
    public long MoneyReject;
    public long Cash;
    public int NumbTaiBet;
    public int NumbXiuBet;
    public long TotalTaiBet;
    public long TotalXiuBet;

    public void PasterData(IDictionary data)
    {
        MoneyBet = Convert.ToInt64(data["MoneyBet"]);
        MoneyReject = Convert.ToInt64(data["MoneyReject"]);
        Cash = Convert.ToInt64(data["Cash"]);
        NumbTaiBet = Convert.ToInt32(data["NumbTaiBet"]);
        NumbXiuBet = Convert.ToInt32(data["NumbXiuBet"]);
        TotalTaiBet = Convert.ToInt64(data["TotalTaiBet"]);
        TotalXiuBet = Convert.ToInt64(data["TotalXiuBet"]);
    }
}
