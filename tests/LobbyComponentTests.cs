/*
 * Builds lobby components on bare GameObjects outside any scene and checks what they draw: rows
 * filled from models, the profile card, popup scaling, dialog showing, tab sliding and the
 * notification popup. The paths checked show each component filling children under its own
 * object's name.
 */
using System.Linq;
using Example;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("game")]
public class LobbyComponentTests
{
	/// <summary>
	/// The name becomes the path prefix of the object's children in Game.Screen.
	/// </summary>
	static T Add<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }

	[Fact]
	public void RowsShowTheirModelsAndUnfriendSendsRemove()
	{
		using (var game = new Game())
		{
			Account bob = game.Server.CreateAccount("user:bob", "bob", "x");
			Account demo = game.Server.FindAccount("user:demo");
			// The friendship exists on the server before login, so UnFriend has something to
			// remove.
			demo.Friends.Add(bob.Uid);
			game.Login("demo", "123456");

			var friend = Add<FriendsComponent>("FriendRow");
			friend.setDataListFrends(new FriendModel { Id = bob.Uid, UserName = "bob", Level = 3, Money = 2500000, Online = 1 }, 1);
			Assert.Contains("FriendRow/UserName \"bob\"", game.Screen);
			Assert.Contains("FriendRow/Level \"Level 3\"", game.Screen);
			// Money here is written in full with a dot between groups of three digits, while the
			// cash-out price below is shortened to "1.5M".
			Assert.Contains("FriendRow/Money \"2.500.000\"", game.Screen);
			Assert.Contains("FriendRow/Online [image bg_point_green]", game.Screen);
			friend.UnFriend();
			// UnFriend sends the removal. The test waits for the server's list to empty, then
			// briefly for the row to leave the screen.
			game.Until(() => demo.Friends.Count == 0);
			game.Wait(0.1f);
			Assert.DoesNotContain("FriendRow", game.Screen);

			Add<MsgComponet>("MsgRow").setDataListMsg(new MsgModel { Id = 1, Sender = "Admin", Msg = "Chào bạn" });
			Add<EventCellCompoment>("EventRow").setDataEvent(new EventModel { Id = 2, Comment = "Sự kiện", Date = "18/12" });
			Add<CashOutCompoment>("CashOutRow").setDataCashOut(new CashOutModel { Id = 3, Name = "Thẻ 100K", Price = 1500000 });
			string screen = game.Screen;
			Assert.Contains("MsgRow/Sender \"Admin\"", screen);
			Assert.Contains("MsgRow/Msg \"Chào bạn\"", screen);
			Assert.Contains("EventRow/ImgNew", screen);
			Assert.Contains("EventRow/TxtComment \"Sự kiện\"", screen);
			Assert.Contains("EventRow/TxtDate \"18/12\"", screen);
			Assert.Contains("CashOutRow/Name \"Thẻ 100K\"", screen);
			Assert.Contains("CashOutRow/Price \"1.5M\"", screen);

			demo.Level = 5;
			Add<ProfileController>("ProfileCard");
			// The level is set on the server after login, so Until waits for the card to show the
			// new value.
			game.Until(() => game.Screen.Contains("ProfileCard/Level \"5\""));
			Assert.Contains("ProfileCard/Sex \"1\"", game.Screen);
		}
	}

	[Fact]
	public void PopupsAndTabsOpenAndClose()
	{
		using (var game = new Game())
		{
			game.UntilScene("LoginScene");
			var popup = Add<PopupManager>("Popup");
			popup.type = TypePopup.Scale;
			popup.Open();
			// Open starts the Scale popup at zero size. After one second of game time it is at
			// full size, and Close shrinks it back to zero, each checked to three decimals.
			Assert.Equal(Vector3.zero.x, popup.transform.localScale.x);
			game.Wait(1);
			Assert.Equal(1f, popup.transform.localScale.x, 3);
			popup.Close();
			game.Wait(1);
			Assert.Equal(0f, popup.transform.localScale.x, 3);

			var dialog = Add<DialogManager>("HiddenDialog");
			dialog.gameObject.SetActive(false);
			dialog.showDialog(true);
			Assert.True(dialog.gameObject.activeSelf);

			// Each content is a child of the parent and points back to it, and each tab points to
			// one content.
			var parent = Add<TabContentParentManager>("Contents");
			var contents = new[] { "Content0", "Content1" }.Select(n =>
			{
				var c = new GameObject(n);
				c.transform.SetParent(parent.transform, false);
				var manager = c.AddComponent<TabContentManager>();
				manager.ContentParent = parent.gameObject;
				return manager;
			}).ToArray();
			var tabs = contents.Select((c, i) =>
			{
				var tab = new GameObject("Tab" + i).AddComponent<TabManager>();
				tab.Content = c.gameObject;
				return tab.gameObject;
			}).ToArray();
			var group = Add<TabGroupManager>("Tabs");
			group.type = TypeTap.RightToLeft;
			group.Tabs = tabs;
			game.Wait(1.5f);
			Assert.Equal(0f, contents[0].transform.localPosition.x, 3);
			Assert.True(contents[1].transform.localPosition.x > 0);
			// selectTab is called after the EventSystem's selected object is set to the second
			// tab. The first content then slides off to negative x while the second arrives at
			// zero.
			UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(tabs[1]);
			group.selectTab(true);
			game.Wait(1.5f);
			Assert.Equal(0f, contents[1].transform.localPosition.x, 3);
			Assert.True(contents[0].transform.localPosition.x < 0);

			BaseGameController.topController.showNotificationmsg("Xin chào");
			game.Wait(0.5f);
			Assert.Equal(1f, Terminal.Find("NotificationOutGame(Clone)/Dialog").transform.localScale.x, 3);
			game.Click("NotificationOutGame(Clone)/Dialog/btnClose");
			game.Wait(0.5f);
			Assert.Null(game.Notification());
		}
	}
}
