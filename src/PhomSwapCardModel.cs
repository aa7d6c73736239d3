/*
 * A Phom card that moves from one player's row to another's (the eaten card's row swap).
 */
using System;
using System.Collections;

public class PhomSwapCardModel
{
    public string card = string.Empty;
    public int fromUID;
    public int toUID;

    public void PasterDataModel(IDictionary data)
    {
        card = Convert.ToString(data["card"]);
        fromUID = Convert.ToInt32(data["fromUID"]);
        toUID = Convert.ToInt32(data["toUID"]);
    }
}
