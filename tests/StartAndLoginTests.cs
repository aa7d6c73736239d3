/*
 * Walks the start-up path against the test server. The splash fetches config and then opens login,
 * or the age gate when the server config turns CashOut off. Login, registration with its captcha
 * popup, guest quick play and Facebook login each reach the home scene. Remembered logins are
 * checked by calling game.Start again, and that second start must skip the login screen.
 */
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("game")]
public class StartAndLoginTests
{
	/// <summary>
	/// The notification is matched against this text exactly, so it must stay identical to the
	/// string the splash shows.
	/// </summary>
	const string NoInternet = "Không có kết nối internet, vui lòng kiểm tra lại kết nối mạng.";

	[Fact]
	public void SplashFetchesConfigThenOpensLoginOrAgeGate()
	{
		using (var game = new Game())
		{
			game.Until(() => game.Screen.Contains("SplashScene/sliderLoading/txtPercentLoading \"50%\""));
			game.UntilScene("LoginScene");
			Assert.Contains("LoginScene/LblHotLine \"19001000\"", game.Screen);
			game.StopServer();
			// Restarting the server with CashOut off and starting the program again sends the
			// splash to the age gate instead of login.
			game.StartServer(config => config.CashOut = false);
			game.Start();
			game.Until(() => Engine.ActiveScene == "SelectCard");
		}
	}

	[Fact]
	public void SplashWithoutInternetShowsThePopupAndStays()
	{
		using (var game = new Game())
		{
			Application.internetReachability = NetworkReachability.NotReachable;
			game.UntilNotification(NoInternet);
			// Six seconds later the scene is still the splash, so without a connection it does not
			// move on.
			game.Wait(6);
			Assert.Equal("SplashScene", Engine.ActiveScene);
		}
	}

	[Fact]
	public void AgeGateOpensLoginOnlyForThreeCardsOfTheNamedSuit()
	{
		using (var game = new Game(config => config.CashOut = false))
		{
			game.Until(() => Engine.ActiveScene == "SelectCard");
			game.Wait(0.1f);
			var select = Object.FindObjectOfType<SelectCardController>();
			var cards = select.cards.Select(c => c.GetComponent<CardSelectController>()).ToList();
			// Maps the required suit to the name the notification uses. Any type other than the
			// first three reads as Cơ.
			string suit = select.currentType == CardType.Bich ? "Bích" : select.currentType == CardType.Tep ? "Tép" : select.currentType == CardType.Ro ? "Rô" : "Cơ";
			Assert.Equal("Bấm vào 3 lá bài " + suit + " để xác nhận bạn đủ tuổi", select.Notification.text);
			var right = cards.Where(c => c.type == select.currentType).ToList();
			var wrong = cards.First(c => c.type != select.currentType);
			game.Click("SelectCard/" + wrong.name);
			game.Click("SelectCard/" + right[0].name);
			game.Click("SelectCard/" + right[1].name);
			// One wrong card and two right ones are not enough, so the scene must still be the age
			// gate.
			game.Wait(0.5f);
			Assert.Equal("SelectCard", Engine.ActiveScene);
			game.Click("SelectCard/" + right[2].name);
			game.UntilScene("LoginScene");
		}
	}

	[Fact]
	public void RegisterChecksFieldsAndCaptchaThenLogsTheNewAccountIn()
	{
		using (var game = new Game())
		{
			game.UntilScene("LoginScene");
			game.Type("LoginScene/TxtRegUserName", "alice");
			game.Call("LoginScene", "LoginController", "RegisterAccountAction");
			game.Wait(1);
			// With only a user name filled in, no captcha code is requested.
			Assert.Equal("", BaseGameController.appConfig.CapCha);

			game.Type("LoginScene/TxtRegPass", "secret");
			game.Type("LoginScene/TxtRegRePass", "other");
			game.Call("LoginScene", "LoginController", "RegisterAccountAction");
			game.UntilNotification("Mật khẩu nhập lại không đúng.");

			// The name demo already exists, so this attempt passes the captcha only to be refused
			// by the server.
			game.Type("LoginScene/TxtRegUserName", "demo");
			game.Type("LoginScene/TxtRegRePass", "secret");
			game.Call("LoginScene", "LoginController", "RegisterAccountAction");
			game.Until(() => BaseGameController.appConfig.CapCha != "");
			string code = BaseGameController.appConfig.CapCha;
			Assert.Equal("Vui lòng nhập mã bảo mật " + code + " để tiếp tục", game.Text("LoginScene/PopupCapCha/LblCapCha"));

			// Types whichever of the two codes differs from the real one, so the check fails
			// whatever code was issued.
			game.Type("LoginScene/PopupCapCha/TxtCapCha", "0000" == code ? "1111" : "0000");
			game.Call("LoginScene", "LoginController", "CapChaAction");
			game.UntilNotification("Mã nhập không đúng.");
			game.Type("LoginScene/PopupCapCha/TxtCapCha", code);
			game.Call("LoginScene", "LoginController", "CapChaAction");
			game.UntilNotification("Tên đăng nhập đã tồn tại.");

			// Pressed again right after closing the first notification: the captcha popup's own Dialog, a new code.
			game.Click("NotificationOutGame(Clone)/Dialog/btnClose");
			game.Type("LoginScene/TxtRegUserName", "alice");
			// Clearing the code lets the wait below see the new code rather than the one already
			// used.
			BaseGameController.appConfig.CapCha = "";
			game.Call("LoginScene", "LoginController", "RegisterAccountAction");
			Assert.Contains("LoginScene/PopupCapCha/Dialog", game.Screen);
			game.Until(() => BaseGameController.appConfig.CapCha != "");
			Assert.Equal("Vui lòng nhập mã bảo mật " + BaseGameController.appConfig.CapCha + " để tiếp tục", game.Text("LoginScene/PopupCapCha/LblCapCha"));
			game.Type("LoginScene/PopupCapCha/TxtCapCha", BaseGameController.appConfig.CapCha);
			game.Call("LoginScene", "LoginController", "CapChaAction");
			game.UntilScene("HomeScene");
			Assert.Contains("HomeScene/PlayerUI/UserName \"alice\"", game.Screen);
			// The server stored the password typed in TxtRegPass once the retyped password matched
			// it.
			Assert.Equal("secret", game.Server.FindAccount("user:alice").Password);
		}
	}

	[Fact]
	public void LoginRefusesEmptyAndWrongThenSavesAndLogsInByItselfNextStart()
	{
		using (var game = new Game())
		{
			game.UntilScene("LoginScene");
			game.Type("LoginScene/TxtUserName", "demo");
			game.Call("LoginScene", "LoginController", "LoginAction");
			game.Wait(1);
			// A login with an empty password shows no notification and stays on the login scene.
			Assert.Null(game.Notification());
			Assert.Equal("LoginScene", Engine.ActiveScene);

			game.Type("LoginScene/TxtPass", "wrong");
			game.Call("LoginScene", "LoginController", "LoginAction");
			game.UntilNotification("Tên đăng nhập hoặc mật khẩu không đúng.");

			game.Login("demo", "123456");
			game.Wait(0.5f);
			Assert.Contains("HomeScene/PlayerUI/UserName \"demo\"", game.Screen);
			Assert.Contains("HomeScene/PlayerUI/Money \"100.000\"", game.Screen);
			// The saved channel and user name are what the next start uses to log in without the
			// login screen.
			Assert.Equal(1, PlayerPrefs.GetInt("LastChanelLogin"));
			Assert.Equal("demo", PlayerPrefs.GetString("SaveUserName"));

			game.Start();
			game.UntilScene("HomeScene");
			Assert.Equal("demo", BaseGameController.myPlayer.UserName);
		}
	}

	[Fact]
	public void QuickPlayAndFacebookLoginReachHome()
	{
		using (var game = new Game())
		{
			game.UntilScene("LoginScene");
			game.Call("LoginScene", "LoginController", "QuickPlayAction");
			game.Until(() => BaseGameController.appConfig.CapCha != "");
			game.Type("LoginScene/PopupCapCha/TxtCapCha", BaseGameController.appConfig.CapCha);
			game.Call("LoginScene", "LoginController", "CapChaAction");
			game.UntilScene("HomeScene");
			Account guest = game.Server.FindAccount("device:" + SystemInfo.deviceUniqueIdentifier);
			Assert.Equal(guest.Uid, BaseGameController.myPlayer.Uid);
			// Quick play saves channel 2, and the restart below must come back as the same guest.
			Assert.Equal(2, PlayerPrefs.GetInt("LastChanelLogin"));

			game.Start();
			game.UntilScene("HomeScene");
			Assert.Equal(guest.Uid, BaseGameController.myPlayer.Uid);

			// With channel 0 saved, the next start stops at the login scene instead of logging in.
			PlayerPrefs.SetInt("LastChanelLogin", 0);
			game.Start();
			game.UntilScene("LoginScene");
			game.Call("LoginScene", "LoginController", "LoginWithFbAction");
			game.UntilScene("HomeScene");
			// The server's account key, minus its first three characters, equals the Facebook
			// token's user id.
			Assert.Equal(Facebook.Unity.AccessToken.CurrentAccessToken.UserId, game.Server.Accounts.Single(a => a.Uid == BaseGameController.myPlayer.Uid).Key.Substring(3));
			Assert.Equal(3, PlayerPrefs.GetInt("LastChanelLogin"));
		}
	}
}
