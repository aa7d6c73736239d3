/*
 * One betting turn (1104) of Xi To, Lieng or Poker: who bet how much (bet type), the pot, the bets
 * the next player may make, and who is next.
 */
using System;
using System.Collections;

public class XiToTurnModel
{
    public int CurID;
    public int NextID;
    public long CurBet;
    public long Cash;
    public bool IsFold;
    public int BetType;
    public long TotalBet;
    public long MinBet;
    public long MaxBet;

    public void PasterData(IDictionary data)
    {
        CurID = Convert.ToInt32(data["CurID"]);
        NextID = Convert.ToInt32(data["NextID"]);
        CurBet = Convert.ToInt64(data["CurBet"]);
        Cash = Convert.ToInt64(data["Cash"]);
        IsFold = Convert.ToBoolean(data["IsFold"]);
        BetType = Convert.ToInt32(data["BetType"]);
        TotalBet = Convert.ToInt64(data["TotalBet"]);
        MinBet = Convert.ToInt64(data["MinBet"]);
        MaxBet = Convert.ToInt64(data["MaxBet"]);
    }
}
