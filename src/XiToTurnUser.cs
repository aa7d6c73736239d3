/*
 * One player in a Xi To, Lieng or Poker deal or result: cards, the cards that make the hand
 * (ForcusCards) and its type, money won, fold, new cash.
 */
using System;
using System.Collections;

public class XiToTurnUser
{
    public int Uid;
    public string cards = string.Empty;
    public string ForcusCards = string.Empty;
    public int CardType;
    public long WinMoney;
    public bool IsFold;
    public long Cash;
    public bool OutGame;

    public void PasterData(IDictionary data)
    {
        Uid = Convert.ToInt32(data["Uid"]);
        cards = Convert.ToString(data["cards"]);
        ForcusCards = Convert.ToString(data["ForcusCards"]);
        CardType = Convert.ToInt32(data["CardType"]);
        Cash = Convert.ToInt64(data["Cash"]);
    }

    public void PasterDataMatchEnd(IDictionary data)
    {
        PasterData(data);
        WinMoney = Convert.ToInt64(data["WinMoney"]);
        IsFold = Convert.ToBoolean(data["IsFold"]);
        OutGame = Convert.ToBoolean(data["OutGame"]);
    }
}
