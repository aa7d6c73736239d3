// Stand-in for the game server's Xi To (2) and Lieng (13) at the plainest level a hand needs; the
// betting is Poker.cs's (calls, raises, all in, folds, one pot). The stand-in's own rules: every
// player antes one stake. Lieng deals three cards and bets one round; a hand ranks three of a kind
// over three in a row (ace low or high) over three faces (J, Q, K) over points (the card values
// summed, ace 1, faces 10, mod 10). Xi To deals two cards of a 7-to-ace deck; each player opens
// one ("20"/"21"); a betting round follows, then each street ("14") deals every player still in one
// more card face up, up to five, each with its betting round; the best five wins, ranked as in
// Poker (52..61). Ties share the pot. The server's own players open their first card and call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		void DealStud(Table t)
		{
			bool xito = t.Zone == 2;
			var deck = NextDeck ?? Enumerable.Range(1, 52).Where(c => !xito || (c - 1) % 13 == 0 || (c - 1) % 13 >= 6).OrderBy(_ => random.Next()).ToList();
			var b = t.Bets = new BetState { Deck = deck };
			NextDeck = null;
			t.Playing = true;
			t.MatchNum++;
			b.Dealer = t.MatchNum % t.Seats.Count;
			foreach (Seat s in t.Seats)
			{
				s.Hand = b.Deck.Take(xito ? 2 : 3).ToList();
				b.Deck.RemoveRange(0, s.Hand.Count);
				Put(t, s, t.MinBet);
			}
			b.Bet.Clear();
			Seat turn = xito ? null : NextToAct(t, t.Seats[b.Dealer]);
			t.TurnUid = turn?.Account.Uid ?? 0;
			var order = new JsonArray(t.Seats.Select(s => (JsonNode)s.Account.Uid).ToArray());
			var cash = new JsonArray(t.Seats.Select(s => (JsonNode)new JsonObject { ["uid"] = s.Account.Uid, ["30"] = s.Account.Money }).ToArray());
			foreach (Seat person in t.People)
				person.Session.Send(new List<JsonObject> { Reply(1112).With("matchNum", t.MatchNum).With("22", b.Pot).With("11", Cards(person.Hand)).With("order", order.DeepClone())
					.With("33", cash.DeepClone()).With("begin_uid", t.TurnUid).With("28", 0).With("29", turn?.Account.Money ?? 0) });
			if (xito)
				foreach (Seat bot in t.Seats.Where(s => s.Bot))
					Later(() => { if (t.Playing && bot.Hand.Count == 2 && !b.Acted.Contains(bot.Account.Uid)) XiToOpen(t, bot, bot.Hand[0].ToString()); });
			else BetBotTurn(t);
		}

		/// <summary>Xi To: a player opens one of its two cards (kept second, the hidden one first);
		/// once all have, the betting starts.</summary>
		JsonObject XiToOpen(Table t, Seat seat, string card)
		{
			BetState b = t.Bets;
			if (b.Street > 0 || b.Acted.Contains(seat.Account.Uid)) return Refuse(1104, "Bạn đã chọn bài.");
			if (!int.TryParse(card, out int open) || !seat.Hand.Contains(open)) return Refuse(1104, "Quân bài không hợp lệ.");
			seat.Hand = seat.Hand.Where(c => c != open).Concat(new[] { open }).ToList();
			b.Acted.Add(seat.Account.Uid);
			Push(t, Reply(1104).With("20", true).With("21", card).With("2", seat.Account.Money).With("3", seat.Account.Uid).With("23", 0).With("22", b.Pot));
			if (t.Seats.All(s => b.Acted.Contains(s.Account.Uid))) XiToStreet(t);
			return null;
		}

		/// <summary>Xi To: the next betting round; from the second on, every player still in gets one
		/// more card, face up.</summary>
		void XiToStreet(Table t)
		{
			BetState b = t.Bets;
			var dealt = new JsonArray();
			if (b.Street++ > 0)
				foreach (Seat s in t.Seats.Where(s => InHand(t, s)))
				{
					s.Hand.Add(b.Deck[0]);
					b.Deck.RemoveAt(0);
					dealt.Add(new JsonObject { ["Uid"] = s.Account.Uid, ["cards"] = s.Hand.Last().ToString(), ["ForcusCards"] = "", ["CardType"] = 0, ["Cash"] = s.Account.Money });
				}
			b.Bet.Clear();
			b.Acted.Clear();
			Seat turn = t.Seats.Count(s => CanAct(t, s)) > 1 ? NextToAct(t, t.Seats[b.Dealer % t.Seats.Count]) : null;
			t.TurnUid = turn?.Account.Uid ?? 0;
			Push(t, Reply(1104).With("20", false).With("14", true).With("33", dealt).With("28", 0).With("29", turn?.Account.Money ?? 0)
				.With("nextID", t.TurnUid).With("34", true));
			if (turn == null) RoundOver(t);
			else BetBotTurn(t);
		}

		/// <summary>A Lieng hand's rank: three of a kind, three in a row, three faces, then points.</summary>
		public static int[] LiengScore(List<int> hand)
		{
			var ranks = hand.Select(c => (c - 1) % 13 + 1).OrderBy(r => r).ToList();
			if (ranks.Distinct().Count() == 1) return new[] { 3, ranks[0] == 1 ? 14 : ranks[0] };
			if (ranks[1] == ranks[0] + 1 && ranks[2] == ranks[1] + 1) return new[] { 2, ranks[2] };
			if (ranks.SequenceEqual(new[] { 1, 12, 13 })) return new[] { 2, 14 };
			if (ranks.All(r => r > 10)) return new[] { 1, ranks[2] };
			return new[] { 0, ranks.Sum(r => Math.Min(r, 10)) % 10 };
		}
	}
}
