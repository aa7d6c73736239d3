/*
 * One turn of a shedding game (1104): who played what, who plays next and with how many cards in
 * hand, a pass, a new round, players who finished, a beaten card with its money (fighterID wins from
 * beFightedId), and for Sam Loc the calls of Sam. action 10 resends the hand (cards) after a lost
 * update.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class TienLenTurnModel
{
    public int action;
    public int currID;
    public int nextId;
    public int nextNumbCard;
    public string cards = string.Empty;
    public bool isGiveUp;
    public bool isNewRound;
    public List<TienLenToiListModel> toiList = new List<TienLenToiListModel>();
    public bool isFight;
    public int fighterID;
    public int beFightedId;
    public long money;
    public bool callSam;
    public bool samNonCall;
    public bool samAllNonCall;
    public bool samAlert;

    public void PasterdataMatchTurn(IDictionary response)
    {
        action = Convert.ToInt32(response["action"]);
        currID = Convert.ToInt32(response["currID"]);
        nextId = Convert.ToInt32(response["nextId"]);
        nextNumbCard = Convert.ToInt32(response["nextNumbCard"]);
        cards = Convert.ToString(response["cards"]);
        isGiveUp = Convert.ToBoolean(response["isGiveUp"]);
        isNewRound = Convert.ToBoolean(response["isNewRound"]);
        toiList = MPHelper.PasterList<TienLenToiListModel>(response["toiList"], (m, d) => m.PasterData(d));
        isFight = Convert.ToBoolean(response["isFight"]);
        fighterID = Convert.ToInt32(response["fighterID"]);
        beFightedId = Convert.ToInt32(response["beFightedId"]);
        money = Convert.ToInt64(response["money"]);
        callSam = Convert.ToBoolean(response["callSam"]);
        samNonCall = Convert.ToBoolean(response["samNonCall"]);
        samAllNonCall = Convert.ToBoolean(response["samAllNonCall"]);
        samAlert = Convert.ToBoolean(response["samAlert"]);
    }
}
