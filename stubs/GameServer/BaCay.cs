// Stand-in for the game server's Ba Cay (1) at the plainest level a hand needs. The stand-in's own
// rule: a table's first hand starts with choosing the dealer (2002): one card each, the highest
// rank (king high, then suit) deals. Each hand deals three cards; every player but the dealer bets
// at once (1104 "8": nothing or less than a stake is one stake, up to fifty stakes or all its
// money; "26" folds, giving up one stake). Points are the card values summed (ace 1, ten and faces
// 0) mod 10; a player with more points than the dealer wins its bet from the dealer, else the
// dealer wins it. The server's own players bet one stake.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		static int BaCayPoints(IEnumerable<int> hand) { return hand.Sum(c => (c - 1) % 13 + 1 >= 10 ? 0 : (c - 1) % 13 + 1) % 10; }

		/// <summary>2002: one card each; the highest takes the dealer's seat, then the deal.</summary>
		void ChooseDealer(Table t)
		{
			if (t.MatchNum > 0) { DealBaCay(t); return; }
			var deck = NextDeck ?? Enumerable.Range(1, 52).OrderBy(_ => random.Next()).ToList();
			NextDeck = NextDeck == null ? null : deck.Skip(t.Seats.Count).ToList();
			var cards = t.Seats.Select((s, i) => Tuple.Create(s, deck[i])).ToList();
			t.OwnerUid = cards.OrderByDescending(x => (x.Item2 - 1) % 13 * 4 + (x.Item2 - 1) / 13).First().Item1.Account.Uid;
			t.Playing = true;
			Push(t, Reply(2002).With("ownerId", t.OwnerUid).With("33", new JsonArray(cards.Select(x => (JsonNode)new JsonObject { ["uid"] = x.Item1.Account.Uid, ["21"] = x.Item2.ToString() }).ToArray())));
			Later(() => DealBaCay(t), 2500);
		}

		void DealBaCay(Table t)
		{
			var b = t.Bets = new BetState { Deck = NextDeck ?? Enumerable.Range(1, 52).OrderBy(_ => random.Next()).ToList() };
			NextDeck = null;
			t.Playing = true;
			t.MatchNum++;
			foreach (Seat s in t.Seats) { s.Hand = b.Deck.Take(3).ToList(); b.Deck.RemoveRange(0, 3); }
			var order = new JsonArray(t.Seats.Select(s => (JsonNode)s.Account.Uid).ToArray());
			var bets = new JsonArray(t.Seats.Select(s => (JsonNode)new JsonObject { ["uid"] = s.Account.Uid, ["30"] = s.Account.Money, ["23"] = 0 }).ToArray());
			foreach (Seat person in t.People)
				person.Session.Send(new List<JsonObject> { Reply(1112).With("matchNum", t.MatchNum).With("11", Cards(person.Hand)).With("order", order.DeepClone())
					.With("uid", t.OwnerUid).With("28", t.MinBet).With("29", Math.Min(person.Account.Money, 50 * t.MinBet)).With("33", bets.DeepClone()) });
			foreach (Seat bot in t.Seats.Where(s => s.Bot && s.Account.Uid != t.OwnerUid))
				Later(() => { if (t.Playing && t.Bets == b && t.Seats.Contains(bot)) BaCayBet(t, bot, 0, false); });
		}

		/// <summary>1104 at Ba Cay: a player's bet; when every player but the dealer has bet, the end.</summary>
		JsonObject BaCayBet(Table t, Seat seat, long amount, bool fold)
		{
			BetState b = t.Bets;
			if (b == null || seat.Account.Uid == t.OwnerUid || b.Acted.Contains(seat.Account.Uid)) return Refuse(1104, "Bạn không thể cược lúc này.");
			long bet = fold ? t.MinBet : Math.Max(amount, t.MinBet);
			if (bet > seat.Account.Money || bet > 50 * t.MinBet) return Refuse(1104, "Số tiền cược không hợp lệ.");
			int type = fold ? -1 : bet == seat.Account.Money ? 3 : bet == t.MinBet ? 1 : 2;
			Put(t, seat, bet);
			if (fold) b.Folded.Add(seat.Account.Uid);
			b.Acted.Add(seat.Account.Uid);
			Push(t, Reply(1104).With("3", seat.Account.Uid).With("25", type).With("2", seat.Account.Money).With("23", bet));
			if (t.Seats.All(s => s.Account.Uid == t.OwnerUid || b.Acted.Contains(s.Account.Uid))) EndBaCay(t);
			return null;
		}

		/// <summary>1114: each bet is settled against the dealer; the dealer keeps its seat.</summary>
		void EndBaCay(Table t)
		{
			BetState b = t.Bets;
			Seat dealer = t.SeatOf(t.OwnerUid);
			int dealerPoints = dealer == null ? -1 : BaCayPoints(dealer.Hand);
			var results = new Dictionary<Seat, long>();
			foreach (Seat s in t.Seats.Where(s => s != dealer))
			{
				long bet = b.Total.GetValueOrDefault(s.Account.Uid);
				bool won = !b.Folded.Contains(s.Account.Uid) && BaCayPoints(s.Hand) > dealerPoints;
				if (won) s.Account.Money += 2 * bet;
				results[s] = won ? bet : -bet;
			}
			if (dealer != null) { results[dealer] = -results.Values.Sum(); dealer.Account.Money += results[dealer]; }
			var list = new JsonArray();
			foreach (Seat s in t.Seats)
			{
				if (results[s] > 0) s.Account.Win++; else s.Account.Lose++;
				list.Add(new JsonObject { ["Uid"] = s.Account.Uid, ["Point"] = BaCayPoints(s.Hand) + " điểm", ["cards"] = Cards(s.Hand), ["WinMoney"] = results[s],
					["Cash"] = s.Account.Money, ["OutGame"] = s.Account.Money < t.MinBet });
			}
			string msg = dealer == null ? "" : "Chương " + dealerPoints + " điểm";
			t.Playing = false;
			foreach (Seat s in t.Seats) { s.Ready = s.Bot; s.Hand.Clear(); }
			Push(t, Reply(1114).With("newOwner", t.OwnerUid).With("msg", msg).With("33", list));
			FreeAway(t);
			BotOwnerStarts(t);
		}
	}
}
