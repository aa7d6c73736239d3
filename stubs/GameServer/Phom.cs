// Stand-in for the game server's Phom (4) at the plainest level a match needs. The stand-in's own
// rule: ranks run ace (low) to king by the card ids (1-13, 14-26, 27-39, 40-52 by suit); a meld is
// three or more of one rank, or three or more in a row of one suit. The first player gets ten
// cards, the others nine; in turn each draws from the deck (93) or eats the previous player's last
// discard when it completes a meld (92, paying one stake), then discards (95). The melds that a
// hand holds are the server's answer ("i" of the deal, "d" of a discard, phom of a draw).
// On a player's fourth turn (three discards made) the player lays melds (91) before discarding:
// the selected cards, which must all fall into melds, or with none selected the melds the server
// finds; then may send cards (90) that extend another player's laid meld. The match ends when
// every player has discarded four times: the cards left count their ranks (ace 1 .. king 13), the
// lowest count wins, a player who laid no meld is "móm" (rank 203) after the others; rank r pays
// the winner r - 1 stakes, móm pays four. A drawn or eaten hand whose cards all but at most one
// fall into melds may call Ù (89): it wins at once (endStatus 2, or 3 with no card left over) and
// every other player pays five stakes.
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
		public Dictionary<int, int> Discards = new Dictionary<int, int>();
		public Dictionary<int, List<List<int>>> Laid = new Dictionary<int, List<List<int>>>();
		/// <summary>Each player's discards still on the table, and the cards it ate.</summary>
		public Dictionary<int, List<int>> Played = new Dictionary<int, List<int>>(), Eaten = new Dictionary<int, List<int>>();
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
		static List<int> Free(List<int> hand) { var inMelds = Melds(hand).SelectMany(m => m).ToList(); return hand.Where(c => !inMelds.Contains(c)).ToList(); }
		static bool CanU(List<int> hand) { return hand.Count >= 10 && Free(hand).Count <= 1; }
		/// <summary>Whether this player's turn is the one to lay melds (the fourth), not yet laid.</summary>
		static bool MustLay(Table t, Seat seat) { return t.Phom.Discards.GetValueOrDefault(seat.Account.Uid) == 3 && !t.Phom.Laid.ContainsKey(seat.Account.Uid); }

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
					.With("d", order.DeepClone()).With("e", t.MinBet).With("f", t.MatchNum).With("g", phom.Deck.Count).With("h", seat.Account.Uid == t.BeginUid && CanU(seat.Hand) ? 1 : 0)
					.With("i", MeldText(seat.Hand)) });
			PhomBotTurn(t);
		}

		Seat NextSeat(Table t, Seat seat) { return t.Seats[(t.Seats.IndexOf(seat) + 1) % t.Seats.Count]; }

		/// <summary>95: discards one card; the next player may eat it when it completes a meld.</summary>
		JsonObject PhomDiscard(Table t, Seat seat, int card)
		{
			if (!t.Phom.Drawn) return Refuse(95, "Bạn phải bốc hoặc ăn bài trước.");
			if (MustLay(t, seat)) return Refuse(95, "Bạn phải hạ bài trước.");
			if (!seat.Hand.Remove(card)) return Refuse(95, "Bài đánh không hợp lệ.");
			t.Phom.Discards[seat.Account.Uid] = t.Phom.Discards.GetValueOrDefault(seat.Account.Uid) + 1;
			Pile(t.Phom.Played, seat.Account.Uid).Add(card);
			if (t.Seats.All(x => t.Phom.Discards.GetValueOrDefault(x.Account.Uid) >= 4))
			{
				EndPhom(t, null, card, seat.Account.Uid);
				return null;
			}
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
					.With("cardRemain", t.Phom.Deck.Count).With("phom", person == seat ? MeldText(seat.Hand) : "").With("isHabai", MustLay(t, seat)).With("isU", CanU(seat.Hand)) });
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
			Pile(t.Phom.Eaten, seat.Account.Uid).Add(card);
			Pile(t.Phom.Played, t.Phom.LastDiscardUid).Remove(card);
			t.Phom.Drawn = true;
			t.Phom.LastDiscard = 0;
			seat.Account.Money += t.MinBet;
			if (beaten != null) beaten.Account.Money -= t.MinBet;
			Push(t, Reply(92).With("uidFight", seat.Account.Uid).With("uidBefight", t.Phom.LastDiscardUid).With("card", card.ToString())
				.With("phomBai", MeldText(seat.Hand)).With("money", t.MinBet).With("isHabai", MustLay(t, seat)).With("isU", CanU(seat.Hand)));
			PhomBotTurn(t);
			return null;
		}

		static List<int> Pile(Dictionary<int, List<int>> piles, int uid) { return piles.TryGetValue(uid, out var pile) ? pile : piles[uid] = new List<int>(); }

		static List<int> CardList(string cards) { return cards.Split('#', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList(); }

		/// <summary>91: lays the selected melds (or, with none selected, the melds the server finds);
		/// the layer learns which held cards can be sent to melds on the table.</summary>
		JsonObject PhomLay(Table t, Seat seat, string cards)
		{
			if (!t.Phom.Drawn || !MustLay(t, seat)) return Refuse(91, "Chưa đến lượt hạ bài.");
			List<int> chosen = cards.Length == 0 ? Melds(seat.Hand).SelectMany(m => m).ToList() : CardList(cards);
			List<List<int>> melds = Melds(chosen);
			if (chosen.Any(c => !seat.Hand.Contains(c)) || melds.Sum(m => m.Count) != chosen.Count) return Refuse(91, "Các quân bài chọn không thành phỏm.");
			seat.Hand.RemoveAll(chosen.Contains);
			t.Phom.Laid[seat.Account.Uid] = melds;
			string sendable = Cards(seat.Hand.Where(c => SendTarget(t, seat, c) != null));
			Push(t, Reply(91).With("curUId", seat.Account.Uid).With("listPhom", new JsonArray(melds.Select(m => (JsonNode)Cards(m)).ToArray())).With("cardGui", sendable));
			PhomBotTurn(t);
			return null;
		}

		/// <summary>Another player's laid meld that the card extends: its owner and index.</summary>
		static Tuple<int, int> SendTarget(Table t, Seat seat, int card)
		{
			foreach (var laid in t.Phom.Laid.Where(x => x.Key != seat.Account.Uid))
				for (int i = 0; i < laid.Value.Count; i++)
					if (Melds(laid.Value[i].Concat(new[] { card })).Any(m => m.Count == laid.Value[i].Count + 1)) return Tuple.Create(laid.Key, i);
			return null;
		}

		/// <summary>90: sends cards to other players' laid melds; each card must extend one.</summary>
		JsonObject PhomSend(Table t, Seat seat, string cards)
		{
			if (!t.Phom.Laid.ContainsKey(seat.Account.Uid)) return Refuse(90, "Bạn phải hạ bài trước.");
			var sent = new List<Tuple<int, int, int>>();
			foreach (int card in CardList(cards))
			{
				var target = seat.Hand.Contains(card) ? SendTarget(t, seat, card) : null;
				if (target == null) return Refuse(90, "Quân bài không gửi được.");
				t.Phom.Laid[target.Item1][target.Item2].Add(card);
				seat.Hand.Remove(card);
				sent.Add(Tuple.Create(target.Item1, target.Item2, card));
			}
			var list = new JsonArray(sent.GroupBy(x => Tuple.Create(x.Item1, x.Item2)).Select(g => (JsonNode)new JsonObject
				{ ["uidRevice"] = g.Key.Item1, ["phomID"] = g.Key.Item2, ["cards"] = Cards(g.Select(x => x.Item3)) }).ToArray());
			Push(t, Reply(90).With("uidSend", seat.Account.Uid).With("listCardsGui", list));
			return null;
		}

		/// <summary>The match end (1114), by Ù of uWinner or after the last discard.</summary>
		JsonObject EndPhom(Table t, Seat uWinner, int lastCard, int lastUid)
		{
			Func<Seat, int> points = x => x.Hand.Sum(c => PhomRank(c) + 1);
			Func<Seat, bool> mom = x => !t.Phom.Laid.TryGetValue(x.Account.Uid, out var m) || m.Count == 0;
			List<Seat> order = uWinner != null ? new[] { uWinner }.Concat(t.Seats.Where(x => x != uWinner)).ToList()
				: t.Seats.OrderBy(mom).ThenBy(points).ToList();
			Seat winner = order[0];
			var players = new JsonArray();
			long won = 0;
			for (int i = order.Count - 1; i >= 0; i--)
			{
				Seat x = order[i];
				long pay = i == 0 ? -won : (uWinner != null ? 5 : mom(x) ? 4 : i) * t.MinBet;
				won += pay;
				x.Account.Money -= pay;
				if (i == 0) x.Account.Win++; else x.Account.Lose++;
				players.Add(new JsonObject { ["uidPlayer"] = x.Account.Uid, ["rank"] = uWinner == null && mom(x) ? 203 : i + 1,
					["cards"] = Cards(uWinner == x ? Free(x.Hand) : x.Hand), ["note"] = mom(x) && uWinner == null ? "Móm" : points(x) + " điểm",
					["winMoney"] = -pay, ["money"] = x.Account.Money, ["outGame"] = x.Account.Money < t.MinBet });
			}
			var listPhom = new JsonArray(uWinner == null ? new JsonNode[0] : Melds(uWinner.Hand).Select(m => (JsonNode)Cards(m)).ToArray());
			var end = Reply(1114).With("endStatus", uWinner == null ? 0 : Free(uWinner.Hand).Count == 0 ? 3 : 2).With("winUID", winner.Account.Uid)
				.With("curTurnUID", lastUid).With("lastCard", lastCard == 0 ? "" : lastCard.ToString()).With("listPlayer", players).With("listPhom", listPhom);
			t.Playing = false;
			foreach (Seat x in t.Seats) { x.Ready = x.Bot; x.Hand.Clear(); }
			Push(t, end);
			FreeAway(t);
			BotOwnerStarts(t);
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
				case 91: return PhomLay(t, seat, Str(req, "a"));
				case 90: return PhomSend(t, seat, Str(req, "a"));
				case 89: return CanU(seat.Hand) ? EndPhom(t, seat, 0, seat.Account.Uid) : Refuse(89, "Bài của bạn chưa Ù.");
				default: return PhomEat(t, seat);
			}
		}

		/// <summary>The server's own player on turn eats when it can, else draws, then discards its
		/// highest card that is in no meld.</summary>
		void PhomBotTurn(Table t)
		{
			BotMove(t, seat =>
			{
				if (t.Phom.Drawn && CanU(seat.Hand)) { EndPhom(t, seat, 0, seat.Account.Uid); return; }
				if (t.Phom.Drawn && MustLay(t, seat)) { PhomLay(t, seat, ""); return; }
				if (!t.Phom.Drawn)
				{
					if (t.Phom.LastDiscard != 0 && CanEat(seat.Hand, t.Phom.LastDiscard)) PhomEat(t, seat);
					else if (t.Phom.Deck.Count > 0) PhomDraw(t, seat);
					return;
				}
				var free = Free(seat.Hand);
				PhomDiscard(t, seat, (free.Count > 0 ? free : seat.Hand).OrderByDescending(PhomRank).First());
			});
		}
	}
}
