/*
 * Checks the home scene after login, the settings switches across a restart, the logout prompt on
 * Escape and a login with the server gone. Each test runs its own Game, changes server accounts or
 * config around its steps and reads Game.Screen. It waits with Until or Wait because replies come
 * in real time while frames are stepped.
 */
using UnityEngine;
using Xunit;

[Collection("game")]
public class HomeTests
{
	[Fact]
	public void HomeShowsPlayerBadgeHeadlineAndEventAndPingUpdatesTheMarquee()
	{
		// The configure callback runs before the server starts, so the headline is already set for
		// the first reply.
		using (var game = new Game(config => config.HeadLine = "Tin đầu"))
		{
			game.Server.FindAccount("user:demo").Unread = 2;
			game.Login("demo", "123456");
			game.Wait(0.5f);
			string screen = game.Screen;
			// A trailing newline matches a line that holds only the path, with no quoted text or
			// image after it.
			Assert.Contains("HomeScene/UnReadMsg\n", screen);
			Assert.Contains("HomeScene/TxtUnReadMsg \"2\"", screen);
			Assert.Contains("HomeScene/ThongBao/TxtMsg \"Tin đầu\"", screen);
			Assert.Contains("HomeScene/TxtEventRate \"+5%\"", screen);
			Assert.Contains("HomeScene/TxtEventMsg \"Gửi két sắt nhận lãi mỗi ngày\"", screen);
			Assert.Contains("HomeScene/PlayerUI/Level \"1\"", screen);

			game.Server.Config.HeadLine = "Tin mới";
			// The headline changes on the server after login. The limit rises from the default 10
			// seconds to 40 so the new text has time to reach the marquee.
			game.Until(() => game.Text("HomeScene/ThongBao/TxtMsg") == "Tin mới", 40);
		}
	}

	[Fact]
	public void SettingsShowSavedValuesAndKeepAChangeAfterRestart()
	{
		using (var game = new Game())
		{
			game.Login("demo", "123456");
			game.Wait(0.2f);
			Assert.Contains("HomeScene/Setting/_swSound [on]", game.Screen);
			game.Click("HomeScene/Setting/_swSound");
			game.Click("HomeScene/Setting/_swBgMusic");
			Assert.False(BaseGameController.MusicBg.activeSelf);

			// Start resets static state but keeps the PlayerPrefs folder. Reaching HomeScene with
			// no new login, and the switch states below, therefore come from what was saved.
			game.Start();
			game.UntilScene("HomeScene");
			game.Wait(0.2f);
			Assert.Contains("HomeScene/Setting/_swSound [off]", game.Screen);
			Assert.Contains("HomeScene/Setting/_swBgMusic [off]", game.Screen);
			Assert.Contains("HomeScene/Setting/_swVibrate [on]", game.Screen);
			Assert.False(BaseGameController.appConfig.InGameSound);
		}
	}

	[Fact]
	public void BackThenCancelStaysAndConfirmLogsOutAndTurnsAutoLoginOff()
	{
		using (var game = new Game())
		{
			game.Login("demo", "123456");
			Input.PressKey(KeyCode.Escape);
			game.Wait(0.5f);
			Assert.Contains("Popup(Clone)/Dialog/contentText \"Bạn có muốn đăng xuất  game không?\"", game.Screen);
			// btn2 dismisses the prompt and btn1 confirms the logout.
			game.Click("Popup(Clone)/Dialog/btn2");
			game.Wait(0.5f);
			Assert.DoesNotContain("Popup(Clone)", game.Screen);
			Assert.Equal("HomeScene", Engine.ActiveScene);
			Input.PressKey(KeyCode.Escape);
			game.Wait(0.5f);
			game.Click("Popup(Clone)/Dialog/btn1");
			game.UntilScene("LoginScene");
			Assert.Equal(0, PlayerPrefs.GetInt("LastChanelLogin"));

			game.Start();
			game.UntilScene("LoginScene");
			game.Wait(2);
			Assert.Equal("LoginScene", Engine.ActiveScene);
		}
	}

	[Fact]
	public void WithoutTheServerFiveFailedConnectsShowTheNoInternetMessage()
	{
		using (var game = new Game())
		{
			game.UntilScene("LoginScene");
			game.StopServer();
			game.Type("LoginScene/TxtUserName", "demo");
			game.Type("LoginScene/TxtPass", "123456");
			game.Call("LoginScene", "LoginController", "LoginAction");
			game.UntilNotification("Không có kết nối internet, vui lòng kiểm tra lại kết nối mạng.");
			Assert.Equal("LoginScene", Engine.ActiveScene);
		}
	}
}
