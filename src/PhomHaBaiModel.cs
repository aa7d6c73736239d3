/*
 * Melds laid (91): who laid them, the melds, and the card that may be sent after.
 */
using System;
using System.Collections;
using System.Linq;

public class PhomHaBaiModel
{
    public int curUId;
    public string cardGui = string.Empty;
    public System.Collections.Generic.List<string> listPhom = new System.Collections.Generic.List<string>();

    public void PasterDataModel(IDictionary data)
    {
        curUId = Convert.ToInt32(data["curUId"]);
        cardGui = Convert.ToString(data["cardGui"]);
        listPhom = ((IList)data["listPhom"] ?? new ArrayList()).Cast<object>().Select(Convert.ToString).ToList();
    }
}
