// Stand-in for the game server's lobby: table lists, profiles and their edits, friends, ranking,
// the shop (every payment answers unpaid) and the lucky spin (the server chooses each prize).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{

	public partial class Server
	{
		public readonly List<Table> Tables = new List<Table>();
		static readonly long[] TierBet = { 100, 1000, 10000 };
		static readonly long[] Prizes = { 1000, 5000, 10000, 20000, 50000, 100000 };

		/// <summary>Seats at a table of each game: Xoc Dia and Bau Cua take many, card games few.</summary>
		public static int Capacity(int zone)
		{
			switch (zone)
			{
				case 10: case 17: return 32;
				case 1: return 8;
				case 3: case 13: return 6;
				default: return 4;
			}
		}

		/// <summary>The tables of a game and stake tier, made the first time they are asked for.</summary>
		public List<Table> TablesOf(int zone, int level)
		{
			var list = Tables.Where(t => t.Zone == zone && t.Level == level).ToList();
			if (list.Count > 0) return list;
			long tier = TierBet[Math.Max(1, Math.Min(3, level)) - 1];
			foreach (int times in new[] { 1, 2, 5, 10, 20, 50 })
			{
				var table = new Table(this) { Id = 100 + Tables.Count, Zone = zone, Level = level, MinBet = tier * times, Capacity = Capacity(zone) };
				table.Players = random.Next(0, IsXocDia(zone) ? 9 : table.Capacity);
				Tables.Add(table);
				list.Add(table);
			}
			return list;
		}

		JsonObject TableList(JsonObject req)
		{
			var list = new JsonArray();
			int.TryParse(Str(req, "zone"), out int zone);
			int.TryParse(Str(req, "level"), out int level);
			foreach (Table t in TablesOf(zone, level))
				list.Add(t.Id + "#" + t.MinBet + "#" + t.Players + "#" + t.Capacity + "#" + (t.Playing ? 1 : 0));
			return Reply(1201).With("list", list);
		}

		Account ByUid(string uid) { return Accounts.FirstOrDefault(a => a.Uid.ToString() == uid); }

		JsonObject Profile(Session s, JsonObject req)
		{
			Account a = ByUid(Str(req, "uid"));
			if (a == null) return Refuse(1210, "Không tìm thấy người chơi.");
			return Reply(1210).With("uid", a.Uid).With("username", a.UserName).With("avatar", a.Avatar).With("level", a.Level)
				.With("exp", a.Exp).With("money", a.Money).With("sex", a.Sex).With("mobile", a.Mobile).With("email", a.Email)
				.With("birthday", a.Birthday).With("win", a.Win).With("lose", a.Lose).With("friend", s.Account.Friends.Contains(a.Uid) ? 1 : 0);
		}

		JsonObject ChangeInfo(Session s, JsonObject req)
		{
			Account a = s.Account;
			if (req["new_password"] != null)
			{
				if (a.Password != Str(req, "password")) return Refuse(1123, "Mật khẩu cũ không đúng.");
				a.Password = Str(req, "new_password");
				return Reply(1123).With("msg", "Đổi mật khẩu thành công.");
			}
			// A field sent empty stays as it is: the client sends every field with each edit.
			if (Str(req, "email").Length > 0) a.Email = Str(req, "email");
			if (Str(req, "mobile").Length > 0) a.Mobile = Str(req, "mobile");
			if (Str(req, "birthday").Length > 0) a.Birthday = Str(req, "birthday");
			if (int.TryParse(Str(req, "sex"), out int sex)) a.Sex = sex;
			return Reply(1123).With("msg", "Cập nhật thông tin thành công.");
		}

		JsonObject Friend(Session s, JsonObject req)
		{
			Account other = ByUid(Str(req, "dest_uid"));
			if (other == null) return Refuse(1204, "Không tìm thấy người chơi.");
			if (Str(req, "1") == "add") s.Account.Friends.Add(other.Uid); else s.Account.Friends.Remove(other.Uid);
			return Reply(1204);
		}

		/// <summary>The top ten by money ("a" 1) or by level and experience ("a" 2).</summary>
		JsonObject Ranking(JsonObject req)
		{
			IEnumerable<Account> order = Str(req, "a") == "2"
				? Accounts.OrderByDescending(a => a.Level).ThenByDescending(a => a.Exp)
				: Accounts.OrderByDescending(a => a.Money);
			var list = new JsonArray();
			int rank = 0;
			foreach (Account a in order.Take(10))
				list.Add(new JsonObject { ["rank"] = ++rank, ["uid"] = a.Uid, ["username"] = a.UserName, ["level"] = a.Level, ["money"] = a.Money, ["avatar"] = a.Avatar });
			return Reply(1207).With("list", list);
		}

		JsonObject ShopList()
		{
			var sms = new JsonArray();
			var cards = new JsonArray();
			var iap = new JsonArray();
			int id = 1;
			foreach (long vnd in new long[] { 10000, 20000, 50000, 100000 })
			{
				sms.Add(ShopItem(id++, vnd, vnd * 8, 0).With("syntax1", "NAP " + vnd / 1000).With("syntax2", "MW NAP " + vnd / 1000).With("number", 8788));
				cards.Add(ShopItem(id++, vnd, vnd * 10, 10));
				iap.Add(ShopItem(id++, vnd, vnd * 9, 5));
			}
			var list = new JsonArray
			{
				new JsonObject { ["type"] = 1, ["items"] = sms },
				new JsonObject { ["type"] = 2, ["items"] = cards },
				new JsonObject { ["type"] = 3, ["items"] = iap },
			};
			return Reply(1001).With("list", list).With("msgEventSafe", Config.MsgEventSafe).With("percentSafe", Config.PercentSafe);
		}
		static JsonObject ShopItem(int id, long vnd, long amount, int rate)
		{
			return new JsonObject { ["id"] = id, ["money"] = vnd, ["amount"] = amount, ["rate"] = rate };
		}

		JsonObject SpinPrize(Session s, JsonObject req)
		{
			Account a = s.Account;
			if (a.Spins <= 0) return Refuse(1810, "Bạn đã hết lượt quay.");
			if (Str(req, "30") != Prizes[a.Wheel].ToString()) return Refuse(1810, "Phần thưởng không hợp lệ.");
			a.Spins--;
			a.Money += Prizes[a.Wheel];
			a.Wheel = random.Next(3);
			return Reply(1810).With("money", a.Money).With("round", a.Spins).With("wheel", a.Wheel);
		}
	}
}
