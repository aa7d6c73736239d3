// Stand-in for the game server's shedding games, Tien Len (7, 8) and Sam Loc (12), at the plainest
// level a match needs. The stand-in's own rule: cards 1..52 by suit (Tep 1-13, Bich 14-26, Ro
// 27-39, Co 40-52, ace first); ranks run 3 low to 2 high; in Tien Len equal ranks go Bich, Tep,
// Ro, Co. A play is a single, a pair, a triple, four of a kind, a run of three or more (no 2) or,
// in Tien Len, three or more pairs in a row; it beats the table with the same kind and length and
// a higher top card, and four of a kind or three pairs in a row beat a lone 2 (the beaten player
// pays twice the stake). Whoever empties the hand finishes; the last with cards ends the match.
// Money by finish: with four players +3, +1, -1, -3 stakes (three: +2, 0, -2; two: +1, -1).
// Sam Loc deals ten cards and first asks each player to call Sam (35); the caller leads. A 1104
// with "1" = 10 asks for one's hand again (action 10).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		public static bool IsShedding(int zone) { return zone == 7 || zone == 8 || zone == 12; }

		public static int Rank(int card) { return ((card - 1) % 13 + 11) % 13; }
		static int Suit(int card) { int s = (card - 1) / 13; return s == 0 ? 1 : s == 1 ? 0 : s; }
		public static int Strength(int zone, int card) { return zone == 12 ? Rank(card) : Rank(card) * 4 + Suit(card); }

		enum Kind { None, Single, Same, Run, PairRun }

		static Kind KindOf(int zone, List<int> cards)
		{
			var ranks = cards.Select(Rank).OrderBy(r => r).ToList();
			if (ranks.Count == 1) return Kind.Single;
			if (ranks.Distinct().Count() == 1 && ranks.Count <= 4) return Kind.Same;
			bool consecutive(List<int> r) { for (int i = 1; i < r.Count; i++) if (r[i] != r[i - 1] + 1) return false; return true; }
			if (ranks.Count >= 3 && !ranks.Contains(12) && ranks.Distinct().Count() == ranks.Count && consecutive(ranks)) return Kind.Run;
			if (zone != 12 && ranks.Count >= 6 && ranks.Count % 2 == 0 && !ranks.Contains(12))
			{
				var pairs = ranks.Where((r, i) => i % 2 == 0).ToList();
				if (ranks.Where((r, i) => i % 2 == 1).SequenceEqual(pairs) && consecutive(pairs)) return Kind.PairRun;
			}
			return Kind.None;
		}

		/// <summary>0 when the play does not beat the table, 1 when it does, 2 when it beats a 2 by
		/// four of a kind or pairs in a row.</summary>
		static int Beats(int zone, List<int> play, List<int> table)
		{
			Kind kind = KindOf(zone, play);
			if (kind == Kind.None) return 0;
			if (table.Count == 0) return 1;
			bool chop = table.Count == 1 && Rank(table[0]) == 12 && zone != 12 && (kind == Kind.PairRun || kind == Kind.Same && play.Count == 4);
			if (chop) return 2;
			if (kind != KindOf(zone, table) || play.Count != table.Count) return 0;
			return play.Max(c => Strength(zone, c)) > table.Max(c => Strength(zone, c)) ? 1 : 0;
		}

		static string Cards(IEnumerable<int> cards) { return string.Join("#", cards); }

		void DealShedding(Table t)
		{
			var deck = Enumerable.Range(1, 52).OrderBy(_ => random.Next()).ToList();
			int size = t.Zone == 12 ? 10 : 13;
			t.Playing = true;
			t.MatchNum++;
			t.LastPlay = new List<int>();
			t.LastPlayUid = 0;
			t.SamCallUid = 0;
			t.SamPhase = t.Zone == 12;
			t.BeginUid = t.OwnerUid;
			t.TurnUid = t.SamPhase ? 0 : t.BeginUid;
			var order = new JsonArray();
			foreach (Seat seat in t.Seats)
			{
				seat.Hand = deck.Take(size).ToList();
				deck.RemoveRange(0, size);
				seat.Passed = false;
				seat.Rank = 0;
				seat.SamDecided = false;
				order.Add(seat.Account.Uid);
			}
			foreach (Seat seat in t.People)
				seat.Session.Send(new List<JsonObject> { Reply(1112).With("matchNum", t.MatchNum).With("11", Cards(seat.Hand))
					.With("begin_uid", t.BeginUid).With("order", order.DeepClone()) });
			if (t.SamPhase)
				foreach (Seat bot in t.Seats.Where(x => x.Bot).ToList()) Later(() => CallSam(t, bot, false));
			else BotTurn(t);
		}

		JsonObject Turn(JsonObject entry)
		{
			foreach (string key in new[] { "action", "currID", "nextId", "nextNumbCard", "money", "fighterID", "beFightedId" })
				if (entry[key] == null) entry[key] = 0;
			foreach (string key in new[] { "isGiveUp", "isNewRound", "isFight", "callSam", "samNonCall", "samAllNonCall", "samAlert" })
				if (entry[key] == null) entry[key] = false;
			if (entry["cards"] == null) entry["cards"] = "";
			if (entry["toiList"] == null) entry["toiList"] = new JsonArray();
			return entry;
		}

		/// <summary>A call of Sam (35 True) or a refusal (35 False); when all have refused, the first
		/// player leads.</summary>
		void CallSam(Table t, Seat seat, bool call)
		{
			if (!t.SamPhase || seat.SamDecided || !t.Seats.Contains(seat)) return;
			seat.SamDecided = true;
			if (call)
			{
				t.SamPhase = false;
				t.SamCallUid = seat.Account.Uid;
				t.TurnUid = seat.Account.Uid;
				Push(t, Turn(Reply(1104).With("callSam", true).With("currID", seat.Account.Uid).With("nextId", seat.Account.Uid)
					.With("nextNumbCard", seat.Hand.Count)));
				BotTurn(t);
				return;
			}
			bool all = t.Seats.All(x => x.SamDecided);
			var entry = Turn(Reply(1104).With("samNonCall", true).With("samAllNonCall", all).With("currID", seat.Account.Uid));
			if (all)
			{
				t.SamPhase = false;
				t.TurnUid = t.BeginUid;
				entry.With("nextId", t.BeginUid).With("nextNumbCard", t.SeatOf(t.BeginUid).Hand.Count);
			}
			Push(t, entry);
			if (all) BotTurn(t);
		}

		JsonObject PlayTurn(Session s, JsonObject req)
		{
			Table t = TableOf(s);
			if (t == null || !t.Playing) return Refuse(1104, "Ván chưa bắt đầu.");
			Seat seat = t.SeatOf(s.Account.Uid);
			if (t.XocDia != null) return XocDiaBet(t, seat, Str(req, "xd"));
			if (t.Zone == 1) return BaCayBet(t, seat, long.TryParse(Str(req, "8"), out long stake) ? stake : -1, Flag(req, "26"));
			if (t.Zone == 2 && Flag(req, "20")) return XiToOpen(t, seat, Str(req, "21"));
			if (t.Bets != null)
				return t.TurnUid != seat.Account.Uid ? Refuse(1104, "Chưa đến lượt của bạn.")
					: BetAct(t, seat, long.TryParse(Str(req, "8"), out long amount) ? amount : -1, Flag(req, "26"));
			if (Str(req, "1") == "10") return Turn(Reply(1104).With("action", 10).With("cards", Cards(seat.Hand)));
			if (req["35"] != null)
			{
				if (!t.SamPhase) return Refuse(1104, "Đã hết thời gian báo sâm.");
				CallSam(t, seat, Flag(req, "35"));
				return null;
			}
			if (t.SamPhase) return Refuse(1104, "Đang chờ báo sâm.");
			if (t.TurnUid != seat.Account.Uid) return Refuse(1104, "Chưa đến lượt của bạn.");
			if (Flag(req, "15")) return Pass(t, seat);
			var play = Str(req, "11").Split(new[] { '#' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
			return PlayCards(t, seat, play);
		}

		JsonObject Pass(Table t, Seat seat)
		{
			if (t.LastPlay.Count == 0) return Refuse(1104, "Bạn phải đánh bài khi đi đầu vòng.");
			seat.Passed = true;
			NextTurn(t, seat.Account.Uid, new List<int>(), true);
			return null;
		}

		JsonObject PlayCards(Table t, Seat seat, List<int> play)
		{
			if (play.Count == 0 || play.Any(c => !seat.Hand.Contains(c))) return Refuse(1104, "Bài đánh không hợp lệ.");
			int beats = Beats(t.Zone, play, t.LastPlay);
			if (beats == 0) return Refuse(1104, "Bài đánh không hợp lệ.");
			var fight = new JsonObject();
			if (beats == 2)
			{
				Seat beaten = t.SeatOf(t.LastPlayUid);
				long money = t.MinBet * 2;
				seat.Account.Money += money;
				if (beaten != null) beaten.Account.Money -= money;
				fight = new JsonObject { ["isFight"] = true, ["fighterID"] = seat.Account.Uid, ["beFightedId"] = t.LastPlayUid, ["money"] = money };
			}
			seat.Hand.RemoveAll(play.Contains);
			t.LastPlay = play;
			t.LastPlayUid = seat.Account.Uid;
			var finished = new JsonArray();
			if (seat.Hand.Count == 0)
			{
				seat.Rank = t.Seats.Count(x => x.Rank > 0) + 1;
				finished.Add(new JsonObject { ["uid"] = seat.Account.Uid, ["rank"] = seat.Rank });
			}
			if (t.Seats.Count(x => x.Hand.Count > 0) < 2)
			{
				EndShedding(t);
				return null;
			}
			NextTurn(t, seat.Account.Uid, play, false, finished, fight);
			return null;
		}

		/// <summary>Passes the turn on to the next seat still in the round; when nobody else is left
		/// in it, a new round starts with the last player who played (or the next one in play).</summary>
		void NextTurn(Table t, int fromUid, List<int> play, bool passed, JsonArray finished = null, JsonObject fight = null)
		{
			int from = Math.Max(0, t.Seats.FindIndex(x => x.Account.Uid == fromUid));
			Seat next = null;
			for (int i = 1; i <= t.Seats.Count && next == null; i++)
			{
				Seat x = t.Seats[(from + i) % t.Seats.Count];
				if (x.Hand.Count > 0 && !x.Passed && x.Account.Uid != t.LastPlayUid) next = x;
			}
			bool newRound = next == null;
			if (newRound)
			{
				Seat leader = t.SeatOf(t.LastPlayUid);
				if (leader == null || leader.Hand.Count == 0)
				{
					int start = leader != null ? t.Seats.IndexOf(leader) : from;
					leader = Enumerable.Range(1, t.Seats.Count).Select(i => t.Seats[(start + i) % t.Seats.Count]).First(x => x.Hand.Count > 0);
				}
				foreach (Seat x in t.Seats) x.Passed = false;
				t.LastPlay = new List<int>();
				t.LastPlayUid = 0;
				next = leader;
			}
			t.TurnUid = next.Account.Uid;
			var entry = Turn(Reply(1104).With("currID", fromUid).With("nextId", next.Account.Uid).With("nextNumbCard", next.Hand.Count)
				.With("cards", Cards(play)).With("isGiveUp", passed).With("isNewRound", newRound).With("toiList", finished ?? new JsonArray()));
			if (fight != null) foreach (var pair in fight.ToList()) entry[pair.Key] = pair.Value?.DeepClone();
			Push(t, entry);
			BotTurn(t);
		}

		/// <summary>The server's own player on turn plays the lowest cards that beat the table (a
		/// single, a pair or a triple), leading with its lowest card, or passes.</summary>
		void BotTurn(Table t)
		{
			BotMove(t, seat =>
			{
				int size = Math.Max(1, t.LastPlay.Count);
				List<int> play = size > 3 ? null : seat.Hand.GroupBy(Rank).Where(g => g.Count() >= size)
					.Select(g => g.OrderBy(c => Strength(t.Zone, c)).Take(size).ToList())
					.Where(p => Beats(t.Zone, p, t.LastPlay) == 1).OrderBy(p => p.Max(c => Strength(t.Zone, c))).FirstOrDefault();
				if (play == null) Pass(t, seat); else PlayCards(t, seat, play);
			});
		}

		void EndShedding(Table t)
		{
			foreach (Seat x in t.Seats.Where(x => x.Rank == 0).OrderBy(x => x.Hand.Count)) x.Rank = t.Seats.Count(y => y.Rank > 0) + 1;
			int n = t.Seats.Count;
			var results = new JsonArray();
			var players = new JsonArray();
			var ranks = new JsonArray();
			Seat winner = t.Seats.OrderBy(x => x.Rank).First();
			foreach (Seat x in t.Seats.OrderBy(x => x.Rank))
			{
				long money = (n - 2 * x.Rank + 1) * t.MinBet;
				x.Account.Money += money;
				if (x.Rank == 1) x.Account.Win++; else x.Account.Lose++;
				ranks.Add(new JsonObject { ["uid"] = x.Account.Uid, ["rank"] = x.Rank });
				results.Add(new JsonObject { ["uid"] = x.Account.Uid, ["cards"] = Cards(x.Hand), ["money"] = money, ["note"] = x.Rank == 1 ? "Nhất" : "" });
				players.Add(new JsonObject { ["uid"] = x.Account.Uid, ["cash"] = x.Account.Money, ["outGame"] = x.Account.Money < t.MinBet });
			}
			t.Playing = false;
			t.OwnerUid = winner.Account.Uid;
			foreach (Seat x in t.Seats) { x.Ready = x.Bot; x.Hand.Clear(); }
			Push(t, Reply(1114).With("uidWin", winner.Account.Uid).With("uidTurn", t.LastPlayUid).With("lastCards", Cards(t.LastPlay))
				.With("perfectType", -1).With("toiList", ranks).With("results", results).With("players", players).With("newOwner", winner.Account.Uid));
			t.LastPlay = new List<int>();
			FreeAway(t);
			BotOwnerStarts(t);
		}
	}
}
