/*
 * One item of the shop (mid 1001): its price in VND, the game money it buys and the bonus rate,
 * and for SMS the two syntaxes and the number to send them to.
 */
using System;
using System.Collections;

public class ItemShopModel
{
    public int Id;
    public long Money;
    public long VirtualAmt;
    public int percentRate;
    public string Syntax1;
    public string Syntax2;
    public long Number;

    public void PasterData(IDictionary data)
    {
        Id = Convert.ToInt32(data["id"]);
        Money = Convert.ToInt64(data["money"]);
        VirtualAmt = Convert.ToInt64(data["amount"]);
        percentRate = Convert.ToInt32(data["rate"]);
        Syntax1 = (string)data["syntax1"];
        Syntax2 = (string)data["syntax2"];
        Number = Convert.ToInt64(data["number"]);
    }
}
