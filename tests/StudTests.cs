/*
 * Plays Lieng and Xi To rounds from a stacked deck. Deal orders the server's next deck, opens a
 * table in the given zone and starts it through the scene's own controller. Each test then checks
 * the faces each seat shows, plays my turns, and waits for the payout and the revealed hands.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("game")]
public class StudTests
{
	/// <summary>Opens an empty table of the game as its owner and deals from a stacked deck, my
	/// cards first.</summary>
	static Table Deal(Game game, int zone, params int[] deck)
	{
		// The cards not listed follow in order, so each of 1 to 52 appears once.
		game.Server.NextDeck = deck.Concat(Enumerable.Range(1, 52).Except(deck)).ToList();
		Table table = game.EnterTable(zone, 0);
		// The start action lives on a differently named controller in each scene, so the active
		// scene's name picks it.
		game.Call(Engine.ActiveScene, Engine.ActiveScene == "Lieng" ? "PlayLiengController" : "PlayXiToViewController", "StartAction");
		game.Until(() => table.Playing);
		return table;
	}

	[Fact]
	public void LiengDealsThreeCardsAndTheShowdownRevealsHandsAndPays()
	{
		using (var game = new Game())
		{
			Table table = Deal(game, 13, 1, 14, 27, 2, 16, 30);
			game.Until(() => Game.Faces("Lieng/Seat1/OnHandCardView").Count() == 3 && table.TurnUid == BaseGameController.myPlayer.Uid);
			Assert.Equal(new[] { "c1", "c14", "c27" }, Game.Faces("Lieng/Seat1/OnHandCardView").OrderBy(x => x));
			Assert.All(Game.Faces("Lieng/Seat2/OnHandCardView"), face => Assert.Equal("back", face));
			Assert.Equal("XEM BÀI", game.Text("Lieng/BtnXemBai"));
			game.Call("Lieng", "PlayLiengController", "ViewCardAction");
			game.Until(() => !table.Playing);
			// 100000 + 5 × 100 = 100500 is my balance after the win.
			game.Until(() => BaseGameController.myPlayer.Money == 100000 + 5 * 100);
			game.Until(() => game.Screen.Contains("Lieng/Seat1/Win(Clone)") && game.Screen.Contains("Lieng/Seat2/Lose(Clone)"));
			// Seats 2 to 6 are all searched, since the test does not fix which seat shows the
			// player holding 2, 16 and 30.
			game.Until(() => Enumerable.Range(2, 5).Any(seat => Game.Faces("Lieng/Seat" + seat + "/OnHandCardView").OrderBy(x => x).SequenceEqual(new[] { "c16", "c2", "c30" })));
		}
	}

	/// <summary>Xi To: the deal offers my two cards and opening one shows it to the others; I check
	/// each street's round; the cards dealt face up join the hands and the end reveals the hands
	/// with their hand type and pays me.</summary>
	[Fact]
	public void XiToOpensTheChosenCardAddsStreetsAndTheEndRevealsAndPays()
	{
		using (var game = new Game())
		{
			Table table = Deal(game, 2, 1, 14, 8, 21, 9, 22, 10, 23, 27, 11, 24, 37, 40, 12, 25, 38, 13, 26, 39, 52);
			game.Until(() => game.Screen.Contains("XiTo/SelectCard/SelectDialog/14 [image c14]"));
			game.Click("XiTo/SelectCard/SelectDialog/14");
			// Opening card 14 leaves my server hand as 1 then 14.
			game.Until(() => table.SeatOf(BaseGameController.myPlayer.Uid).Hand.SequenceEqual(new[] { 1, 14 }));
			// Each of seats 2 to 4 must show exactly one face-up card.
			game.Until(() => Enumerable.Range(2, 3).All(seat => Game.Faces("XiTo/Seat" + seat + "/OnHandCardView").Count(face => face != "back") == 1));
			while (table.Playing)
			{
				// For each street, waits up to 20 for my turn or the end, then checks, then waits
				// for the turn to leave me so the next pass of the loop does not act on the same
				// turn.
				game.Until(() => !table.Playing || table.TurnUid == BaseGameController.myPlayer.Uid, 20);
				if (!table.Playing) break;
				game.Wait(0.3f);
				game.Call("XiTo", "PlayXiToViewController", "ViewCardAction");
				game.Until(() => !table.Playing || table.TurnUid != BaseGameController.myPlayer.Uid);
			}
			game.Until(() => BaseGameController.myPlayer.Money == 100000 + 3 * 100);
			game.Until(() => game.Screen.Contains("XiTo/Seat1/Win(Clone)") && game.Screen.Contains("ImgCardType [image text_tu_quy]"));
			// In string order "c13" comes before "c14", so the five faces are compared in this
			// order.
			Assert.Equal(new[] { "c1", "c13", "c14", "c27", "c40" }, Game.Faces("XiTo/Seat1/OnHandCardView").OrderBy(x => x));
			game.Until(() => Enumerable.Range(2, 3).Any(seat => Game.Faces("XiTo/Seat" + seat + "/OnHandCardView").OrderBy(x => x).SequenceEqual(new[] { "c11", "c12", "c21", "c26", "c8" })));
		}
	}
}
