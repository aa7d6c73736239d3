// Stand-in for the game server's Xoc Dia (17) and Bau Cua (10) tables, which the client plays on
// one screen. The stand-in's own rule: once a person sits, rounds follow one another: bets are
// taken for Config.RoundSeconds (1112), the round closes (1104 "1" 3), the bowl opens ("11": Xoc
// Dia's four coins, 1 white side up, 0 red; Bau Cua's three dice, faces 1 to 6 as bau, cua, tom,
// ca, ga, nai) and the pots pay (1114). A bet is "xd" = match#code with code =
// (chip - 1) * 6 + (pot - 1); chips are worth 1, 3, 10 and 30 stakes; 50 takes back and 60 doubles
// the player's bets of the round. Xoc Dia's pots: 1 even, 2 odd (the count of white; 1:1), 3 four red,
// 4 four white (1:10), 5 one white, 6 three white (1:3). Bau Cua's pot n is face n, paid 1:1 for
// each die that shows it. A winning bet comes back with its pay. The house is the dealer unless a player with a hundred stakes takes
// the seat (1140); a player dealer may, once bets close, balance (1143) or sell the even or odd
// pot (1141, pot 1 or 2), which a player may buy and then banks that pot. The server seats at most
// eight of its own players at a table (the screen's seats besides a person's). They bet one
// chip each round, on the pot of their seat's number (seat 1 pot 1, seat 7 pot 1 again), buy a pot
// that a person sells and nobody bought; every other round one of them takes a free dealer seat
// for that round and sells the even pot, which a person may buy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class XocDiaState
	{
		public int Status;
		public int DealerUid;
		public bool LeaveDealer;
		public Dictionary<int, long[]> Bets = new Dictionary<int, long[]>();
		public int SoldPot;
		public long SoldMoney;
		public int BuyerUid;
		public int Round;
	}

	public partial class Server
	{
		/// <summary>What the bowl opens on next instead of random ones: four coins, e.g. "1#0#1#1", or
		/// at Bau Cua three faces, e.g. "1#3#3".</summary>
		public string NextCoins;

		public static bool IsXocDia(int zone) { return zone == 17 || zone == 10; }
		static readonly long[] ChipStakes = { 1, 3, 10, 30 };
		static readonly int[] PotRates = { 0, 1, 1, 10, 10, 3, 3 };

		/// <summary>The pots that four coins with this many white win.</summary>
		static int[] WinningPots(int whites)
		{
			switch (whites)
			{
				case 0: return new[] { 1, 3 };
				case 1: return new[] { 2, 5 };
				case 3: return new[] { 2, 6 };
				case 4: return new[] { 1, 4 };
				default: return new[] { 1 };
			}
		}

		/// <summary>How many times its bet a pot pays for what the bowl opened on; 0 loses.</summary>
		static int Times(int zone, int[] opened, int pot)
		{
			if (zone == 10) return opened.Count(face => face == pot);
			return WinningPots(opened.Count(c => c == 1)).Contains(pot) ? PotRates[pot] : 0;
		}

		long[] BetsOf(XocDiaState x, int uid)
		{
			if (!x.Bets.TryGetValue(uid, out long[] bets)) x.Bets[uid] = bets = new long[7];
			return bets;
		}

		JsonArray Pots(XocDiaState x, int uid)
		{
			return new JsonArray(Enumerable.Range(1, 6).Select(p => (JsonNode)new JsonObject
				{ ["7"] = p, ["6"] = x.Bets.Values.Sum(b => b[p]), ["5"] = x.Bets.TryGetValue(uid, out long[] mine) ? mine[p] : 0 }).ToArray());
		}

		/// <summary>A person sits at a Xoc Dia table: the round state comes with the join, and the
		/// rounds start when they are not running.</summary>
		JsonObject XocDiaJoined(Table t, Session s, JsonObject reply)
		{
			bool start = t.XocDia == null;
			XocDiaState x = t.XocDia = t.XocDia ?? new XocDiaState { Status = 1 };
			reply.With("dealerId", x.DealerUid).With("matchStatus", x.Status).With("10", Pots(x, s.Account.Uid)).With("isPlaying", true);
			t.Playing = true;
			if (start) Later(() => StartXocDiaRound(t, x));
			return reply;
		}

		void StartXocDiaRound(Table t, XocDiaState x)
		{
			if (t.XocDia != x) return;
			if (!t.People.Any()) { t.XocDia = null; t.Playing = false; return; }
			x.Status = 2;
			x.Bets.Clear();
			x.SoldPot = x.BuyerUid = 0;
			x.SoldMoney = 0;
			int round = ++x.Round;
			t.MatchNum++;
			Seat banker = x.DealerUid == 0 && round % 2 == 0 ? t.Seats.LastOrDefault(b => b.Bot && b.Account.Money >= 100 * t.MinBet) : null;
			if (banker != null) { x.DealerUid = banker.Account.Uid; x.LeaveDealer = true; PushDealer(t, banker.Account); }
			Push(t, Reply(1112).With("matchNum", t.MatchNum));
			foreach (Seat bot in t.Seats.Where(b => b.Bot && b.Account.Uid != x.DealerUid).ToList())
				Later(() => { if (x.Round == round && x.Status == 2 && t.Seats.Contains(bot)) XocDiaBet(t, bot, t.Id + "#" + t.Seats.IndexOf(bot) % 6); });
			Later(() => { if (x.Round == round) CloseXocDia(t, x); }, Config.RoundSeconds * 1000);
		}

		/// <summary>1104 at a Xoc Dia table: a bet, take back (50) or double (60).</summary>
		JsonObject XocDiaBet(Table t, Seat seat, string xd)
		{
			XocDiaState x = t.XocDia;
			int uid = seat.Account.Uid;
			string[] parts = xd.Split('#');
			if (parts.Length != 2 || !int.TryParse(parts[1], out int code) || code < 0 || (code >= 24 && code != 50 && code != 60)) return Refuse(1104, "Cược không hợp lệ.");
			if (x.Status != 2) return Refuse(1104, "Đã hết thời gian đặt cược.");
			if (uid == x.DealerUid) return Refuse(1104, "Nhà cái không được đặt cược.");
			long[] bets = BetsOf(x, uid);
			if (code == 50) { seat.Account.Money += bets.Sum(); Array.Clear(bets, 0, bets.Length); }
			else if (code == 60)
			{
				if (bets.Sum() == 0 || bets.Sum() > seat.Account.Money) return Refuse(1104, "Bạn không đủ tiền để gấp đôi.");
				seat.Account.Money -= bets.Sum();
				for (int p = 1; p <= 6; p++) bets[p] *= 2;
			}
			else
			{
				long amount = ChipStakes[code / 6] * t.MinBet;
				if (amount > seat.Account.Money) return Refuse(1104, "Bạn không đủ tiền để đặt cược.");
				seat.Account.Money -= amount;
				bets[code % 6 + 1] += amount;
			}
			Push(t, Reply(1104).With("xd", uid + "#" + code));
			return null;
		}

		void CloseXocDia(Table t, XocDiaState x)
		{
			if (t.XocDia != x || x.Status != 2) return;
			x.Status = 3;
			foreach (Seat person in t.People)
				person.Session.Send(new List<JsonObject> { Reply(1104).With("1", 3).With("10", Pots(x, person.Account.Uid)) });
			Seat dealer = t.SeatOf(x.DealerUid);
			int round = x.Round;
			if (dealer != null && dealer.Bot) Later(() => { if (x.Round == round && x.Status == 3) SellPot(t, x, 2); });
			Later(() => { if (x.Round == round) OpenXocDia(t, x); }, dealer == null ? 3000 : 8000);
		}

		/// <summary>1114: the bowl opens; each pot is paid by its bank: the buyer of a sold pot, else
		/// the dealer, else the house.</summary>
		void OpenXocDia(Table t, XocDiaState x)
		{
			if (t.XocDia != x || x.Status != 3) return;
			x.Status = 1;
			string coins = NextCoins ?? string.Join("#", t.Zone == 10 ? Enumerable.Range(0, 3).Select(_ => random.Next(1, 7)) : Enumerable.Range(0, 4).Select(_ => random.Next(0, 2)));
			NextCoins = null;
			int[] opened = coins.Split('#').Select(int.Parse).ToArray();
			var banks = new Dictionary<int, long>();
			long dealerWon = 0, dealerLost = 0;
			var list = new JsonArray();
			foreach (Seat s in t.Seats.Where(s => x.Bets.ContainsKey(s.Account.Uid)).ToList())
			{
				long[] bets = x.Bets[s.Account.Uid];
				var results = new JsonArray();
				for (int p = 1; p <= 6; p++)
				{
					if (bets[p] == 0) continue;
					int times = Times(t.Zone, opened, p);
					long result = times > 0 ? bets[p] * times : -bets[p];
					if (result > 0) s.Account.Money += bets[p] + result;
					int bank = p == x.SoldPot && x.BuyerUid != 0 ? x.BuyerUid : x.DealerUid;
					banks[bank] = banks.GetValueOrDefault(bank) - result;
					if (result > 0) dealerLost += result; else dealerWon -= result;
					results.Add(result);
				}
				list.Add(new JsonObject { ["Uid"] = s.Account.Uid, ["WinMoney"] = results, ["Cash"] = s.Account.Money, ["OutGame"] = s.Account.Money < t.MinBet });
			}
			foreach (var bank in banks.Where(b => b.Key != 0))
			{
				Seat s = t.SeatOf(bank.Key);
				if (s == null) continue;
				s.Account.Money += bank.Value;
				list.Add(new JsonObject { ["Uid"] = s.Account.Uid, ["WinMoney"] = new JsonArray(bank.Value), ["Cash"] = s.Account.Money, ["OutGame"] = s.Account.Money < t.MinBet });
			}
			if (x.LeaveDealer) { x.DealerUid = 0; x.LeaveDealer = false; }
			Push(t, Reply(1114).With("11", coins).With("winMoney", dealerWon).With("lostMoney", dealerLost).With("33", list).With("dealerId", x.DealerUid));
			Later(() => StartXocDiaRound(t, x), Config.RoundSeconds * 250);
		}

		/// <summary>1140: asks for the dealer seat, or gives it up (it leaves at the round's end when
		/// bets are on the table).</summary>
		JsonObject XocDiaDealerSeat(Session s, bool giveUp)
		{
			Table t = TableOf(s);
			XocDiaState x = t?.XocDia;
			if (x == null) return Refuse(1140, "Bạn không ở bàn Xóc Đĩa.");
			int uid = s.Account.Uid;
			if (giveUp)
			{
				if (x.DealerUid != uid) return Refuse(1140, "Bạn không phải nhà cái.");
				if (x.Status == 1) x.DealerUid = 0; else x.LeaveDealer = true;
				Push(t, Reply(1140).With("dealerId", 0).With("15", true).With("uid", uid).With("isOutGame", false).With("msg", s.Account.UserName + " đã bỏ cái."));
				return null;
			}
			if (x.DealerUid != 0) return Refuse(1140, "Bàn đã có nhà cái.");
			if (s.Account.Money < 100 * t.MinBet) return Refuse(1140, "Bạn cần ít nhất " + 100 * t.MinBet + " để làm cái.");
			if (x.Bets.TryGetValue(uid, out long[] bets) && bets.Sum() > 0) return Refuse(1140, "Bạn đã đặt cược ván này.");
			x.DealerUid = uid;
			PushDealer(t, s.Account);
			return null;
		}

		void PushDealer(Table t, Account a)
		{
			Push(t, Reply(1140).With("dealerId", a.Uid).With("15", false).With("uid", a.Uid).With("msg", a.UserName + " làm nhà cái."));
		}

		/// <summary>1141 (sell a pot as dealer: "1" 1; buy it as player: "1" 2) and 1143 (balance).</summary>
		JsonObject XocDiaDealerAction(Session s, JsonObject req, int mid)
		{
			Table t = TableOf(s);
			XocDiaState x = t?.XocDia;
			if (x == null || x.Status != 3) return Refuse(mid, "Chưa đến lúc này.");
			Seat seat = t.SeatOf(s.Account.Uid);
			if (mid == 1141 && Str(req, "1") == "2") return BuyPot(t, x, seat);
			if (seat.Account.Uid != x.DealerUid) return Refuse(mid, "Bạn không phải nhà cái.");
			if (mid == 1141) return SellPot(t, x, int.TryParse(Str(req, "type"), out int type) ? type : 0);
			Push(t, Reply(1143).With("Action", 1).With("Type", 1).With("msg", "Nhà cái cân tất cả các cửa.").With("table_values", new JsonArray()));
			OpenSoon(t, x);
			return null;
		}

		/// <summary>The bowl opens two seconds after the dealer's last move.</summary>
		void OpenSoon(Table t, XocDiaState x)
		{
			int round = x.Round;
			Later(() => { if (x.Round == round) OpenXocDia(t, x); }, 2000);
		}

		/// <summary>The dealer sells the even (type 2) or odd (type 1) pot; a server's own player buys
		/// a person's pot if no person has.</summary>
		JsonObject SellPot(Table t, XocDiaState x, int type)
		{
			x.SoldPot = type == 2 ? 1 : 2;
			x.SoldMoney = x.Bets.Values.Sum(b => b[x.SoldPot]);
			if (x.SoldMoney == 0) return Refuse(1141, "Cửa này chưa có ai đặt.");
			Push(t, Reply(1141).With("1", 1).With("type", type).With("8", x.SoldMoney).With("msg", "Nhà cái bán cửa " + (type == 2 ? "chẵn" : "lẻ") + "."));
			int round = x.Round;
			Later(() =>
			{
				Seat buyer = t.Seats.FirstOrDefault(b => b.Bot && b.Account.Uid != x.DealerUid && b.Account.Money >= x.SoldMoney);
				if (x.Round == round && x.Status == 3 && x.BuyerUid == 0 && buyer != null && t.SeatOf(x.DealerUid)?.Bot == false) BuyPot(t, x, buyer);
			}, BotDelayMs * 4);
			return null;
		}

		/// <summary>A player buys the pot on sale and banks it.</summary>
		JsonObject BuyPot(Table t, XocDiaState x, Seat seat)
		{
			if (x.SoldPot == 0 || x.BuyerUid != 0 || seat.Account.Uid == x.DealerUid) return Refuse(1141, "Không có cửa để mua.");
			if (seat.Account.Money < x.SoldMoney) return Refuse(1141, "Bạn không đủ tiền để mua cửa.");
			x.BuyerUid = seat.Account.Uid;
			Push(t, Reply(1141).With("1", 2).With("uid", seat.Account.Uid).With("type", x.SoldPot == 1 ? 2 : 1).With("8", x.SoldMoney)
				.With("msg", seat.Account.UserName + " đã mua cửa " + (x.SoldPot == 1 ? "chẵn" : "lẻ") + "."));
			OpenSoon(t, x);
			return null;
		}
	}
}
