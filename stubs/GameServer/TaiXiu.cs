// Stand-in for the game server's Tai Xiu (18) at the plainest level a round needs. The stand-in's
// own rule: one Tai Xiu room runs rounds while anybody is in it: bets for Config.RoundSeconds
// (101 opens them), the close (102), three dice (103) three seconds later and the next round a
// quarter of a round after. A bet (100 "a") is positive on Tai, negative on Xiu, one side a round.
// At the close the house balances the sides: each bet on the bigger side is cut to the same share
// of the smaller side's total and the rest goes back. Three dice summing 11 or more are Tai, less
// Xiu, and a triple wins for the house; a winning bet is paid 1:1. The server's own players bet on
// both sides each round so that the totals move.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class TaiXiuState
	{
		public int Round;
		public int Status = 1;
		public bool Running;
		public DateTime Ends;
		public readonly List<Session> People = new List<Session>();
		public readonly Dictionary<int, long> Bets = new Dictionary<int, long>();
		public readonly List<int> Results = new List<int>();
		public readonly Dictionary<int, List<JsonObject>> History = new Dictionary<int, List<JsonObject>>();
	}

	public partial class Server
	{
		public readonly TaiXiuState TaiXiu = new TaiXiuState();
		/// <summary>Three dice to throw next instead of random ones, e.g. "6#5#4".</summary>
		public string NextDice;

		string TaiXiuSide(bool tai) { var bets = TaiXiu.Bets.Values.Where(b => tai ? b > 0 : b < 0).ToList(); return bets.Count + "#" + Math.Abs(bets.Sum()); }

		/// <summary>1105 with zone 18: into the Tai Xiu room, with the round, the totals and the
		/// results so far.</summary>
		JsonObject JoinTaiXiu(Session s)
		{
			TaiXiuState x = TaiXiu;
			if (!x.People.Contains(s)) x.People.Add(s);
			if (!x.Running) { x.Running = true; Later(() => StartTaiXiuRound(x), 1000); }
			return Reply(1105).With("8", "TX" + x.Round).With("e", x.Status).With("a", TaiXiuSide(true)).With("b", TaiXiuSide(false))
				.With("c", x.Bets.GetValueOrDefault(s.Account.Uid)).With("d", string.Join("#", x.Results)).With("f", Math.Max(0, (int)(x.Ends - DateTime.Now).TotalSeconds))
				.With("5", s.Account.Money);
		}

		void PushTaiXiu(JsonObject entry) { foreach (Session s in TaiXiu.People.ToList()) s.Send(new List<JsonObject> { (JsonObject)entry.DeepClone() }); }

		void StartTaiXiuRound(TaiXiuState x)
		{
			if (x.People.Count == 0) { x.Running = false; x.Status = 1; return; }
			x.Round++;
			x.Status = 2;
			x.Bets.Clear();
			x.Ends = DateTime.Now.AddSeconds(Config.RoundSeconds);
			PushTaiXiu(Reply(101).With("8", "TX" + x.Round));
			int round = x.Round;
			for (int i = 0; i < 3; i++)
			{
				long bet = (i % 2 == 0 ? 1 : -1) * 1000 * (i + 1);
				int bot = -1 - i;
				Later(() => { if (x.Round == round && x.Status == 2) { x.Bets[bot] = bet; PushTaiXiuTotals(x, null); } });
			}
			Later(() => CloseTaiXiu(x, round), Config.RoundSeconds * 1000);
		}

		/// <summary>The totals after a bet: each person gets its own bet and money; the bettor "3".</summary>
		void PushTaiXiuTotals(TaiXiuState x, Session bettor)
		{
			foreach (Session s in x.People.ToList())
			{
				var entry = Reply(100).With("a", x.Bets.GetValueOrDefault(s.Account.Uid)).With("b", TaiXiuSide(true)).With("c", TaiXiuSide(false)).With("5", s.Account.Money);
				if (s == bettor) entry.With("3", "1");
				s.Send(new List<JsonObject> { entry });
			}
		}

		/// <summary>100: a bet on Tai (positive) or Xiu (negative).</summary>
		JsonObject TaiXiuBet(Session s, JsonObject req)
		{
			TaiXiuState x = TaiXiu;
			if (!x.People.Contains(s) || x.Status != 2) return Refuse(100, "Chưa đến lúc đặt cược.");
			if (!long.TryParse(Str(req, "a"), out long bet) || bet == 0) return Refuse(100, "Cược không hợp lệ.");
			long mine = x.Bets.GetValueOrDefault(s.Account.Uid);
			if (mine != 0 && Math.Sign(mine) != Math.Sign(bet)) return Refuse(100, "Bạn chỉ được đặt một cửa.");
			if (Math.Abs(bet) > s.Account.Money) return Refuse(100, "Bạn không đủ tiền để đặt cược.");
			s.Account.Money -= Math.Abs(bet);
			x.Bets[s.Account.Uid] = mine + bet;
			PushTaiXiuTotals(x, s);
			return null;
		}

		/// <summary>102: the close; the bigger side's bets are cut to balance the smaller side.</summary>
		void CloseTaiXiu(TaiXiuState x, int round)
		{
			if (x.Round != round || x.Status != 2) return;
			x.Status = 3;
			long tai = x.Bets.Values.Where(b => b > 0).Sum(), xiu = -x.Bets.Values.Where(b => b < 0).Sum();
			var refunds = new Dictionary<int, long>();
			foreach (int uid in x.Bets.Keys.ToList())
			{
				long bet = x.Bets[uid], side = bet > 0 ? tai : xiu, other = bet > 0 ? xiu : tai;
				if (side <= other) continue;
				long kept = Math.Abs(bet) * other / side;
				refunds[uid] = Math.Abs(bet) - kept;
				x.Bets[uid] = Math.Sign(bet) * kept;
				Account account = Accounts.FirstOrDefault(a => a.Uid == uid);
				if (account != null) account.Money += refunds[uid];
			}
			foreach (Session s in x.People.ToList())
				s.Send(new List<JsonObject> { Reply(102).With("MoneyBet", x.Bets.GetValueOrDefault(s.Account.Uid)).With("MoneyReject", refunds.GetValueOrDefault(s.Account.Uid))
					.With("Cash", s.Account.Money).With("NumbTaiBet", x.Bets.Values.Count(b => b > 0)).With("NumbXiuBet", x.Bets.Values.Count(b => b < 0))
					.With("TotalTaiBet", x.Bets.Values.Where(b => b > 0).Sum()).With("TotalXiuBet", -x.Bets.Values.Where(b => b < 0).Sum()) });
			Later(() => ThrowTaiXiu(x, round), 3000);
		}

		/// <summary>103: the dice, and each person's winnings.</summary>
		void ThrowTaiXiu(TaiXiuState x, int round)
		{
			if (x.Round != round) return;
			string dice = NextDice ?? string.Join("#", Enumerable.Range(0, 3).Select(_ => random.Next(1, 7)));
			NextDice = null;
			var values = dice.Split('#').Select(int.Parse).ToList();
			bool triple = values.Distinct().Count() == 1;
			int result = values.Sum() >= 11 ? 1 : 2;
			x.Results.Add(result);
			if (x.Results.Count > 20) x.Results.RemoveAt(0);
			x.Status = 1;
			foreach (Session s in x.People.ToList())
			{
				long bet = x.Bets.GetValueOrDefault(s.Account.Uid);
				bool won = bet != 0 && !triple && (bet > 0) == (result == 1);
				if (won) s.Account.Money += 2 * Math.Abs(bet);
				long winMoney = bet == 0 ? 0 : won ? Math.Abs(bet) : -Math.Abs(bet);
				if (bet != 0)
				{
					if (!x.History.TryGetValue(s.Account.Uid, out var history)) x.History[s.Account.Uid] = history = new List<JsonObject>();
					history.Insert(0, new JsonObject { ["MatchID"] = "TX" + round, ["MatchNum"] = round, ["Time"] = DateTime.Now.ToString("HH:mm dd/MM"), ["Result"] = dice,
						["MoneyBet"] = bet, ["Pot"] = triple ? 0 : result, ["WinMoney"] = winMoney });
				}
				s.Send(new List<JsonObject> { Reply(103).With("a", dice).With("b", result).With("c", winMoney).With("5", s.Account.Money) });
			}
			Later(() => StartTaiXiuRound(x), Config.RoundSeconds * 250);
		}

		/// <summary>108: my past rounds, newest first.</summary>
		JsonObject TaiXiuHistory(Session s)
		{
			var list = TaiXiu.History.TryGetValue(s.Account.Uid, out var history) ? history : new List<JsonObject>();
			return Reply(108).With("list", new JsonArray(list.Select(h => (JsonNode)h.DeepClone()).ToArray()));
		}

		/// <summary>105: a message to everyone in Tai Xiu.</summary>
		JsonObject TaiXiuChat(Session s, JsonObject req)
		{
			if (!TaiXiu.People.Contains(s)) return Refuse(105, "Bạn không ở trong Tài Xỉu.");
			PushTaiXiu(Reply(105).With("sender", s.Account.UserName).With("msg", Str(req, "a")));
			return null;
		}
	}
}
