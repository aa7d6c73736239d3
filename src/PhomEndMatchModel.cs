/*
 * The end of a Phom match: how it ended (endStatus: U kinds or a plain end), the winner, the last
 * turn and card, each player's result and the melds laid.
 */
using System;
using System.Collections;
using System.Linq;

public class PhomEndMatchModel
{
    public int endStatus;
    public int winUID;
    public int curTurnUID;
    public string lastCard = string.Empty;
    public System.Collections.Generic.List<PhomEndPlayerModel> listPlayer = new System.Collections.Generic.List<PhomEndPlayerModel>();
    public System.Collections.Generic.List<string> listPhom = new System.Collections.Generic.List<string>();

    public void PasterDataModel(IDictionary data)
    {
        endStatus = Convert.ToInt32(data["endStatus"]);
        winUID = Convert.ToInt32(data["winUID"]);
        curTurnUID = Convert.ToInt32(data["curTurnUID"]);
        lastCard = Convert.ToString(data["lastCard"]);
        listPlayer = MPHelper.PasterList<PhomEndPlayerModel>(data["listPlayer"], (m, d) => m.PasterData(d));
        listPhom = ((IList)data["listPhom"] ?? new ArrayList()).Cast<object>().Select(Convert.ToString).ToList();
    }
}
