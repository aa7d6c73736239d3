// Stand-in for the game server's state and its answers to the lobby requests: accounts, login
// channels, captcha, app config, ping and logout, all kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class Account
	{
		public int Uid;
		public string UserName;
		public string Password;
		/// <summary>How the account signs in: "user:name", "fb:openid" or "device:id".</summary>
		public string Key;
		public long Money;
		public int Level = 1;
		public string Avatar = "1";
		public int Unread;
		public int Exp;
		public int Sex = 1;
		public string Mobile = "";
		public string Email = "";
		public string Birthday = "";
		public int Win, Lose;
		public int Spins = 3;
		/// <summary>The prize (index into Prizes) that the next spin wins: the server chooses it.</summary>
		public int Wheel = Random.Shared.Next(3);
		public readonly HashSet<int> Friends = new HashSet<int>();
	}

	/// <summary>What the app config (1506) and the ping (97) tell the client.</summary>
	public class ServerConfig
	{
		public bool CashOut = true;
		public string HotLine = "19001000";
		public string HeadLine = "Chào mừng bạn đến với game bài!";
		public string MsgEventSafe = "Gửi két sắt nhận lãi mỗi ngày";
		public string PercentSafe = "5";
		public string Currency = "Xu";
		public string ListGame = "1,2,3,4,7,8,10,12,13,17,18";
		/// <summary>How long a Xoc Dia or Tai Xiu round takes bets.</summary>
		public int RoundSeconds = 20;
	}

	public partial class Server
	{
		public const long NewAccountMoney = 50000;
		public readonly ServerConfig Config = new ServerConfig();
		public readonly List<Account> Accounts = new List<Account>();
		readonly Random random = new Random();

		void SeedAccounts()
		{
			CreateAccount("user:demo", "demo", "123456").Money = 100000;
		}

		public Account FindAccount(string key) { lock (this) return Accounts.FirstOrDefault(a => a.Key == key); }

		public Account CreateAccount(string key, string userName, string password)
		{
			var account = new Account { Uid = 1001 + Accounts.Count, Key = key, UserName = userName, Password = password, Money = NewAccountMoney };
			if (account.UserName == null) account.UserName = "Guest" + account.Uid;
			Accounts.Add(account);
			return account;
		}

		static string Str(JsonObject req, string key) { return req[key]?.ToString() ?? ""; }
		static JsonObject Reply(int mid) { return new JsonObject { ["mid"] = mid, ["code"] = 1 }; }
		static JsonObject Refuse(int mid, string msg) { return new JsonObject { ["mid"] = mid, ["code"] = 0, ["msg"] = msg }; }

		/// <summary>Answers one request; the entries go back to the sender in one reply.</summary>
		List<JsonObject> Handle(Session s, JsonObject req)
		{
			int mid = int.TryParse(Str(req, "mid"), out int m) ? m : -1;
			switch (mid)
			{
				case 1506: return One(AppConfig());
				case 98:
					s.Captcha = random.Next(1000, 10000).ToString();
					return One(Reply(98).With("a", s.Captcha));
				case 1115: return One(Register(s, req));
				case 1000: return One(Login(s, req));
				case 97:
					return One(Reply(97).With("msg", Config.HeadLine));
				case 1505:
					s.Account = null;
					return One(Reply(1505));
				case 1201: return One(TableList(req));
				case 1207: return One(Ranking(req));
			}
			if (s.Account == null) return One(Refuse(mid, "Bạn chưa đăng nhập."));
			switch (mid)
			{
				case 1210: return One(Profile(s, req));
				case 1123: return One(ChangeInfo(s, req));
				case 1204: return One(Friend(s, req));
				case 1001: return One(ShopList());
				case 1002: return One(Refuse(1002, "Nạp thẻ không thành công: thẻ chưa được thanh toán."));
				case 1811: return One(Reply(1811).With("round", s.Account.Spins).With("wheel", s.Account.Wheel));
				case 1810: return One(SpinPrize(s, req));
				case 1105 when Str(req, "zone_id") == "18": return One(JoinTaiXiu(s));
				case 1105: case 96: return One(Join(s, req, mid));
				case 100: return One(TaiXiuBet(s, req));
				case 108: return One(TaiXiuHistory(s));
				case 105: return One(TaiXiuChat(s, req));
				case 1110: return One(Ready(s, req));
				case 1108: return One(Start(s, req));
				case 1104: return One(PlayTurn(s, req));
				case 1103: return One(Quit(s, req));
				case 1117: return One(Kick(s, req));
				case 1300: return One(Chat(s, req));
				case 1140: return One(XocDiaDealerSeat(s, Flag(req, "15")));
				case 1141: case 1143: return One(XocDiaDealerAction(s, req, mid));
				case 95: case 93: case 92: case 91: case 90: case 89: return One(PhomAction(s, req, mid));
				default:
					return One(Refuse(mid, "Chức năng chưa được hỗ trợ."));
			}
		}
		static List<JsonObject> One(JsonObject reply) { return reply == null ? new List<JsonObject>() : new List<JsonObject> { reply }; }

		JsonObject AppConfig()
		{
			return Reply(1506).With("CashOut", Config.CashOut).With("HotLine", Config.HotLine).With("HeadLine", Config.HeadLine)
				.With("msgEventSafe", Config.MsgEventSafe).With("percentSafe", Config.PercentSafe).With("Currency", Config.Currency)
				.With("ListGame", Config.ListGame);
		}

		/// <summary>A captcha that was given out must come back unchanged.</summary>
		static bool CaptchaRefused(Session s, JsonObject req) { return s.Captcha != null && s.Captcha != Str(req, "a"); }

		JsonObject Register(Session s, JsonObject req)
		{
			string name = Str(req, "username"), pass = Str(req, "password");
			if (s.Captcha == null || CaptchaRefused(s, req)) return Refuse(1115, "Mã xác nhận không đúng.");
			if (name.Length == 0 || pass.Length == 0) return Refuse(1115, "Tên đăng nhập và mật khẩu không được để trống.");
			if (FindAccount("user:" + name) != null) return Refuse(1115, "Tên đăng nhập đã tồn tại.");
			s.Captcha = null;
			return LoggedIn(s, CreateAccount("user:" + name, name, pass));
		}

		JsonObject Login(Session s, JsonObject req)
		{
			Account account;
			switch (Str(req, "channel"))
			{
				case "0":
					account = FindAccount("user:" + Str(req, "username"));
					if (account == null || account.Password != Str(req, "password"))
						return Refuse(1000, "Tên đăng nhập hoặc mật khẩu không đúng.");
					break;
				case "1":
					string openId = Str(req, "openid");
					if (openId.Length == 0) return Refuse(1000, "Đăng nhập Facebook không thành công.");
					account = FindAccount("fb:" + openId) ?? CreateAccount("fb:" + openId, null, null);
					break;
				case "3":
					string device = Str(req, "deviceId");
					if (device.Length == 0) return Refuse(1000, "Không xác định được thiết bị.");
					if (CaptchaRefused(s, req)) return Refuse(1000, "Mã xác nhận không đúng.");
					account = FindAccount("device:" + device) ?? CreateAccount("device:" + device, null, null);
					break;
				default:
					return Refuse(1000, "Kênh đăng nhập không hợp lệ.");
			}
			return LoggedIn(s, account);
		}

		/// <summary>The login reply; match_id and zone_id name a match the account left while it
		/// still goes on (its table, or the Tai Xiu round it bet in), else -1.</summary>
		JsonObject LoggedIn(Session s, Account a)
		{
			s.Account = a;
			Table away = Tables.FirstOrDefault(t => t.Playing && t.SeatOf(a.Uid)?.Away == true);
			bool taiXiu = TaiXiu.Status != 1 && TaiXiu.Bets.ContainsKey(a.Uid);
			return Reply(1000).With("uid", a.Uid).With("username", a.UserName).With("money", a.Money).With("level", a.Level)
				.With("avatar", a.Avatar).With("unread", a.Unread).With("match_id", away?.Id ?? (taiXiu ? TaiXiu.Round : -1)).With("zone_id", away?.Zone ?? (taiXiu ? 18 : 0))
				.With("exp", a.Exp).With("sex", a.Sex).With("mobile", a.Mobile).With("email", a.Email).With("birthday", a.Birthday);
		}
	}

	static class JsonExtensions
	{
		public static JsonObject With(this JsonObject o, string key, JsonNode value) { o[key] = value; return o; }
	}
}
