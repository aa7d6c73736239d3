/*
 * Plays Poker hands against the game server that Game runs. Deal stacks the server's next deck,
 * opens a table and waits for my first turn. Each test then calls controller actions by name and
 * polls both the server's Table and the screen dump until they agree. MyBet reads my chips on the
 * server and Hand reads a card view on screen.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("game")]
public class PokerTests
{
	static PokerOnhandCardController Hand(string path) { return Terminal.Find(path).GetComponent<PokerOnhandCardController>(); }

	/// <summary>Opens an empty Poker table as its owner and deals from a stacked deck: my two aces,
	/// the others' cards, then a board with the two other aces; waits until it is my turn.</summary>
	static Table Deal(Game game)
	{
		var deck = new List<int> { 1, 14, 2, 15, 3, 16, 4, 17, 6, 19, 7, 20, 27, 40, 5, 18, 33 };
		// Every card from 1 to 52 that is not already listed follows the stacked ones, so the deck
		// holds each card once and the listed cards come off first.
		game.Server.NextDeck = deck.Concat(Enumerable.Range(1, 52).Except(deck)).ToList();
		Table table = game.EnterTable(3, 0);
		game.Call("Poker", "PokerViewController", "StartAction");
		// Waits on the server's turn and on the button label together, so the actions below start
		// on a screen that shows the call of 100.
		game.Until(() => table.TurnUid == BaseGameController.myPlayer.Uid && game.Text("Poker/BtnXemBai") == "THEO 100");
		return table;
	}

	/// <summary>
	/// A player with no entry in the totals reads as 0.
	/// </summary>
	static long MyBet(Table table) { return table.Bets.Total.GetValueOrDefault(BaseGameController.myPlayer.Uid); }

	/// <summary>The raise popup's range is capped at fifty stakes over the call, in fifths: three
	/// steps up and one down raise by two fifths of 5000.</summary>
	[Fact]
	public void RaiseThroughThePopupCheckAllInAndTheShowdownPaysMe()
	{
		using (var game = new Game())
		{
			Table table = Deal(game);
			Assert.Equal(new[] { "c1", "c14" }, Game.Faces("Poker/Seat1/OnHandCardView").OrderBy(x => x));
			Assert.All(Game.Faces("Poker/Seat2/OnHandCardView"), face => Assert.Equal("back", face));

			game.Call("Poker", "PokerViewController", "ToAction");
			foreach (string step in new[] { "SelectBtnPlus", "SelectBtnPlus", "SelectBtnPlus", "SelectBtnMinus" })
				game.Call("Poker/ToPopUp", "BetCallController", step);
			game.Call("Poker", "PokerViewController", "CallPopupAction");
			// Three steps up and one down leave two fifths of 5000, which is 2000, and the 100
			// call brings it to 2100.
			game.Until(() => MyBet(table) == 2100);
			game.Until(() => game.Screen.Split('\n').Any(line => line.StartsWith("Poker/Seat1/ImgBetType") && line.EndsWith("[image icon_text_to]")));
			game.Until(() => game.Text("Poker/Seat1/Money") == MPHelper.FormatGameMoney(100000 - 2100));

			game.Until(() => Game.Faces("Poker/GeneralCard").Count() == 3 && table.TurnUid == BaseGameController.myPlayer.Uid);
			game.Until(() => game.Text("Poker/BtnXemBai") == "XEM BÀI");
			game.Call("Poker", "PokerViewController", "ViewCardAction");
			game.Until(() => Game.Faces("Poker/GeneralCard").Count() == 4 && table.TurnUid == BaseGameController.myPlayer.Uid);
			// The bet is still 2100 after the turn card, so the check put no chips in.
			Assert.Equal(2100, MyBet(table));

			game.Call("Poker", "PokerViewController", "ALlInAction");
			game.Until(() => !table.Playing);
			// 12600 + 89500 + 97900 sums to 200000, the balance the showdown must leave me with.
			long pot = 2100 * 6 + 17900 * 5 + 97900;
			game.Until(() => BaseGameController.myPlayer.Money == pot);
			game.Until(() => game.Screen.Contains("Poker/Seat1/Win(Clone)") && game.Screen.Contains("Poker/Seat2/Lose(Clone)"));
			Assert.Contains("Poker/Seat1/TypeCard [image text_tu_quy]", game.Screen);
			Assert.Contains("Poker/Seat2/TypeCard [image text_", game.Screen);
			// As strings "c15" sorts before "c2". Dropping the backs and taking two leaves the
			// revealed hole cards.
			Assert.Equal(new[] { "c15", "c2" }, Game.Faces("Poker/Seat2/OnHandCardView").OrderBy(x => x).Where(x => x != "back").Take(2));
			game.Wait(6);
			Assert.Empty(Hand("Poker/GeneralCard").ListCard);
		}
	}

	[Fact]
	public void FoldLosesTheHandAndLeavingReturnsToTheTableList()
	{
		using (var game = new Game())
		{
			Table table = Deal(game);
			game.Call("Poker", "PokerViewController", "UpboAction");
			game.Until(() => table.Bets.Folded.Contains(BaseGameController.myPlayer.Uid));
			game.Until(() => !table.Playing, 30);
			game.Until(() => game.Screen.Contains("Poker/Seat1/Lose(Clone)"));
			// The balance is still the starting 100000, so folding at the first call cost nothing.
			Assert.Equal(100000, BaseGameController.myPlayer.Money);
			game.Call("Poker", "PokerViewController", "BackAction");
			game.Click("Popup(Clone)/Dialog/btn1");
			game.UntilScene("RoomScene");
		}
	}
}
