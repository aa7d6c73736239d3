/*
 * One player's result at the end of a Poker hand (112): the hole cards, the best five (cards) and
 * their hand type, money won, fold, new cash.
 */
using System;
using System.Collections;

public class PokerEndModel
{
    public int Uid;
    public string CardPlayer = string.Empty;
    public string cards = string.Empty;
    public int CardType;
    public long WinMoney;
    public bool IsFold;
    public long Cash;
    public bool OutGame;

    public void PasterDataMatchEnd(IDictionary data)
    {
        Uid = Convert.ToInt32(data["Uid"]);
        CardPlayer = Convert.ToString(data["CardPlayer"]);
        cards = Convert.ToString(data["cards"]);
        CardType = Convert.ToInt32(data["CardType"]);
        WinMoney = Convert.ToInt64(data["WinMoney"]);
        IsFold = Convert.ToBoolean(data["IsFold"]);
        Cash = Convert.ToInt64(data["Cash"]);
        OutGame = Convert.ToBoolean(data["OutGame"]);
    }
}
