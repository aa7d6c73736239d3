// Stand-in for the game server's rejoin of a match in play. The stand-in's own rule: a person
// whose connection closes during a match (holding cards) keeps the seat until the match ends, and
// the server plays it as one of its own meanwhile, each turn once the turn's time (AwayTurnMs) is
// up; a login of that account answers the table's
// match_id and zone_id; the account's join of that table puts it back in its seat, with the match's
// state in the join reply; at the match's end a seat still away is freed as a leave (1103).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>A closed connection's seat stays, played by the server, while its match goes on.</summary>
		bool KeepSeat(Session s)
		{
			Table t = TableOf(s);
			Seat seat = t?.SeatOf(s.Account.Uid);
			if (seat == null || !t.Playing || seat.Hand.Count == 0) return false;
			seat.Session = null;
			seat.Away = true;
			int uid = seat.Account.Uid;
			if (t.SamPhase && !seat.SamDecided) CallSam(t, seat, false);
			else if (t.Zone == 1) { if (t.Bets != null && uid != t.OwnerUid && !t.Bets.Acted.Contains(uid)) BaCayBet(t, seat, 0, false); }
			else if (t.Zone == 2 && t.Bets.Street == 0) { if (!t.Bets.Acted.Contains(uid)) XiToOpen(t, seat, seat.Hand[0].ToString()); }
			else if (IsShedding(t.Zone)) BotTurn(t);
			else if (t.Zone == 4) PhomBotTurn(t);
			else BetBotTurn(t);
			return true;
		}

		/// <summary>After a match, the seats of the people who left during it are freed.</summary>
		void FreeAway(Table t)
		{
			foreach (Seat away in t.Seats.Where(x => x.Away).ToList())
				Push(t, Reply(1103).With("uid", away.Account.Uid).With("newOwner", Leave(t, away)));
		}

		/// <summary>A player in the join of a person back at its match: its cards (the person's own
		/// hand; at Xi To another's open cards after a hidden one), its bet and fold, and at Phom its
		/// discards, eaten cards and laid melds.</summary>
		JsonObject PlayerInMatch(Table t, Seat x, Seat back)
		{
			int uid = x.Account.Uid;
			JsonObject p = PlayerJson(t, x).With("cards", x == back ? Cards(x.Hand) : t.Zone == 2 ? "-1#" + Cards(x.Hand.Skip(1)) : "");
			if (t.Bets != null) p.With("bet", BetOf(t, x)).With("fold", t.Bets.Folded.Contains(uid));
			if (t.Zone == 4)
				p.With("eatCards", Cards(Pile(t.Phom.Eaten, uid))).With("playCards", Cards(Pile(t.Phom.Played, uid))).With("phoms", new JsonArray(
					t.Phom.Laid.GetValueOrDefault(uid, new List<List<int>>()).Select((m, i) => (JsonNode)new JsonObject { ["idPhom"] = i, ["phomGoc"] = Cards(m), ["cardGui"] = "" }).ToArray()));
			return p;
		}

		/// <summary>The state of a match in play that the game's join reader reads: Tien Len's last
		/// play and Sam call; Phom's "i" (what I may do: 0 draw, 1 draw or eat, 2 lay, 4 discard),
		/// "o" the deck, "p" my melds, "x"/"y" the last discard; the betting games' "11" my cards and
		/// the bet range, Poker's "poker" (dealer, blinds, board, pot).</summary>
		JsonObject MatchState(Table t, Seat back, JsonObject reply)
		{
			if (IsShedding(t.Zone)) return reply.With("lastCards", Cards(t.LastPlay)).With("samCallId", t.SamCallUid);
			if (t.Zone == 4)
			{
				PhomState p = t.Phom;
				int status = !p.Drawn ? (p.LastDiscard != 0 && CanEat(back.Hand, p.LastDiscard) ? 1 : 0) : MustLay(t, back) ? 2 : 4;
				return reply.With("i", status).With("o", p.Deck.Count).With("p", MeldText(back.Hand)).With("x", p.LastDiscardUid)
					.With("y", p.LastDiscard == 0 ? "" : p.LastDiscard.ToString()).With("u", "");
			}
			BetState b = t.Bets;
			long toCall = ToCall(t, back);
			reply.With("11", Cards(back.Hand)).With("minOnBet", toCall).With("maxOnBet", back.Account.Money);
			int n = t.Seats.Count;
			if (t.Zone == 3)
				reply.With("poker", new JsonObject { ["a"] = t.Seats[b.Dealer % n].Account.Uid, ["b"] = t.Seats[(b.Dealer + 1) % n].Account.Uid, ["c"] = t.Seats[(b.Dealer + 2) % n].Account.Uid,
					["d"] = Cards(b.Board), ["e"] = b.Pot, ["g"] = toCall, ["h"] = back.Account.Money });
			return reply;
		}
	}
}
