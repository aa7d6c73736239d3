/*
 * The end of a shedding game (1114): the winner, the last turn and its cards, a perfect-hand win
 * (perfectType, -1 none), the finish order, each player's result and each player's account.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class TienLenMatchEndModel
{
    public long uidWin;
    public int uidTurn;
    public string lastCards = string.Empty;
    public int perfectType = -1;
    public List<TienLenToiListModel> toiList = new List<TienLenToiListModel>();
    public List<EndResultModel> ListPlayerResult = new List<EndResultModel>();
    public List<EndPlayerModel> ListEndPlayer = new List<EndPlayerModel>();

    public void PasterdataMatchEnd(IDictionary response)
    {
        uidWin = Convert.ToInt64(response["uidWin"]);
        uidTurn = Convert.ToInt32(response["uidTurn"]);
        lastCards = Convert.ToString(response["lastCards"]);
        perfectType = response["perfectType"] == null ? -1 : Convert.ToInt32(response["perfectType"]);
        toiList = TienLenToiListModel.PasterList(response["toiList"]);
        foreach (IDictionary data in (IList)response["results"] ?? new ArrayList())
        {
            EndResultModel result = new EndResultModel();
            result.PasterData(data);
            ListPlayerResult.Add(result);
        }
        foreach (IDictionary data in (IList)response["players"] ?? new ArrayList())
        {
            EndPlayerModel player = new EndPlayerModel();
            player.PasterData(data);
            ListEndPlayer.Add(player);
        }
    }
}
