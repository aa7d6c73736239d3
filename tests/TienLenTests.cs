/*
 * Plays Tien Len and Sam Loc tables against the test server, with my seat shown as Seat1. Helpers
 * reach my hand view, the scene's play controller and my server hand, and Root uses the active
 * scene's name so the same helpers serve both games. SetBotHands rigs the hands of the server's
 * own players, and Push sends raw server entries to my session. The tests drive actions by name
 * while polling the server's Table and the screen dump. Several tests push turn or end entries
 * that name a player who has left, to check that the client takes them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Example;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("game")]
public class TienLenTests
{
	static string Root() { return Engine.ActiveScene; }
	static OnhandCardController MyHand() { return Terminal.Find(Root() + "/Seat1/OnHandCardView").GetComponent<OnhandCardController>(); }
	/// <summary>
	/// Finds the play controller through its generic base, which lets the same lookup serve the
	/// Tien Len and Sam Loc scenes.
	/// </summary>
	static BaseGamePlayController<IngamePlayerController> Screen() { return Object.FindObjectOfType<BaseGamePlayController<IngamePlayerController>>(); }

	static void StartAsOwner(Game game, Table table)
	{
		// Passes the controller's own type name so the call reaches it in either scene.
		game.Call(Root(), Screen().GetType().Name, "StartAction");
		// Zone 12 deals 10 cards a hand and every other zone deals 13.
		int size = table.Zone == 12 ? 10 : 13;
		// Waits for the screen, the server hand and the dealing flag together, so callers start
		// after the deal animation is over.
		game.Until(() => Game.Faces(Root() + "/Seat1/OnHandCardView").Count() == size && Hand(table).Count == size && !OnhandCardController.IsChiaBai);
	}

	[Fact]
	public void JoinFromTheListShowsSeatsOwnerAndTableThenQuickPlayJoinsToo()
	{
		using (var game = new Game())
		{
			Table table = game.EnterTable(7, 2);
			string screen = game.Screen;
			Assert.Contains("TienLen/Seat1/UserName \"demo\"", screen);
			Assert.Contains("TienLen/Seat1/Money \"100K\"", screen);
			Seat owner = table.SeatOf(table.OwnerUid);
			// Finds the owner's seat on screen by scanning seats 1 to 4 for the owner's name,
			// since only the name ties the server's seat to the screen's.
			int ownerSeat = Enumerable.Range(1, 4).First(i => screen.Contains("TienLen/Seat" + i + "/UserName \"" + owner.Account.UserName + "\""));
			Assert.Contains("TienLen/Seat" + ownerSeat + "/ImgCrown", screen);
			Assert.DoesNotContain("TienLen/Seat1/ImgCrown", screen);
			// The detail line names the table id and a round count of 0 before any hand is played.
			Assert.Contains("TienLen/TxtMatchDetail \"Tiến Lên - Ván 0 - Bàn " + table.Id + " - Cược 100\"", screen);

			game.Call("TienLen", "PlayTienLenController", "goToScecen", "RoomScene");
			game.UntilScene("RoomScene");
			game.Wait(2.5f);
			game.Call("RoomScene", "RoomController", "QuickPlayAction");
			game.UntilScene("TienLen");
			game.Until(() => game.Screen.Contains("TienLen/Seat1/UserName \"demo\""));
			// No exception may have been raised in any frame across the leave and the quick-play
			// rejoin.
			Assert.Empty(Engine.Exceptions);
		}
	}

	[Fact]
	public void ReadyMarksMeAndTheOwnersStartDealsMyCardsFaceUpAndTheOthersFaceDown()
	{
		using (var game = new Game())
		{
			Table table = game.EnterTable(7, 1);
			Assert.NotEqual(BaseGameController.myPlayer.Uid, table.OwnerUid);
			game.Call("TienLen", "PlayTienLenController", "ReadyAction");
			game.Until(() => game.Screen.Contains("TienLen/Seat1/ImageReady"));
			game.Until(() => table.Playing && Game.Faces("TienLen/Seat1/OnHandCardView").Count() == 13 && !OnhandCardController.IsChiaBai);
			var mine = table.SeatOf(BaseGameController.myPlayer.Uid).Hand.Select(c => "c" + c).OrderBy(x => x);
			Assert.Equal(mine, Game.Faces("TienLen/Seat1/OnHandCardView").OrderBy(x => x));
			game.Until(() => Game.Faces("TienLen/Seat2/OnHandCardView").Count() == 13);
			Assert.All(Game.Faces("TienLen/Seat2/OnHandCardView"), face => Assert.Equal("back", face));
			// The view holds 13 card objects for the other seat even though every one shows a
			// back.
			Assert.Equal(13, Terminal.Find("TienLen/Seat2/OnHandCardView").GetComponent<OnhandCardController>().ListCard.Count);
			string begin = "TienLen/Seat" + SeatIndex(table, table.BeginUid);
			// Reads the timer of the player who begins twice, half a second apart; it must have
			// dropped and still be above zero.
			float left = Game.TurnTimer(begin);
			game.Wait(0.5f);
			Assert.InRange(Game.TurnTimer(begin), 0.01f, left - 0.01f);
			// A deal string that ends with its separator deals the same hand.
			MyHand().ClearOnHandCard();
			MyHand().DrawCard(Screen().CenterCard, string.Join("#", Hand(table)) + "#");
			game.Until(() => Game.Faces("TienLen/Seat1/OnHandCardView").Count() == 13 && !OnhandCardController.IsChiaBai);
		}
	}

	static int SeatIndex(Table table, int uid)
	{
		// Returns 0 when the uid's UI is not in ListPlayerUI, because IndexOf gives -1; otherwise
		// it returns the 1-based number used in the SeatN paths.
		UserModel player = Screen()._MatchManager.GetPlayerByUid(uid);
		return System.Array.IndexOf(Screen().ListPlayerUI, player.PlayerUI) + 1;
	}

	/// <summary>Sends an entry to me at the table, as the server pushes it.</summary>
	static void Push(Table table, JsonObject entry)
	{
		// The entry is wrapped in a one-item list, the form the session sends.
		table.SeatOf(BaseGameController.myPlayer.Uid).Session.Send(new List<JsonObject> { entry });
	}

	static List<int> Hand(Table table) { return table.SeatOf(BaseGameController.myPlayer.Uid).Hand; }
	static GameObject Card(int value) { return MyHand().ListCard.First(c => c.GetComponent<CardController>()._cardValue == value); }

	[Fact]
	public void PlayAndPassMoveCardsToTheTableAndSortAndDeselectWorkOnTheHand()
	{
		using (var game = new Game())
		{
			Table table = game.EnterTable(8, 0);
			Assert.Equal(BaseGameController.myPlayer.Uid, table.OwnerUid);
			StartAsOwner(game, table);

			game.Call("TienLen", "PlayTienLenController", "DanhAction");
			// Playing with nothing selected leaves all 13 cards in the server hand.
			game.Wait(0.5f);
			Assert.Equal(13, Hand(table).Count);
			// Rigs the three bots after this first attempt, so they can answer my card the way
			// PassWhenBeaten waits for.
			SetBotHands(table, new[] { 52, 41 }, new[] { 40, 3 }, new[] { 29 });

			// Server.Strength takes the zone, so the lowest card is judged by zone 8's order.
			int lowest = Hand(table).OrderBy(c => Server.Strength(8, c)).First();
			game.ClickCard("TienLen/Seat1/OnHandCardView", Card(lowest).transform);
			Assert.True(Card(lowest).GetComponent<CardController>().IsSelect);
			game.Call("TienLen", "PlayTienLenController", "DanhAction");
			game.Until(() => MyHand().ListCard.Count == 12);
			Assert.DoesNotContain(lowest, Hand(table));
			// Joins every screen line of the centre pile into one string, so the image tag is
			// found whichever line holds it.
			Assert.Contains("[image c" + lowest + "]", game.Screen.Split('\n').Where(l => l.StartsWith("TienLen/CenterPlayingCard")).Aggregate("", (a, b) => a + b));

			// Each ResortCardAction switches the order: the first call sorts by type and the
			// second by value, and each result must already be in sorted order.
			game.Call("TienLen", "PlayTienLenController", "ResortCardAction");
			var byType = MyHand().ListCard.Select(c => c.GetComponent<CardController>().GetCardByType()).ToList();
			Assert.Equal(byType.OrderBy(x => x), byType);
			game.Call("TienLen", "PlayTienLenController", "ResortCardAction");
			var byValue = MyHand().ListCard.Select(c => c.GetComponent<CardController>().GetCardByValue()).ToList();
			Assert.Equal(byValue.OrderBy(x => x), byValue);

			MyHand().ListCard[0].GetComponent<CardController>().selectCard();
			game.Call("TienLen", "PlayTienLenController", "BoChonAction");
			// After BoChonAction no card is left selected, so the selection string is empty.
			Assert.Equal("", MyHand().GetListCardSelect());

			PassWhenBeaten(game, table);
			Assert.Equal(5, Terminal.Find("TienLen/Seat1").GetComponent<IngamePlayerController>().mBetType);
		}
	}

	/// <summary>Gives the server's own players these hands (the second seat on).</summary>
	static void SetBotHands(Table table, params int[][] hands)
	{
		var bots = table.Seats.Where(x => x.Bot).ToList();
		// The i-th hand goes to the i-th bot in seat order. More hands than bots would throw, and
		// bots past the last hand keep the cards they have.
		for (int i = 0; i < hands.Length; i++) bots[i].Hand = hands[i].ToList();
	}

	static void PlayLowest(Game game, Table table)
	{
		// The wait below ends only once the server has taken the played card out of my hand.
		int lowest = Hand(table).OrderBy(c => Server.Rank(c)).First();
		game.ClickCard(Root() + "/Seat1/OnHandCardView", Card(lowest).transform);
		game.Call(Root(), Screen().GetType().Name, "DanhAction");
		game.Until(() => !Hand(table).Contains(lowest));
	}

	/// <summary>After the bots beat my card (K, then A of hearts) the turn is mine: I pass.</summary>
	static void PassWhenBeaten(Game game, Table table)
	{
		// Waits until a play holding card 40 is on the table and the turn has come back to me.
		game.Until(() => table.TurnUid == BaseGameController.myPlayer.Uid && table.LastPlay.Contains(40));
		game.Wait(0.5f);
		game.Call(Root(), Screen().GetType().Name, "BoLuotAction");
		// The pass shows up as a bet-type image on my seat.
		game.Until(() => game.Screen.Contains(Root() + "/Seat1/ImgBetType(Clone)"));
	}

	[Fact]
	public void ATurnWithAnotherHandCountAsksForMyHandAgain()
	{
		using (var game = new Game())
		{
			Table table = game.EnterTable(8, 0);
			StartAsOwner(game, table);
			SetBotHands(table, new[] { 52, 41 }, new[] { 40, 3 }, new[] { 29 });
			PlayLowest(game, table);
			// Removes two cards from the server's hand without the client knowing: 13 - 1 played -
			// 2 = 10, so my next turn must bring the client to 10 faces that match the server.
			Hand(table).RemoveRange(0, 2);
			game.Until(() => table.TurnUid == BaseGameController.myPlayer.Uid);
			game.Until(() => Game.Faces("TienLen/Seat1/OnHandCardView").Count() == 10 && !OnhandCardController.IsChiaBai);
			Assert.Equal(Hand(table).Select(c => "c" + c).OrderBy(x => x), Game.Faces("TienLen/Seat1/OnHandCardView").OrderBy(x => x));
		}
	}

	[Fact]
	public void MatchEndShowsRanksAndMoneyPassesOwnershipAndResetsTheTable()
	{
		using (var game = new Game())
		{
			Table table = game.EnterTable(8, 0);
			StartAsOwner(game, table);
			var bots = table.Seats.Where(x => x.Bot).ToList();
			// Each bot holds a single card, so the match ends after my play with me still holding
			// 12 cards.
			SetBotHands(table, new[] { 15 }, new[] { 2 }, new[] { 28 });
			PlayLowest(game, table);
			game.Until(() => !table.Playing);
			// 100000 - 3 × 100 = 99700.
			game.Until(() => BaseGameController.myPlayer.Money == 100000 - 3 * 100);
			string screen = game.Screen;
			Assert.Contains("TienLen/Seat1/TxtWinMoney(Clone) \"-300\"", screen);
			Assert.Contains("TienLen/Seat1/Cong(Clone)", screen);
			// Ownership passes to the first bot in seat order, and my player's Owner flag clears.
			game.Until(() => Screen()._MatchManager.OwnerID == bots[0].Account.Uid && !BaseGameController.myPlayer.Owner);
			game.Until(() => game.Screen.Contains("\"Bạn đã mất quyền chủ bàn.\""));
			// Six seconds after the end the table is reset and my hand view is empty.
			game.Wait(6);
			Assert.Empty(MyHand().ListCard);

			// An end whose results name a player who has left the table.
			Account gone = game.Server.CreateAccount("user:gone", "gone", "x");
			// The end lists the gone player first with -100 and me with +100; only my +100 has to
			// show.
			Push(table, new JsonObject { ["mid"] = 1114, ["code"] = 1, ["uidWin"] = BaseGameController.myPlayer.Uid, ["perfectType"] = -1, ["results"] = new JsonArray(
				new JsonObject { ["uid"] = gone.Uid, ["cards"] = "", ["money"] = -100 },
				new JsonObject { ["uid"] = BaseGameController.myPlayer.Uid, ["cards"] = "", ["money"] = 100 }) });
			game.Until(() => game.Screen.Contains("TienLen/Seat1/TxtWinMoney(Clone) \"+100\""));
		}
	}

	[Fact]
	public void SamCallShowsWhoCalledAndARefusalByAllStartsThePlay()
	{
		using (var game = new Game())
		{
			Table table = game.EnterTable(12, 0);
			StartAsOwner(game, table);
			game.Call("SamLoc", "SamLocController", "BaoSamAction");
			game.Until(() => game.Text("SamLoc/TxtBaoSam") == "Người chơi demo đã báo sâm");
			Assert.Equal(BaseGameController.myPlayer.Uid, table.SamCallUid);

			// A Sam call and a pass by a player who has left the table, then an end that names him.
			int gone = game.Server.CreateAccount("user:gone", "gone", "x").Uid;
			Push(table, new JsonObject { ["mid"] = 1104, ["code"] = 1, ["callSam"] = true, ["currID"] = gone, ["nextId"] = gone });
			Push(table, new JsonObject { ["mid"] = 1104, ["code"] = 1, ["isGiveUp"] = true, ["currID"] = gone, ["nextId"] = BaseGameController.myPlayer.Uid });
			Push(table, new JsonObject { ["mid"] = 1114, ["code"] = 1, ["uidWin"] = BaseGameController.myPlayer.Uid, ["perfectType"] = -1, ["results"] = new JsonArray(
				new JsonObject { ["uid"] = gone, ["cards"] = "", ["money"] = -100 },
				new JsonObject { ["uid"] = BaseGameController.myPlayer.Uid, ["cards"] = "", ["money"] = 100 }) });
			game.Until(() => game.Screen.Contains("SamLoc/Seat1/TxtWinMoney(Clone) \"+100\""));
			// No exception may be raised while handling entries about a player who has no seat.
			Assert.Empty(Engine.Exceptions);
		}
		// A second game on a fresh table checks the refusal.
		using (var game = new Game())
		{
			Table table = game.EnterTable(12, 0);
			StartAsOwner(game, table);
			game.Call("SamLoc", "SamLocController", "HuySamAction");
			// Refusing ends the Sam phase with no caller, and play starts from me as the owner.
			game.Until(() => !table.SamPhase);
			game.Until(() => game.Screen.Contains("\"Hủy sâm\""));
			Assert.Equal(0, table.SamCallUid);
			Assert.Equal(BaseGameController.myPlayer.Uid, table.TurnUid);
		}
	}

	[Fact]
	public void ChatMessagesQuickPhrasesAndEmojisComeBackAsRowsAndBubbles()
	{
		using (var game = new Game())
		{
			game.EnterTable(7, 3);
			game.Type("TienLen/PopupChatInGame/_txtChat", "xin chào");
			game.Call("TienLen/PopupChatInGame", "ChatInGameController", "SendChatAction");
			// The message comes back both as a ChatText bubble and as a row in the chat list that
			// carries my name.
			game.Until(() => game.Screen.Contains("/ChatText \"xin chào\""));
			Assert.Contains("TienLen/PopupChatInGame/ListChat/RoomChatItem(Clone)/MsgChat \"xin chào\"", game.Screen);
			Assert.Contains("TienLen/PopupChatInGame/ListChat/RoomChatItem(Clone)/UserName \"demo: \"", game.Screen);

			var phrase = new GameObject("Phrase").AddComponent<Text>();
			phrase.text = "Nhanh lên nào";
			// ChatNhanh is called while this Text is selected in the event system, and its phrase
			// must come back as a bubble.
			UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(phrase.gameObject);
			Terminal.Find("TienLen/PopupChatInGame").GetComponent<ChatInGameController>().ChatNhanh();
			game.Until(() => game.Screen.Contains("/ChatText \"Nhanh lên nào\""));

			game.Call("TienLen/PopupChatInGame", "ChatInGameController", "ChatEmojiAction", "3");
			game.Until(() => game.Screen.Contains("ChatEmojiItem(Clone) [image emoticon3]"));

			// A long message: its reply takes more than one socket read.
			string text = string.Concat(Enumerable.Range(0, 250).Select(i => System.Guid.NewGuid().ToString("N")));
			game.Type("TienLen/PopupChatInGame/_txtChat", text);
			game.Call("TienLen/PopupChatInGame", "ChatInGameController", "SendChatAction");
			game.Until(() => game.Screen.Contains("/MsgChat \"" + text + "\""));
		}
	}

	[Fact]
	public void TappingASeatOpensItsProfileAndTheOwnerKicksThePlayerOut()
	{
		using (var game = new Game())
		{
			Table table = game.EnterTable(8, 0);
			// The first bot in seat order is expected to sit at Seat2.
			Seat bot = table.Seats.First(x => x.Bot);
			game.Call("TienLen/Seat2", "IngamePlayerController", "SelectPlayer");
			game.Until(() => game.Screen.Contains("PopupUserProfile(Clone)/Dialog/UserName \"" + bot.Account.UserName + "\""));
			Assert.Contains("PopupUserProfile(Clone)/Dialog/btnKick", game.Screen);
			game.Call("PopupUserProfile(Clone)/Dialog", "ProfileCompoment", "KickPlayer");
			// Waits until the bot's name is gone from the whole screen, then checks that the
			// server seat and Seat2's money and user UI are cleared.
			game.Until(() => !game.Screen.Contains(bot.Account.UserName));
			Assert.Null(table.SeatOf(bot.Account.Uid));
			Assert.DoesNotContain("TienLen/Seat2/Money \"", game.Screen);
			Assert.DoesNotContain("TienLen/Seat2/UserUI", game.Screen);

			Account bob = game.Server.CreateAccount("user:bob", "bob", "x");
			// Bob's join lasts for the using block, and during that block Seat2 must show him.
			using (game.JoinAs(bob, table))
				game.Until(() => game.Screen.Contains("TienLen/Seat2/UserName \"bob\""));
		}
	}

	[Fact]
	public void ATopUpIsShownAndLeavingTheTableReturnsToTheListWithTheMoneyFromTheReply()
	{
		using (var game = new Game())
		{
			Table table = game.EnterTable(7, 3);
			Account demo = game.Server.FindAccount("user:demo");
			// A payment's push (99: "5" the new cash, "6" the amount), as the server sends it.
			lock (game.Server)
			{
				// Raising the balance and pushing the entry both run under one lock on
				// game.Server, so any code that locks the same object sees the two together.
				demo.Money += 23400;
				// 100000 + 23400 = 123400 is sent as the new cash.
				Push(table, new JsonObject { ["mid"] = 99, ["code"] = 1, ["5"] = demo.Money, ["6"] = 23400 });
			}
			game.UntilNotification("Bạn đã nạp 23.4KXu thành công. Số dư hiện tại là 123.4KXu");
			Assert.Equal(123400, BaseGameController.myPlayer.Money);
			game.Call("TienLen", "PlayTienLenController", "InGameAction", "6");
			game.Wait(0.5f);
			foreach (string toggle in new[] { "_swBgMusic", "_swSound", "_swVibrate", "_swInvited" })
				Assert.Contains("PopupSetting(Clone)/Dialog/" + toggle + " [on]", game.Screen);
			game.Click("PopupSetting(Clone)/Dialog/_swSound");
			// Turning sound off must store 0 in InGameSound; with nothing stored, the default of 1
			// would fail this check.
			Assert.Equal(0, PlayerPrefs.GetInt("InGameSound", 1));
			game.Click("PopupSetting(Clone)/Dialog/btnClose");
			game.Wait(0.5f);
			Assert.DoesNotContain("PopupSetting(Clone)", game.Screen);
			game.Call("TienLen", "PlayTienLenController", "BackAction");
			game.Click("Popup(Clone)/Dialog/btn1");
			game.UntilScene("RoomScene");
			// The money after leaving is still the topped-up 123400, which the room shows as
			// 123.400.
			Assert.Equal(123400, BaseGameController.myPlayer.Money);
			Assert.Contains("RoomScene/PlayerUI/Money \"123.400\"", game.Screen);
		}
	}

	/// <summary>I close the program during a match: the server keeps my seat, and the next start's
	/// login lands back at the table with my hand as the server holds it, the others' cards face
	/// down and the turn where it is.</summary>
	[Fact]
	public void AMatchLeftByClosingTheProgramIsRejoinedAtTheNextStart()
	{
		using (var game = new Game())
		{
			Table table = game.EnterTable(7, 3);
			game.Call("TienLen", "PlayTienLenController", "ReadyAction");
			game.Until(() => table.Playing && Game.Faces("TienLen/Seat1/OnHandCardView").Count() == 13 && !OnhandCardController.IsChiaBai);
			int uid = BaseGameController.myPlayer.Uid;

			// game.Start relaunches the program while the server keeps my seat, so the login goes
			// straight back to the TienLen table.
			game.Start();
			game.UntilScene("TienLen");
			game.Until(() => Game.Faces("TienLen/Seat1/OnHandCardView").Count() == 13 && !OnhandCardController.IsChiaBai);
			Assert.Equal(table.SeatOf(uid).Hand.Select(c => "c" + c).OrderBy(x => x), Game.Faces("TienLen/Seat1/OnHandCardView").OrderBy(x => x));
			Assert.All(Game.Faces("TienLen/Seat2/OnHandCardView"), face => Assert.Equal("back", face));
			// All four seats are still held, mine included.
			Assert.Equal(4, table.Seats.Count);
			// Either the turn has moved on or my play button is shown.
			game.Until(() => table.TurnUid != uid || game.Screen.Contains("TienLen/BtnDanh [button]"));
		}
	}
}
