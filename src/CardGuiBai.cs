/*
 * Cards sent to a laid meld: to whose meld and which.
 */
using System;
using System.Collections;

public class CardGuiBai
{
    public int uidRevice;
    public int phomID;
    public string cards = string.Empty;

    public void PasterData(IDictionary data)
    {
        uidRevice = Convert.ToInt32(data["uidRevice"]);
        phomID = Convert.ToInt32(data["phomID"]);
        cards = Convert.ToString(data["cards"]);
    }
}
