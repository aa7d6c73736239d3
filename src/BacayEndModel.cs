/*
 * One player's result at the end of a Ba Cay hand (1114): points, cards, money won and new cash.
 */
using System;
using System.Collections;

public class BacayEndModel
{
    public int Uid;
    public string Point = string.Empty;
    public string cards = string.Empty;
    public long WinMoney;
    public long Cash;
    public bool OutGame;

    public void PasterDataMatchEnd(IDictionary data)
    {
        Uid = Convert.ToInt32(data["Uid"]);
        Point = Convert.ToString(data["Point"]);
        cards = Convert.ToString(data["cards"]);
        WinMoney = Convert.ToInt64(data["WinMoney"]);
        Cash = Convert.ToInt64(data["Cash"]);
        OutGame = Convert.ToBoolean(data["OutGame"]);
    }
}
