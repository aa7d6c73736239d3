/*
 * One player's result at the end of a Xoc Dia round (1114): the winnings of each pot, new cash.
 */
using System;
using System.Collections;

public class XocDiaEndModel
{
    public int Uid;
    public System.Collections.Generic.List<long> WinMoney = new System.Collections.Generic.List<long>();
    public long Cash;
    public bool OutGame;

    public void PasterDataMatchEnd(IDictionary data)
    {
        Uid = Convert.ToInt32(data["Uid"]);
        Cash = Convert.ToInt64(data["Cash"]);
        OutGame = Convert.ToBoolean(data["OutGame"]);
        WinMoney.Clear();
        foreach (object money in (IList)data["WinMoney"])
        {
            WinMoney.Add(Convert.ToInt64(money));
        }
    }
}
