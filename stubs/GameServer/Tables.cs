// Stand-in for the game server's tables: seats (people and the server's own players), join, ready,
// start, quit, kick, owner change and table chat. The server's own players fill
// the free seats, are always ready, and start the match when they own the table.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace GameServer
{
	public class Seat
	{
		public Account Account;
		/// <summary>The person's connection; null for the server's own players.</summary>
		public Session Session;
		public bool Ready;
		public List<int> Hand = new List<int>();
		public bool Passed;
		public int Rank;
		public bool SamDecided;
		/// <summary>A person's seat kept after its connection closed during a match; the server plays it.</summary>
		public bool Away;
		public bool Bot { get { return Session == null; } }
	}

	public class Table
	{
		readonly Server server;
		public int Id;
		public int Zone;
		public int Level;
		public long MinBet;
		public int Capacity;
		public readonly List<Seat> Seats = new List<Seat>();
		public int OwnerUid;
		public bool Playing;
		public int MatchNum;
		/// <summary>When the last match was dealt.</summary>
		public DateTime DealtAt;
		public int TurnUid;
		public int BeginUid;
		public List<int> LastPlay = new List<int>();
		public int LastPlayUid;
		public int SamCallUid;
		public bool SamPhase;
		public PhomState Phom;
		public BetState Bets;
		public XocDiaState XocDia;

		public Table(Server server) { this.server = server; }

		/// <summary>Seats taken; setting it seats or removes the server's own players.</summary>
		public int Players
		{
			get { return Seats.Count; }
			set
			{
				while (Seats.Count > value && Seats.Any(s => s.Bot)) Seats.Remove(Seats.Last(s => s.Bot));
				while (Seats.Count < value) server.SeatBot(this);
			}
		}

		public Seat SeatOf(int uid) { return Seats.FirstOrDefault(s => s.Account.Uid == uid); }
		public IEnumerable<Seat> People { get { return Seats.Where(s => !s.Bot); } }
	}

	public partial class Server
	{
		/// <summary>How long the server's own players think before they act.</summary>
		public static int BotDelayMs = 300;
		/// <summary>How long the turn of a person who left a match waits before the server plays it.</summary>
		public static int AwayTurnMs = 15000;
		/// <summary>How long a deal takes to show on the players' screens.</summary>
		public static int DealShowMs = 2000;

		static bool Flag(JsonObject req, string key) { return string.Equals(Str(req, key), "True", StringComparison.OrdinalIgnoreCase) || Str(req, key) == "1"; }

		internal Seat SeatBot(Table t)
		{
			Account bot = CreateAccount("bot:" + (Accounts.Count + 1), null, null);
			bot.UserName = "Bot" + bot.Uid;
			bot.Money = t.MinBet * 200;
			var seat = new Seat { Account = bot, Ready = true };
			t.Seats.Add(seat);
			if (t.OwnerUid == 0) t.OwnerUid = bot.Uid;
			return seat;
		}

		Table TableOf(Session s) { return Tables.FirstOrDefault(t => t.SeatOf(s.Account.Uid) != null); }

		/// <summary>Sends an entry to every person at the table.</summary>
		void Push(Table t, JsonObject entry)
		{
			foreach (Seat seat in t.People.ToList())
				seat.Session.Send(new List<JsonObject> { (JsonObject)entry.DeepClone() });
		}

		static JsonObject PlayerJson(Table t, Seat s)
		{
			return new JsonObject
			{
				["uid"] = s.Account.Uid, ["username"] = s.Account.UserName, ["money"] = s.Account.Money, ["level"] = s.Account.Level,
				["avatar"] = s.Account.Avatar, ["owner"] = s.Account.Uid == t.OwnerUid, ["ready"] = s.Ready || s.Account.Uid == t.OwnerUid,
				["observe"] = t.Playing && s.Hand.Count == 0,
			};
		}

		/// <summary>Join (1105, or 96 for Phom): a chosen table, or on quick play the fullest table of
		/// the game that has a free seat. A table nobody sits at is opened by the player as owner;
		/// the server's own players then fill the free seats.</summary>
		JsonObject Join(Session s, JsonObject req, int mid)
		{
			bool quick = Str(req, mid == 96 ? "b" : "quickPlay") == "1";
			string matchId = Str(req, mid == 96 ? "8" : "match_id");
			int.TryParse(Str(req, mid == 96 ? (quick ? "a" : "d") : "zone_id"), out int zone);
			Table old = TableOf(s);
			Table t = quick
				? TablesOf(zone, 1).Where(x => x.Players < x.Capacity && !x.Playing).OrderByDescending(x => x.Players).FirstOrDefault()
				: Tables.FirstOrDefault(x => x.Id.ToString() == matchId);
			Seat back = t?.SeatOf(s.Account.Uid) is Seat mine && mine.Away ? mine : null;
			if (old != null && back == null) Leave(old, old.SeatOf(s.Account.Uid));
			if (t == null) return Refuse(mid, "Bàn chơi không tồn tại.");
			bool newGame = false;
			if (back != null) { back.Session = s; back.Away = false; }
			else
			{
				if (t.Players >= t.Capacity) return Refuse(mid, "Bàn đã đầy.");
				if (s.Account.Money < t.MinBet) return Refuse(mid, "Bạn không đủ tiền để vào bàn.");
				newGame = t.Seats.Count == 0 && !IsXocDia(t.Zone);
				if (newGame) t.OwnerUid = s.Account.Uid;
				var seat = new Seat { Account = s.Account, Session = s };
				if (!IsXocDia(t.Zone)) Push(t, PlayerJson(t, seat).With("mid", 1106).With("code", 1));
				t.Seats.Add(seat);
			}
			var players = new JsonArray();
			foreach (Seat x in t.Seats) players.Add(back == null ? PlayerJson(t, x) : PlayerInMatch(t, x, back));
			var reply = Reply(mid).With("match_id", t.Id.ToString()).With("zone_id", t.Zone).With("capacity", t.Capacity)
				.With("minBet", t.MinBet).With("ownerId", t.OwnerUid).With("matchNum", t.MatchNum).With("isPlaying", t.Playing)
				.With("curTurnId", t.TurnUid).With("newGame", newGame).With("cash", s.Account.Money).With("players", players);
			if (IsXocDia(t.Zone)) return XocDiaJoined(t, s, reply);
			if (back != null) return MatchState(t, back, reply);
			FillWithBots(t, s.Account.Uid);
			return reply;
		}

		/// <summary>The server's own players take the free seats one at a time, each its own join
		/// (1106), while the person is still there.</summary>
		void FillWithBots(Table t, int uid)
		{
			Later(() =>
			{
				if (t.Players >= t.Capacity || t.SeatOf(uid) == null) return;
				Push(t, PlayerJson(t, SeatBot(t)).With("mid", 1106).With("code", 1));
				if (t.Players < t.Capacity) FillWithBots(t, uid);
			});
		}

		/// <summary>Runs an action of the server's own after the bots' thinking time, or this many
		/// milliseconds.</summary>
		void Later(Action action, int ms = -1)
		{
			Task.Delay(ms < 0 ? BotDelayMs : ms).ContinueWith(_ =>
			{
				lock (this)
				{
					try { if (!stopped) action(); }
					catch (Exception e) { Console.Error.WriteLine("Game server stand-in: " + e); }
				}
			});
		}

		/// <summary>The server's own player on turn acts after its thinking time, its first move once
		/// the deal has had time to show (a person's seat left during the match after the turn's
		/// time), if the turn, the match and what `unchanged` checks still hold.</summary>
		void BotMove(Table t, Action<Seat> act, Func<bool> unchanged = null)
		{
			Seat seat = t.SeatOf(t.TurnUid);
			if (seat == null || !seat.Bot || !t.Playing) return;
			int turn = t.TurnUid, match = t.MatchNum;
			int dealing = DealShowMs - (int)(DateTime.UtcNow - t.DealtAt).TotalMilliseconds;
			Later(() =>
			{
				if (t.Playing && t.TurnUid == turn && t.MatchNum == match && t.Seats.Contains(seat) && seat.Bot && (unchanged == null || unchanged())) act(seat);
			}, seat.Away ? AwayTurnMs : Math.Max(BotDelayMs, dealing));
		}

		JsonObject Ready(Session s, JsonObject req)
		{
			Table t = TableOf(s);
			if (t == null || t.Playing) return Refuse(1110, "Không thể sẵn sàng lúc này.");
			t.SeatOf(s.Account.Uid).Ready = true;
			Push(t, Reply(1110).With("uid", s.Account.Uid));
			BotOwnerStarts(t);
			return null;
		}

		/// <summary>A table owned by the server's own player starts once every person is ready.</summary>
		void BotOwnerStarts(Table t)
		{
			Seat owner = t.SeatOf(t.OwnerUid);
			if (owner != null && owner.Bot && !t.Playing && t.People.Any() && t.Seats.All(x => x.Ready || x.Bot))
				Later(() => { if (!t.Playing && t.Seats.All(x => x.Ready || x.Bot)) StartMatch(t); });
		}

		JsonObject Start(Session s, JsonObject req)
		{
			Table t = TableOf(s);
			if (t == null || t.OwnerUid != s.Account.Uid) return Refuse(1108, "Bạn không phải chủ bàn.");
			if (t.Playing) return Refuse(1108, "Ván đang chơi.");
			if (t.Seats.Count < 2) return Refuse(1108, "Cần ít nhất hai người chơi.");
			if (!t.Seats.All(x => x.Ready || x.Account.Uid == t.OwnerUid)) return Refuse(1108, "Còn người chơi chưa sẵn sàng.");
			StartMatch(t);
			return null;
		}

		void StartMatch(Table t)
		{
			t.DealtAt = DateTime.UtcNow;
			if (IsShedding(t.Zone)) DealShedding(t);
			else if (t.Zone == 4) DealPhom(t);
			else if (t.Zone == 3) DealPoker(t);
			else if (t.Zone == 2 || t.Zone == 13) DealStud(t);
			else if (t.Zone == 1) ChooseDealer(t);
		}

		/// <summary>Takes a seat out of the table; when the owner leaves, the next seat owns it.</summary>
		int Leave(Table t, Seat seat)
		{
			t.Seats.Remove(seat);
			int newOwner = 0;
			if (t.OwnerUid == seat.Account.Uid)
			{
				t.OwnerUid = t.Seats.Count > 0 ? t.Seats[0].Account.Uid : 0;
				newOwner = t.OwnerUid;
			}
			if (t.XocDia != null)
			{
				if (t.XocDia.DealerUid == seat.Account.Uid) t.XocDia.DealerUid = 0;
				return 0;
			}
			if (!t.People.Any())
			{
				t.Playing = false;
				foreach (Seat x in t.Seats) x.Hand.Clear();
			}
			else if (t.Playing && t.Zone == 4) EndPhom(t, null, 0, seat.Account.Uid);
			else if (t.Playing && t.Zone == 1 && t.Bets != null) EndBaCay(t);
			else if (t.Playing && t.Bets != null) EndBets(t);
			else if (t.Playing && t.Seats.Count(x => x.Hand.Count > 0) < 2) EndShedding(t);
			else if (t.Playing && t.TurnUid == seat.Account.Uid) NextTurn(t, seat.Account.Uid, new List<int>(), true);
			return newOwner;
		}

		JsonObject Quit(Session s, JsonObject req)
		{
			Table t = TableOf(s);
			if (t == null && TaiXiu.People.Remove(s)) return Reply(1103).With("uid", s.Account.Uid).With("8", s.Account.Money);
			if (t == null) return Refuse(1103, "Bạn không ở trong bàn.");
			int newOwner = Leave(t, t.SeatOf(s.Account.Uid));
			Push(t, Reply(1103).With("uid", s.Account.Uid).With("newOwner", newOwner));
			return Reply(1103).With("uid", s.Account.Uid).With("8", s.Account.Money);
		}

		JsonObject Kick(Session s, JsonObject req)
		{
			Table t = TableOf(s);
			if (t == null || t.OwnerUid != s.Account.Uid) return Refuse(1117, "Bạn không phải chủ bàn.");
			if (t.Playing) return Refuse(1117, "Không thể đuổi người chơi khi đang chơi.");
			Seat seat = t.SeatOf(int.TryParse(Str(req, "uid"), out int uid) ? uid : 0);
			if (seat == null || seat.Account.Uid == s.Account.Uid) return Refuse(1117, "Không tìm thấy người chơi.");
			var kicked = Reply(1117).With("uid", uid).With("newOwner", 0);
			Push(t, kicked);
			Leave(t, seat);
			return null;
		}

		JsonObject Chat(Session s, JsonObject req)
		{
			Table t = TableOf(s);
			if (t == null) return Refuse(1300, "Bạn không ở trong bàn.");
			Push(t, Reply(1300).With("sender", s.Account.UserName).With("msg", Str(req, "msg")));
			return null;
		}
	}
}
