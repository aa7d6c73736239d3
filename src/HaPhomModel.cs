/*
 * One laid Phom meld: its id, its own cards and the cards others sent to it.
 */
using System;
using System.Collections;

public class HaPhomModel
{
    public int idPhom;
    public string phomGoc = string.Empty;
    public string cardGui = string.Empty;

    public void PasterData(IDictionary data)
    {
        idPhom = Convert.ToInt32(data["idPhom"]);
        phomGoc = Convert.ToString(data["phomGoc"]);
        cardGui = Convert.ToString(data["cardGui"]);
    }
}
