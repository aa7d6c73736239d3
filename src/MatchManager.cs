/*
 * One table's match: its game, id, number, seats and stake, the owner, whose turn it is, whether a
 * hand is being played, the players in seat order (me first), and each game's own state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class MatchManager
{
    public int GameId;
    public string Match_id = string.Empty;
    public int MatchNumb;
    public int Capacity;
    public long MinBet;
    public int OwnerID;
    public int curTurnId;
    public bool IsPlaying;
    public long minOnBet;
    public long maxOnbet;
    public string onHandCard = string.Empty;
    public List<UserModel> ListPlayer = new List<UserModel>();
    public TienLenComponent TienLenComponent;
    public XiToComponent XitoComponent;
    public XocDiaComponent XocdiaComponent;
    public PokerComponent pokerComponent;
    public PhomComponent phomComponent;

    /// <summary>
    /// A table joined with its players (join reply 1105 / 96): the players come in seat order; a
    /// Xoc Dia table's round (dealer, status, pots under "10") comes with it, as does a card
    /// game's match in play.
    /// </summary>
    public void PasterDataJoinGame(IDictionary response)
    {
        GameId = Convert.ToInt32(response["zone_id"]);
        Match_id = Convert.ToString(response["match_id"]);
        MatchNumb = Convert.ToInt32(response["matchNum"]);
        Capacity = Convert.ToInt32(response["capacity"]);
        MinBet = Convert.ToInt64(response["minBet"]);
        OwnerID = Convert.ToInt32(response["ownerId"]);
        curTurnId = Convert.ToInt32(response["curTurnId"]);
        IsPlaying = Convert.ToBoolean(response["isPlaying"]);
        foreach (IDictionary data in (IList)response["players"])
        {
            UserModel player = new UserModel();
            player.PasterDataJoined(data);
            ListPlayer.Add(player);
        }
        ResortPlayerWithOrder(ListPlayer.Select(p => p.Uid).ToList());
        if (response["10"] != null)
        {
            XocdiaComponent = new XocDiaComponent();
            XocdiaComponent.pasterDataMatch(response);
        }
        else if (IsPlaying && GetPlayerByUid(BaseGameController.myPlayer.Uid) is UserModel me && me.Cards.Length > 0)
        {
            PasterDataMatchJoined(me.Cards, response);
        }
    }

    /// <summary>
    /// A join into a match in play that I hold cards in (a rejoin): the state that the game's
    /// controller draws, from my cards and the reply's keys.
    /// </summary>
    void PasterDataMatchJoined(string mine, IDictionary response)
    {
        minOnBet = Convert.ToInt64(response["minOnBet"]);
        maxOnbet = Convert.ToInt64(response["maxOnBet"]);
        switch (GameId)
        {
            case 4:
                phomComponent = new PhomComponent();
                phomComponent.pasterDataMatch(response);
                onHandCard = mine;
                break;
            case 1:
            case 2:
            case 13:
                XitoComponent = new XiToComponent();
                XitoComponent.PasterDataMatchJoind(response);
                break;
            case 3:
                updateDataPoker(response);
                break;
            case 7:
            case 8:
            case 12:
                TienLenComponent = new TienLenComponent { cards = mine, lastCards = Convert.ToString(response["lastCards"]), samCallId = Convert.ToInt32(response["samCallId"]) };
                break;
        }
    }

    public UserModel GetPlayerByUid(int uid)
    {
        lock (ListPlayer)
        {
            return ListPlayer.FirstOrDefault(p => p.Uid == uid);
        }
    }

    public UserModel GetPlayerByName(string userName)
    {
        lock (ListPlayer)
        {
            return ListPlayer.FirstOrDefault(p => p.UserName == userName);
        }
    }

    /// <summary>
    /// Drops a player who left or was kicked, and empties the seat on screen for the next join.
    /// </summary>
    public void RemovePlayerOut(UserModel player)
    {
        lock (ListPlayer)
        {
            ListPlayer.Remove(player);
        }
        IngamePlayerController seat = player.PlayerUI == null ? null : player.PlayerUI.GetComponent<IngamePlayerController>();
        if (seat == null)
        {
            return;
        }
        seat.ResetUI();
        seat.ShowPlayerData(false);
        seat.UserName.text = seat.Money.text = "";
        seat.ImgCrown.SetActive(false);
        seat.UserReady(false);
    }

    /// <summary>
    /// Puts the players in the server's seat order (a list of uids), turned so that the logged-in
    /// player comes first, as the table's seats start from the player's own.
    /// </summary>
    public void ResortPlayerWithOrder(IList order)
    {
        lock (ListPlayer)
        {
            List<UserModel> sorted = new List<UserModel>();
            foreach (object uid in order)
            {
                UserModel player = ListPlayer.FirstOrDefault(p => p.Uid == Convert.ToInt32(uid));
                if (player != null)
                {
                    sorted.Add(player);
                }
            }
            sorted.AddRange(ListPlayer.Where(p => !sorted.Contains(p)));
            int me = sorted.FindIndex(p => p.Uid == BaseGameController.myPlayer.Uid);
            if (me > 0)
            {
                sorted = sorted.Skip(me).Concat(sorted.Take(me)).ToList();
            }
            ListPlayer.Clear();
            ListPlayer.AddRange(sorted);
        }
    }

    /// <summary>
    /// The sound of cards put on the table: cardPlace2 at a turn count of 0, cardPlace1 after.
    /// </summary>
    public void CheckCardPlaySound(string cards, int turnCount)
    {
        MPSoundManager.getInstance().PlaySound(turnCount > 0 ? "cardPlace1" : "cardPlace2");
    }

    /// <summary>
    /// A Poker deal (1112) carries the dealer, blinds, board, pot and bet range under "poker".
    /// </summary>
    public void updateDataPoker(IDictionary response)
    {
        if (pokerComponent == null)
        {
            pokerComponent = new PokerComponent();
        }
        pokerComponent.pasterDataMatch((IDictionary)response["poker"]);
    }
}
