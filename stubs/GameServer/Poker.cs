// Stand-in for the game server's Poker (3, Texas hold'em) at the plainest level a hand needs. The
// stand-in's own rule: the dealer button moves one seat a hand; the next two seats post the small
// (half a stake) and big (one stake) blinds; two cards each, then flop, turn and river (2003), each
// street a betting round that ends when every player still in has acted and matched the highest
// bet or is all in. A player puts in "8" chips: nothing is a check (0), the amount to call a call
// (1), more a raise (2), all of its money all in (3); "26" folds. One pot, no side pots: the best
// five of seven wins it, ties share it. Hand types (52 high card .. 61 royal flush) rank the usual
// way with the ace high (and low in A-2-3-4-5); the server's own players call or check.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>A betting hand: the deck, the board, each player's bet this round and in all, who
	/// folded, who has acted this round.</summary>
	public class BetState
	{
		public List<int> Deck = new List<int>();
		public List<int> Board = new List<int>();
		public int Street;
		public int Dealer;
		public Dictionary<int, long> Bet = new Dictionary<int, long>();
		public Dictionary<int, long> Total = new Dictionary<int, long>();
		public HashSet<int> Folded = new HashSet<int>();
		public HashSet<int> Acted = new HashSet<int>();
		public long Pot { get { return Total.Values.Sum(); } }
	}

	public partial class Server
	{
		/// <summary>A card's value for a showdown: two .. ten, jack 11, queen 12, king 13, ace 14.</summary>
		static int High(int card) { return (card - 1) % 13 == 0 ? 14 : (card - 1) % 13 + 1; }

		/// <summary>The type (52..61) and the values that break ties, of five cards.</summary>
		public static int[] Score5(List<int> five)
		{
			var values = five.Select(High).OrderByDescending(v => v).ToList();
			var groups = values.GroupBy(v => v).OrderByDescending(g => g.Count()).ThenByDescending(g => g.Key).ToList();
			bool flush = five.Select(c => (c - 1) / 13).Distinct().Count() == 1;
			bool wheel = values.SequenceEqual(new[] { 14, 5, 4, 3, 2 });
			bool straight = groups.Count == 5 && (values[0] - values[4] == 4 || wheel);
			int type = straight && flush ? (values[4] == 10 ? 61 : 60) : groups[0].Count() == 4 ? 59 : groups[0].Count() == 3 && groups[1].Count() == 2 ? 58
				: flush ? 57 : straight ? 56 : groups[0].Count() == 3 ? 55 : groups[0].Count() == 2 && groups[1].Count() == 2 ? 54 : groups[0].Count() == 2 ? 53 : 52;
			var order = wheel && straight ? new[] { 5 } : groups.Select(g => g.Key);
			return new[] { type }.Concat(order).ToArray();
		}

		static int Compare(int[] a, int[] b)
		{
			for (int i = 0; i < Math.Min(a.Length, b.Length); i++) if (a[i] != b[i]) return a[i].CompareTo(b[i]);
			return 0;
		}

		/// <summary>The best five of the cards, with its score.</summary>
		public static Tuple<List<int>, int[]> Best5(List<int> cards)
		{
			Tuple<List<int>, int[]> best = null;
			int n = cards.Count;
			if (n < 5) return Tuple.Create(cards, new[] { 0 });
			for (int mask = 0; mask < 1 << n; mask++)
			{
				if (Enumerable.Range(0, n).Count(i => (mask >> i & 1) == 1) != 5) continue;
				var five = Enumerable.Range(0, n).Where(i => (mask >> i & 1) == 1).Select(i => cards[i]).ToList();
				int[] score = Score5(five);
				if (best == null || Compare(score, best.Item2) > 0) best = Tuple.Create(five, score);
			}
			return best;
		}

		static long BetOf(Table t, Seat s) { return t.Bets.Bet.GetValueOrDefault(s.Account.Uid); }
		static long ToCall(Table t, Seat s) { return t.Bets.Bet.Values.DefaultIfEmpty(0).Max() - BetOf(t, s); }
		static bool InHand(Table t, Seat s) { return s.Hand.Count > 0 && !t.Bets.Folded.Contains(s.Account.Uid); }
		static bool CanAct(Table t, Seat s) { return InHand(t, s) && s.Account.Money > 0; }

		/// <summary>Puts chips of a seat into the pot.</summary>
		static void Put(Table t, Seat s, long amount)
		{
			amount = Math.Min(amount, s.Account.Money);
			s.Account.Money -= amount;
			t.Bets.Bet[s.Account.Uid] = BetOf(t, s) + amount;
			t.Bets.Total[s.Account.Uid] = t.Bets.Total.GetValueOrDefault(s.Account.Uid) + amount;
		}

		/// <summary>The next seat after this one that can still act, or null.</summary>
		static Seat NextToAct(Table t, Seat from)
		{
			int start = t.Seats.IndexOf(from);
			for (int i = 1; i <= t.Seats.Count; i++)
			{
				Seat s = t.Seats[((start < 0 ? 0 : start) + i) % t.Seats.Count];
				if (CanAct(t, s) && (!t.Bets.Acted.Contains(s.Account.Uid) || ToCall(t, s) > 0)) return s;
			}
			return null;
		}

		void DealPoker(Table t)
		{
			var b = t.Bets = new BetState { Deck = NextDeck ?? Enumerable.Range(1, 52).OrderBy(_ => random.Next()).ToList() };
			NextDeck = null;
			t.Playing = true;
			t.MatchNum++;
			int n = t.Seats.Count;
			b.Dealer = t.MatchNum % n;
			foreach (Seat s in t.Seats) { s.Hand = b.Deck.Take(2).ToList(); b.Deck.RemoveRange(0, 2); }
			Seat sb = t.Seats[(b.Dealer + 1) % n], bb = t.Seats[(b.Dealer + 2) % n];
			Put(t, sb, t.MinBet / 2);
			Put(t, bb, t.MinBet);
			Seat turn = NextToAct(t, bb);
			t.TurnUid = turn.Account.Uid;
			var bets = new JsonArray(t.Seats.Select(s => (JsonNode)new JsonObject { ["3"] = s.Account.Uid, ["n"] = s.Account.Money, ["i"] = BetOf(t, s) }).ToArray());
			var poker = new JsonObject { ["a"] = t.Seats[b.Dealer].Account.Uid, ["b"] = sb.Account.Uid, ["c"] = bb.Account.Uid, ["d"] = "", ["e"] = b.Pot, ["g"] = ToCall(t, turn), ["h"] = turn.Account.Money };
			foreach (Seat person in t.People)
				person.Session.Send(new List<JsonObject> { Reply(1112).With("a", t.MatchNum).With("b", Cards(person.Hand)).With("d", new JsonArray(t.Seats.Select(s => (JsonNode)s.Account.Uid).ToArray()))
					.With("e", t.TurnUid).With("k", bets.DeepClone()).With("l", ToCall(t, turn)).With("m", turn.Account.Money).With("poker", poker.DeepClone()) });
			BetBotTurn(t);
		}

		/// <summary>1104 at a betting table (Poker, Xi To, Lieng): fold, or put in chips. The turn goes
		/// on, or the betting round is over.</summary>
		JsonObject BetAct(Table t, Seat seat, long amount, bool fold)
		{
			long toCall = ToCall(t, seat);
			if (!fold && (amount < 0 || amount > seat.Account.Money || (amount < toCall && amount != seat.Account.Money)))
				return Refuse(1104, "Số tiền cược không hợp lệ.");
			int type;
			if (fold) { t.Bets.Folded.Add(seat.Account.Uid); type = -1; }
			else
			{
				type = amount == seat.Account.Money && amount > 0 ? 3 : amount == 0 ? 0 : amount == toCall ? 1 : 2;
				Put(t, seat, amount);
			}
			t.Bets.Acted.Add(seat.Account.Uid);
			Seat next = t.Seats.Count(s => InHand(t, s)) > 1 ? NextToAct(t, seat) : null;
			t.TurnUid = next?.Account.Uid ?? 0;
			long nextCall = next == null ? 0 : ToCall(t, next), nextMax = next?.Account.Money ?? 0;
			if (t.Zone == 3)
				Push(t, Reply(1104).With("c", seat.Account.Uid).With("k", t.TurnUid).With("g", nextCall).With("h", nextMax)
					.With("f", type).With("m", fold).With("e", seat.Account.Money).With("d", BetOf(t, seat)));
			else
				Push(t, Reply(1104).With("20", false).With("14", false).With("CurID", seat.Account.Uid).With("NextID", t.TurnUid).With("CurBet", BetOf(t, seat))
					.With("Cash", seat.Account.Money).With("IsFold", fold).With("BetType", type).With("TotalBet", t.Bets.Pot).With("MinBet", nextCall).With("MaxBet", nextMax));
			if (next == null) RoundOver(t);
			else BetBotTurn(t);
			return null;
		}

		/// <summary>The end of a betting round: the next street, or the showdown.</summary>
		void RoundOver(Table t)
		{
			if (t.Zone == 3) NextStreet(t);
			else if (t.Zone == 2 && t.Bets.Street < 4 && t.Seats.Count(s => InHand(t, s)) > 1) XiToStreet(t);
			else EndBets(t);
		}

		/// <summary>Deals the next street, or ends the hand after the river or when one player is
		/// left; with nobody able to bet the board runs out.</summary>
		void NextStreet(Table t)
		{
			BetState b = t.Bets;
			while (true)
			{
				if (t.Seats.Count(s => InHand(t, s)) < 2 || b.Street == 3) { EndBets(t); return; }
				b.Street++;
				var cards = b.Deck.Take(b.Street == 1 ? 3 : 1).ToList();
				b.Deck.RemoveRange(0, cards.Count);
				b.Board.AddRange(cards);
				b.Bet.Clear();
				b.Acted.Clear();
				Seat turn = t.Seats.Count(s => CanAct(t, s)) > 1 ? NextToAct(t, t.Seats[b.Dealer % t.Seats.Count]) : null;
				t.TurnUid = turn?.Account.Uid ?? 0;
				Push(t, Reply(2003).With("b", Cards(cards)).With("c", t.TurnUid).With("e", 0).With("f", turn?.Account.Money ?? 0).With("g", b.Pot));
				if (turn != null) { BetBotTurn(t); return; }
			}
		}

		/// <summary>The showdown of a betting hand: the players still in show their hands and the
		/// best takes the pot (Poker 112; Xi To and Lieng 1114).</summary>
		void EndBets(Table t)
		{
			BetState b = t.Bets;
			bool poker = t.Zone == 3;
			var live = t.Seats.Where(s => InHand(t, s)).ToList();
			var best = live.ToDictionary(s => s, s => t.Zone == 13 ? Tuple.Create(s.Hand, LiengScore(s.Hand)) : Best5(s.Hand.Concat(b.Board).ToList()));
			var winners = live.Where(s => live.All(o => Compare(best[s].Item2, best[o].Item2) >= 0)).ToList();
			long pot = b.Pot, share = pot / winners.Count;
			var list = new JsonArray();
			foreach (Seat s in t.Seats)
			{
				bool won = winners.Contains(s);
				if (won) s.Account.Money += share;
				if (won) s.Account.Win++; else s.Account.Lose++;
				string five = best.ContainsKey(s) ? Cards(best[s].Item1) : "";
				list.Add(new JsonObject { ["Uid"] = s.Account.Uid, [poker ? "CardPlayer" : "cards"] = Cards(s.Hand), [poker ? "cards" : "ForcusCards"] = poker || (won && t.Zone == 2) ? five : "",
					["CardType"] = best.ContainsKey(s) && t.Zone != 13 ? best[s].Item2[0] : 0, ["WinMoney"] = (won ? share : 0) - b.Total.GetValueOrDefault(s.Account.Uid),
					["IsFold"] = b.Folded.Contains(s.Account.Uid), ["Cash"] = s.Account.Money, ["OutGame"] = s.Account.Money < t.MinBet });
			}
			t.Playing = false;
			t.TurnUid = 0;
			foreach (Seat s in t.Seats) { s.Ready = s.Bot; s.Hand.Clear(); }
			Push(t, poker ? Reply(112).With("k", pot).With("h", list) : Reply(1114).With("22", pot).With("33", list));
			FreeAway(t);
			BotOwnerStarts(t);
		}

		/// <summary>The server's own player on turn calls, or checks when there is nothing to call.</summary>
		void BetBotTurn(Table t)
		{
			int street = t.Bets.Street;
			BotMove(t, seat => BetAct(t, seat, Math.Min(ToCall(t, seat), seat.Account.Money), false), () => t.Bets.Street == street);
		}
	}
}
