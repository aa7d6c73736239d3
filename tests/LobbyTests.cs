/*
 * Drives the lobby as a player would: the game choice, a game's table list and its tiers, profile
 * edits, the ranking with its friend button, the shop's payment forms and the lucky spin. Each
 * test sets server accounts or config first, acts with Call, Click and Type, then checks the
 * on-screen text and the server's Account fields. It waits with Until because replies come in real
 * time. The home buttons named TLMN and SAM lead to the Profile and Top scenes.
 */
using System.Linq;
using Example;
using GameServer;
using UnityEngine;
using Xunit;

[Collection("game")]
public class LobbyTests
{
	[Fact]
	public void GameChoiceRefusesClosedGamesAndOpensTheTableListOfTheChosenGame()
	{
		// Only the ids in ListGame are open. Choosing 4 leaves the player at home with a
		// notification, while 13 and the XITO button (id 2) open the table list and set
		// appConfig.gameID.
		using (var game = new Game(config => config.ListGame = "1,2,3,13"))
		{
			game.Login("demo", "123456");
			game.Call("HomeScene", "HomeController", "SelectGameID", "4");
			game.UntilNotification("Game đang được phát triển, bạn vui lòng đợi bản cập nhật sau.");
			Assert.Equal("HomeScene", Engine.ActiveScene);

			game.Call("HomeScene", "HomeController", "SelectGameZenrorio", "13");
			game.UntilScene("RoomScene");
			Assert.Equal(13, BaseGameController.appConfig.gameID);

			game.Call("RoomScene", "RoomController", "goToScecen", "HomeScene");
			game.UntilScene("HomeScene");
			game.Click("HomeScene/Games/XITO");
			game.UntilScene("RoomScene");
			Assert.Equal(2, BaseGameController.appConfig.gameID);
		}
	}

	/// <summary>
	/// Row names are table ids, in on-screen order.
	/// </summary>
	static string[] Rows()
	{
		return Terminal.Find("RoomScene/ListMatchUI").transform.Cast<Transform>().Select(t => t.name).ToArray();
	}

	[Fact]
	public void TableListShowsEachTierOrderedByPlayersThenStake()
	{
		using (var game = new Game())
		{
			game.Login("demo", "123456");
			game.Click("HomeScene/Games/POKER");
			game.UntilScene("RoomScene");
			game.Until(() => Rows().Length == 6);
			// LINQ sorts are stable, so the second sort ranks tables by players, most first, and
			// equal player counts keep the lower stake first. For example, 3 players at 1000, 2 at
			// 100 and 2 at 500 list as 3/1000, 2/100, 2/500.
			var expected = game.Server.TablesOf(3, 1).OrderBy(t => t.MinBet).OrderByDescending(t => t.Players).ToList();
			Assert.Equal(expected.Select(t => t.Id.ToString()), Rows());
			Table first = expected[0];
			Assert.Equal(first.Id.ToString(), game.Text("RoomScene/ListMatchUI/" + first.Id + "/MatchID"));
			Assert.Equal(MPHelper.FormatMoney(first.MinBet), game.Text("RoomScene/ListMatchUI/" + first.Id + "/MinBet"));
			// Each row shows one active Seat child per player at that table.
			int seats = Terminal.Find("RoomScene/ListMatchUI/" + first.Id).transform.Cast<Transform>().Count(t => t.name.StartsWith("Seat") && t.gameObject.activeSelf);
			Assert.Equal(first.Players, seats);

			game.Click("RoomScene/BtnVip");
			var vip = game.Server.TablesOf(3, 3);
			game.Until(() => Rows().Contains(vip[0].Id.ToString()));

			// Every VIP table has one player except vip[5], which has five. vip[5] must head the
			// list, and the rest follow in the order TablesOf returns them, six rows in all.
			foreach (Table t in vip) t.Players = 1;
			vip[5].Players = 5;
			game.Call("RoomScene", "RoomController", "ReloadAction");
			var order = new[] { vip[5] }.Concat(vip.Take(5)).Select(t => t.Id.ToString());
			game.Until(() => Rows().SequenceEqual(order));
		}
	}

	[Fact]
	public void ProfileShowsTheAccountAndEditsPasswordPhoneEmailAndBirthday()
	{
		using (var game = new Game())
		{
			// Win and lose counts set before login show up in the profile.
			Account demo = game.Server.FindAccount("user:demo");
			demo.Win = 7;
			demo.Lose = 3;
			game.Login("demo", "123456");
			game.Click("HomeScene/Games/TLMN");
			game.UntilScene("Profile");
			game.Until(() => game.Screen.Contains("Profile/ProfileUI/UserName \"demo\""));
			Assert.Contains("Profile/ProfileUI/Money \"100.000\"", game.Screen);
			Assert.Contains("Profile/ProfileUI/WinMatches \"7\"", game.Screen);
			Assert.Contains("Profile/ProfileUI/LoseMatches \"3\"", game.Screen);
			Assert.Contains("Profile/ProfileUI/Sex \"Nam\"", game.Screen);

			game.Call("Profile", "ProfileControll", "SelectPopupChangePassword");
			game.Type("PopupChangePassword(Clone)/Dialog/TxtPassOld", "wrong");
			game.Type("PopupChangePassword(Clone)/Dialog/TxtPassNew", "654321");
			// The repeat differs from the new password, so the first answer is the mismatch. The
			// wrong old password is reported only after the repeat is fixed.
			game.Type("PopupChangePassword(Clone)/Dialog/TxtRePass", "654320");
			game.Click("PopupChangePassword(Clone)/Dialog/btn2");
			game.UntilNotification("Mật khẩu không giống nhau");
			game.Type("PopupChangePassword(Clone)/Dialog/TxtRePass", "654321");
			game.Click("PopupChangePassword(Clone)/Dialog/btn2");
			game.UntilNotification("Mật khẩu cũ không đúng.");
			game.Type("PopupChangePassword(Clone)/Dialog/TxtPassOld", "123456");
			game.Click("PopupChangePassword(Clone)/Dialog/btn2");
			game.UntilNotification("Đổi mật khẩu thành công.");
			Assert.Equal("654321", demo.Password);

			Edit(game, "SelectEditBirthday", "01/02/1990", () => demo.Birthday);
			Edit(game, "SelectEditPhone", "0901234567", () => demo.Mobile);
			Edit(game, "SelectEditEmail", "demo@example.com", () => demo.Email);
			Assert.Equal("01/02/1990", demo.Birthday);

			// Leaving and reopening the profile shows the phone number and birthday again from the
			// server's account.
			game.Call("Profile", "ProfileControll", "goToScecen", "HomeScene");
			game.UntilScene("HomeScene");
			game.Click("HomeScene/Games/TLMN");
			game.UntilScene("Profile");
			game.Until(() => game.Screen.Contains("Profile/ProfileUI/PhoneNumber \"0901234567\""));
			Assert.Contains("Profile/ProfileUI/Birthday \"01/02/1990\"", game.Screen);
		}
	}

	/// <summary>
	/// Opens one edit popup and submits the value. It then waits until the server field read by
	/// stored equals the value and for the success notification, closes the popup and allows half a
	/// second for it to leave the screen.
	/// </summary>
	static void Edit(Game game, string method, string value, System.Func<string> stored)
	{
		game.Call("Profile", "ProfileControll", method);
		game.Type("PopupEditProfile(Clone)/Dialog/Input", value);
		game.Click("PopupEditProfile(Clone)/Dialog/btn2");
		game.Until(() => stored() == value);
		game.UntilNotification("Cập nhật thông tin thành công.");
		game.Click("PopupEditProfile(Clone)/Dialog/btnClose");
		game.Wait(0.5f);
		Assert.DoesNotContain("PopupEditProfile(Clone)", game.Screen);
	}

	[Fact]
	public void RankingListsPlayersAndOpensTheirProfileToAddAFriend()
	{
		using (var game = new Game())
		{
			Account bob = game.Server.CreateAccount("user:bob", "bob", "x");
			bob.Money = 900000;
			bob.Level = 2;
			// bob has more money and demo has the higher level, so each ranking puts a different
			// player first.
			game.Server.FindAccount("user:demo").Level = 5;
			game.Login("demo", "123456");
			game.Click("HomeScene/Games/SAM");
			game.UntilScene("TopScene");
			game.Until(() => game.Screen.Contains("TopScene/ListTopUserUI/TopCell(Clone)/UserName \"bob\""));
			string screen = game.Screen;
			Assert.Contains("TopScene/ListTopUserUI/TopCell(Clone)/TxtRank \"1\"", screen);
			Assert.Contains("TopScene/ListTopUserUI/TopCell(Clone)/Money \"900.000\"", screen);
			// Comparing positions in the screen text checks the order of the rows.
			Assert.True(screen.IndexOf("UserName \"bob\"") < screen.IndexOf("UserName \"demo\""));

			game.Click("TopScene/TopLevel");
			game.Until(() => game.Screen.IndexOf("UserName \"demo\"") < game.Screen.IndexOf("UserName \"bob\""));
			Assert.Contains("TopScene/ListTopUserUI/TopCell(Clone)/Level \"Level 5\"", game.Screen);

			// [1] picks the second TopCell(Clone) among same-named siblings, which in the level
			// ranking is bob.
			game.Click("TopScene/ListTopUserUI/TopCell(Clone)[1]");
			game.Until(() => game.Screen.Contains("PopupUserProfile(Clone)/Dialog/UserName \"bob\""));
			Assert.Contains("PopupUserProfile(Clone)/Dialog/Banbe \"Kết bạn\"", game.Screen);
			game.Call("PopupUserProfile(Clone)/Dialog", "ProfileCompoment", "AddFriends");
			// The button label flips at once, asserted without waiting, while the test waits for
			// the server's friend list to change. A second call undoes the friendship.
			Assert.Contains("PopupUserProfile(Clone)/Dialog/Banbe \"Hủy kết bạn\"", game.Screen);
			Account demo = game.Server.FindAccount("user:demo");
			game.Until(() => demo.Friends.Contains(bob.Uid));
			game.Call("PopupUserProfile(Clone)/Dialog", "ProfileCompoment", "AddFriends");
			Assert.Contains("PopupUserProfile(Clone)/Dialog/Banbe \"Kết bạn\"", game.Screen);
			game.Until(() => demo.Friends.Count == 0);
		}
	}

	[Fact]
	public void ShopListsItsTabsAndAnswersEveryPaymentUnpaid()
	{
		using (var game = new Game())
		{
			game.Login("demo", "123456");
			game.Until(() => BaseGameController.ListShop.Count == 3);
			game.Call("HomeScene", "HomeController", "MoneyPopupAction");
			game.Wait(0.2f);
			string screen = game.Screen;
			Assert.Contains("PopupShop(Clone)/SMS [button]", screen);
			// The game money of 110K is the old 100K plus the 10% shown in TxtRate.
			Assert.Contains("PopupShop(Clone)/ListShopUI/ShopCellCardIAP(Clone)/TxtMoneyVN \"10KVND\"", screen);
			Assert.Contains("PopupShop(Clone)/ListShopUI/ShopCellCardIAP(Clone)/TxtMoneyGameOld \"100K\"", screen);
			Assert.Contains("PopupShop(Clone)/ListShopUI/ShopCellCardIAP(Clone)/TxtMoneyGame \"110K\"", screen);
			Assert.Contains("PopupShop(Clone)/ListShopUI/ShopCellCardIAP(Clone)/TxtRate \"+10%\"", screen);

			game.Click("PopupShop(Clone)/ListShopUI/ShopCellCardIAP(Clone)");
			game.Click("PopupCard(Clone)/Dialog/btn2");
			// The form first reports the pin and then the serial. Once both are typed, the reply
			// is the unpaid message.
			game.UntilNotification("Mã thẻ không hợp lệ");
			game.Type("PopupCard(Clone)/Dialog/TxtPin", "123456789");
			game.Click("PopupCard(Clone)/Dialog/btn2");
			game.UntilNotification("Số serial thẻ không hợp lệ");
			game.Type("PopupCard(Clone)/Dialog/TxtSerial", "987654321");
			game.Click("PopupCard(Clone)/Dialog/btn2");
			game.UntilNotification("Nạp thẻ không thành công: thẻ chưa được thanh toán.");

			game.Click("PopupShop(Clone)/SMS");
			game.Wait(0.2f);
			Assert.Contains("PopupShop(Clone)/ListShopUI/ShopCell(Clone)/TxtSyntax \"Soạn: NAP 10 Gửi 8788\"", game.Screen);
			game.Click("PopupShop(Clone)/ListShopUI/ShopCell(Clone)");
			// The SMS cell is confirmed through a Popup and an IAP cell is clicked. Neither
			// changes the balance of 100000, and Engine records no exception.
			game.Click("Popup(Clone)/Dialog/btn1");
			game.Click("PopupShop(Clone)/IAP");
			game.Wait(0.2f);
			game.Click("PopupShop(Clone)/ListShopUI/ShopCellCardIAP(Clone)");
			game.Wait(1);
			Assert.Equal(100000, game.Server.FindAccount("user:demo").Money);
			Assert.Empty(Engine.Exceptions);
		}
	}

	[Fact]
	public void LuckySpinShowsSpinsLeftTurnsTheWheelToTheServersPrizeAndCreditsIt()
	{
		using (var game = new Game())
		{
			Account demo = game.Server.FindAccount("user:demo");
			demo.Spins = 1;
			// The server holds one spin and a set Wheel value. The count drops to 0 on screen at
			// once, and the prize lifts the balance from 100000 to 150000.
			demo.Wheel = 4;
			game.Login("demo", "123456");
			game.Click("HomeScene/vongquay");
			game.UntilScene("LuckySpinScene");
			game.Until(() => game.Screen.Contains("LuckySpinScene/txtNumbSpin \"1\""));
			game.Click("LuckySpinScene/btnspin");
			Assert.Contains("LuckySpinScene/txtNumbSpin \"0\"", game.Screen);
			game.Until(() => demo.Spins == 0);
			Assert.Equal(150000, demo.Money);
			game.Click("LuckySpinScene/btnspin");
			game.UntilNotification("Bạn đã hết lượt quay.");
		}
	}
}
