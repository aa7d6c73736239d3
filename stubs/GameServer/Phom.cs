// Stand-in for the game server's Phom (4) at the plainest level a match needs. The stand-in's own
// rule: ranks run ace (low) to king by the card ids (1-13, 14-26, 27-39, 40-52 by suit); a meld is
// three or more of one rank, or three or more in a row of one suit. The first player gets ten
// cards, the others nine; in turn each draws from the deck (93) or eats the previous player's last
// discard when it completes a meld (92, paying one stake), then discards (95). The melds that a
// hand holds are the server's answer ("i" of the deal, "d" of a discard, phom of a draw).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class PhomState
	{
		public List<int> Deck = new List<int>();
		public bool Drawn;
		public int LastDiscard;
		public int LastDiscardUid;
		public Dictionary<int, List<int>> Eaten = new Dictionary<int, List<int>>();
	}

	public partial class Server
	{
		/// <summary>A deck to deal next instead of a shuffled one (a stacked deck).</summary>
		public List<int> NextDeck;

		static int PhomRank(int card) { return (card - 1) % 13; }
		static int PhomSuit(int card) { return (card - 1) / 13; }

		/// <summary>The melds in a hand, biggest first, each card used once.</summary>
		public static List<List<int>> Melds(IEnumerable<int> hand)
		{
			var left = hand.ToList();
			var melds = new List<List<int>>();
			while (true)
			{
				var candidates = left.GroupBy(PhomRank).Where(g => g.Count() >= 3).Select(g => g.ToList())
					.Concat(left.GroupBy(PhomSuit).SelectMany(g => Runs(g.Select(PhomRank).OrderBy(r => r).ToList()).Select(run => run.Select(r => g.Key * 13 + r + 1).ToList())))
					.OrderByDescending(m => m.Count).ToList();
				if (candidates.Count == 0) return melds;
				melds.Add(candidates[0]);
				left.RemoveAll(candidates[0].Contains);
			}
		}
		static IEnumerable<List<int>> Runs(List<int> ranks)
		{
			var run = new List<int>();
			foreach (int r in ranks)
			{
				if (run.Count > 0 && r != run.Last() + 1)
				{
					if (run.Count >= 3) yield return run;
					run = new List<int>();
				}
				run.Add(r);
			}
			if (run.Count >= 3) yield return run;
		}
		static string MeldText(IEnumerable<int> hand) { return string.Join(",", Melds(hand).Select(Cards)); }
		static bool CanEat(IEnumerable<int> hand, int card) { return Melds(hand.Concat(new[] { card })).Any(m => m.Contains(card)); }

		void DealPhom(Table t)
		{
			var phom = t.Phom = new PhomState { Deck = NextDeck ?? Enumerable.Range(1, 52).OrderBy(_ => random.Next()).ToList() };
			NextDeck = null;
			t.Playing = true;
			t.MatchNum++;
			t.BeginUid = t.TurnUid = t.OwnerUid;
			phom.Drawn = true;
			var order = new JsonArray();
			foreach (Seat seat in t.Seats)
			{
				int size = seat.Account.Uid == t.BeginUid ? 10 : 9;
				seat.Hand = phom.Deck.Take(size).ToList();
				phom.Deck.RemoveRange(0, size);
				order.Add(seat.Account.Uid);
			}
			foreach (Seat seat in t.People)
				seat.Session.Send(new List<JsonObject> { Reply(94).With("a", t.Id.ToString()).With("b", Cards(seat.Hand)).With("c", t.BeginUid)
					.With("d", order.DeepClone()).With("e", t.MinBet).With("f", t.MatchNum).With("g", phom.Deck.Count).With("h", 0)
					.With("i", MeldText(seat.Hand)) });
			PhomBotTurn(t);
		}

		Seat NextSeat(Table t, Seat seat) { return t.Seats[(t.Seats.IndexOf(seat) + 1) % t.Seats.Count]; }

		/// <summary>95: discards one card; the next player may eat it when it completes a meld.</summary>
		JsonObject PhomDiscard(Table t, Seat seat, int card)
		{
			if (!t.Phom.Drawn) return Refuse(95, "Bạn phải bốc hoặc ăn bài trước.");
			if (!seat.Hand.Remove(card)) return Refuse(95, "Bài đánh không hợp lệ.");
			Seat next = NextSeat(t, seat);
			t.Phom.LastDiscard = card;
			t.Phom.LastDiscardUid = seat.Account.Uid;
			t.Phom.Drawn = false;
			t.TurnUid = next.Account.Uid;
			foreach (Seat person in t.People)
			{
				var entry = Reply(95).With("a", card.ToString()).With("3", seat.Account.Uid).With("b", next.Account.Uid)
					.With("c", person == next && CanEat(next.Hand, card) ? 1 : 0);
				if (person == seat) entry.With("d", MeldText(seat.Hand));
				person.Session.Send(new List<JsonObject> { entry });
			}
			PhomBotTurn(t);
			return null;
		}

		/// <summary>93: draws the top card of the deck; only the drawer sees it.</summary>
		JsonObject PhomDraw(Table t, Seat seat)
		{
			if (t.Phom.Drawn) return Refuse(93, "Bạn đã bốc bài.");
			if (t.Phom.Deck.Count == 0) return Refuse(93, "Hết bài để bốc.");
			int card = t.Phom.Deck[0];
			t.Phom.Deck.RemoveAt(0);
			seat.Hand.Add(card);
			t.Phom.Drawn = true;
			foreach (Seat person in t.People)
				person.Session.Send(new List<JsonObject> { Reply(93).With("uid", seat.Account.Uid).With("card", person == seat ? card.ToString() : "-1")
					.With("cardRemain", t.Phom.Deck.Count).With("phom", person == seat ? MeldText(seat.Hand) : "").With("isHabai", false).With("isU", false) });
			PhomBotTurn(t);
			return null;
		}

		/// <summary>92: eats the previous player's last discard, which must complete a meld; the
		/// eater is paid one stake by the discarder, and learns all the melds of the hand.</summary>
		JsonObject PhomEat(Table t, Seat seat)
		{
			int card = t.Phom.LastDiscard;
			if (t.Phom.Drawn || card == 0 || !CanEat(seat.Hand, card)) return Refuse(92, "Không ăn được quân bài này.");
			Seat beaten = t.SeatOf(t.Phom.LastDiscardUid);
			seat.Hand.Add(card);
			t.Phom.Drawn = true;
			t.Phom.LastDiscard = 0;
			seat.Account.Money += t.MinBet;
			if (beaten != null) beaten.Account.Money -= t.MinBet;
			Push(t, Reply(92).With("uidFight", seat.Account.Uid).With("uidBefight", t.Phom.LastDiscardUid).With("card", card.ToString())
				.With("phomBai", MeldText(seat.Hand)).With("money", t.MinBet).With("isHabai", false).With("isU", false));
			PhomBotTurn(t);
			return null;
		}

		JsonObject PhomAction(Session s, JsonObject req, int mid)
		{
			Table t = TableOf(s);
			if (t == null || !t.Playing || t.Phom == null) return Refuse(mid, "Ván chưa bắt đầu.");
			Seat seat = t.SeatOf(s.Account.Uid);
			if (t.TurnUid != seat.Account.Uid) return Refuse(mid, "Chưa đến lượt của bạn.");
			switch (mid)
			{
				case 95: return int.TryParse(Str(req, "a"), out int card) ? PhomDiscard(t, seat, card) : Refuse(95, "Bài đánh không hợp lệ.");
				case 93: return PhomDraw(t, seat);
				default: return PhomEat(t, seat);
			}
		}

		/// <summary>The server's own player on turn eats when it can, else draws, then discards its
		/// highest card that is in no meld.</summary>
		void PhomBotTurn(Table t)
		{
			Seat seat = t.SeatOf(t.TurnUid);
			if (seat == null || !seat.Bot || !t.Playing) return;
			int turn = t.TurnUid, match = t.MatchNum;
			Later(() =>
			{
				if (!t.Playing || t.TurnUid != turn || t.MatchNum != match || !t.Seats.Contains(seat)) return;
				if (!t.Phom.Drawn)
				{
					if (t.Phom.LastDiscard != 0 && CanEat(seat.Hand, t.Phom.LastDiscard)) PhomEat(t, seat);
					else if (t.Phom.Deck.Count > 0) PhomDraw(t, seat);
					return;
				}
				var inMelds = Melds(seat.Hand).SelectMany(m => m).ToList();
				var free = seat.Hand.Where(c => !inMelds.Contains(c)).ToList();
				PhomDiscard(t, seat, (free.Count > 0 ? free : seat.Hand).OrderByDescending(PhomRank).First());
			});
		}
	}
}
