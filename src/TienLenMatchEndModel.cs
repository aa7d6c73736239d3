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
        toiList = MPHelper.PasterList<TienLenToiListModel>(response["toiList"], (m, d) => m.PasterData(d));
        ListPlayerResult = MPHelper.PasterList<EndResultModel>(response["results"], (m, d) => m.PasterData(d));
        ListEndPlayer = MPHelper.PasterList<EndPlayerModel>(response["players"], (m, d) => m.PasterData(d));
    }
}
