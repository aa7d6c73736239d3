/*
 * A player: the logged-in account (myPlayer, filled from the 1000 login reply) or a player at a
 * table, with its seat (PlayerUI), its state in the match and each game's cards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UserModel
{
    public int Uid;
    public string UserName = string.Empty;
    public long Money;
    public int Level;
    public string Avatar = string.Empty;
    public int UnreadMsg;
    public int MatchReJoined = -1;
    public int channel;
    public bool IsOutGame;
    public int Experience;
    public string Sex = string.Empty;
    public string PhoneNumber = string.Empty;
    public string EmailAdress = string.Empty;
    public string Birthday = string.Empty;

    public GameObject PlayerUI;
    public bool Owner;
    public bool Ready;
    public bool IsObserve;
    public long MoneyBet;
    public bool IsFold;
    public string Cards = string.Empty;
    public int CardType;
    public string ForcusCard = string.Empty;
    public bool SamAlert;
    public bool isHuySam;
    public string EatCard = string.Empty;
    public string PlayCard = string.Empty;
    public List<HaPhomModel> listHaPhomModel = new List<HaPhomModel>();

    private void PasterAccount(IDictionary response)
    {
        Uid = Convert.ToInt32(response["uid"]);
        UserName = Convert.ToString(response["username"]);
        Money = Convert.ToInt64(response["money"]);
        Level = Convert.ToInt32(response["level"]);
        Avatar = Convert.ToString(response["avatar"]);
    }

    public void PasterData(IDictionary response)
    {
        PasterAccount(response);
        UnreadMsg = Convert.ToInt32(response["unread"]);
        MatchReJoined = Convert.ToInt32(response["match_id"]);
        channel = Convert.ToInt32(response["zone_id"]);
        Experience = Convert.ToInt32(response["exp"]);
        Sex = Convert.ToString(response["sex"]);
        PhoneNumber = Convert.ToString(response["mobile"]);
        EmailAdress = Convert.ToString(response["email"]);
        Birthday = Convert.ToString(response["birthday"]);
    }

    /// <summary>
    /// A player at a table (1106, and each player of a join reply; a join into a match in play adds
    /// its cards, bet and fold, and at Phom its discards, eaten cards and laid melds).
    /// </summary>
    public void PasterDataJoined(IDictionary response)
    {
        PasterAccount(response);
        Owner = Convert.ToBoolean(response["owner"]);
        Ready = Convert.ToBoolean(response["ready"]);
        IsObserve = Convert.ToBoolean(response["observe"]);
        Cards = Convert.ToString(response["cards"]);
        MoneyBet = Convert.ToInt64(response["bet"]);
        IsFold = Convert.ToBoolean(response["fold"]);
        EatCard = Convert.ToString(response["eatCards"]);
        PlayCard = Convert.ToString(response["playCards"]);
        foreach (IDictionary phom in (IList)response["phoms"] ?? new ArrayList())
        {
            HaPhomModel meld = new HaPhomModel();
            meld.PasterData(phom);
            listHaPhomModel.Add(meld);
        }
    }
}
