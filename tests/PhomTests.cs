/*
 * Plays Phom from the owner's seat at zone 4's first table. DealAsOwner stacks the deck so my ten
 * cards come first, opens the table, starts the deal and waits for my hand. The tests then act
 * through GamePhomAction, using code 0 to discard, 1 to eat, 3 to draw, 4 to lay, 5 for Ù and 6 to
 * send. Some tests rewrite the server's hands, deck or discard counts to fix what happens next,
 * and the checks read both the server's Table and the on-screen cards.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("game")]
public class PhomTests
{
	/// <summary>
	/// My stacked hand: the first test expects 1, 14, 27 and 9, 22, 35 to be marked as melds, and
	/// 5, 18, 11 and 50 to stay free.
	/// </summary>
	static readonly int[] Mine = { 1, 14, 27, 5, 18, 9, 22, 35, 11, 50 };

	const string MyCards = "Phom/Seat1/OnHandCardView";
	static OnhandCardController Hand(int seat) { return Terminal.Find("Phom/Seat" + seat + "/OnHandCardView").GetComponent<OnhandCardController>(); }
	/// <summary>
	/// Finds my card by value in the seat-1 hand; First throws if the card is no longer there.
	/// </summary>
	static PhomCardController Card(int value) { return Hand(1).ListCard.Select(c => c.GetComponent<PhomCardController>()).First(c => c._cardValue == value); }
	/// <summary>Whether an object under this path shows the card.</summary>
	static bool Shows(Game game, string path, int card)
	{
		// True when a screen line under the path ends with the card's image, so a child at any
		// depth below it counts.
		return game.Screen.Split('\n').Any(line => line.StartsWith(path) && line.EndsWith("[image c" + card + "]"));
	}

	static List<int> Server(Table t) { return t.SeatOf(BaseGameController.myPlayer.Uid).Hand; }

	/// <summary>Opens an empty Phom table as its owner and deals from a stacked deck, my ten cards
	/// first.</summary>
	static Table DealAsOwner(Game game, int[] mine = null)
	{
		mine = mine ?? Mine;
		// The rest of 1 to 52 follows in order, with my cards removed so none is dealt twice.
		game.Server.NextDeck = mine.Concat(Enumerable.Range(1, 52).Except(mine)).ToList();
		Table table = game.EnterTable(4, 0);
		game.Call("Phom", "PlayPhomController", "StartAction");
		// The dealing flag must be off as well as ten cards shown. The half-second wait then lets
		// the deal settle before the test acts.
		game.Until(() => Game.Faces(MyCards).Count() == 10 && !OnhandCardController.IsChiaBai);
		game.Wait(0.5f);
		return table;
	}

	[Fact]
	public void TheDealShowsMyHandTheOthersBacksTheDeckAndMyMelds()
	{
		using (var game = new Game())
		{
			Table table = DealAsOwner(game);
			Assert.Equal(Mine.Select(c => "c" + c).OrderBy(x => x), Game.Faces(MyCards).OrderBy(x => x));
			game.Until(() => Game.Faces("Phom/Seat2/OnHandCardView").Any());
			Assert.All(Game.Faces("Phom/Seat2/OnHandCardView"), face => Assert.Equal("back", face));
			Assert.Equal("15", game.Text("Phom/ImgBoBai/Count"));
			foreach (int meld in new[] { 1, 14, 27, 9, 22, 35 }) Assert.True(Card(meld).BoderRed.activeSelf);
			foreach (int free in new[] { 5, 18, 11, 50 }) Assert.False(Card(free).BoderRed.activeSelf);
		}
	}

	[Fact]
	public void DiscardLeavesTheHandForMyRowThenDrawAndEatAndSortWork()
	{
		using (var game = new Game())
		{
			Table table = DealAsOwner(game);
			var bots = table.Seats.Where(x => x.Bot).ToList();
			// Each bot keeps one known card and the deck's top three are fixed, so the coming
			// draws and discards are known. The test later waits for 31 to be the last discard on
			// my turn.
			bots[0].Hand = new List<int> { 2 };
			bots[1].Hand = new List<int> { 3 };
			bots[2].Hand = new List<int> { 31 };
			table.Phom.Deck[0] = 12;
			table.Phom.Deck[1] = 13;
			table.Phom.Deck[2] = 40;

			game.ClickCard(MyCards, Card(50));
			game.ClickCard(MyCards, Card(11));
			// Selecting 11 drops the earlier selection of 50, so only one card is chosen at a
			// time.
			Assert.False(Card(50).IsSelect);
			game.Call("Phom", "PlayPhomController", "GamePhomAction", "0");
			// The waits cover the server's hand, then the nine cards on screen, 11 in my played
			// row and the turn timer moving to seat 2.
			game.Until(() => !Server(table).Contains(11));
			game.Until(() => Hand(1).ListCard.Count == 9);
			game.Until(() => Shows(game, "Phom/Seat1/PhomPlayCardView/", 11));
			game.Until(() => game.Screen.Contains("Phom/Seat2/CycleProress/circularSilder"));

			game.Until(() => table.TurnUid == BaseGameController.myPlayer.Uid && table.Phom.LastDiscard == 31);
			game.Wait(0.5f);
			long before = BaseGameController.myPlayer.Money;
			game.Call("Phom", "PlayPhomController", "GamePhomAction", "1");
			game.Until(() => Hand(1).ListCard.Any(c => c.GetComponent<PhomCardController>()._cardValue == 31));
			Assert.True(Card(31).BoderBlue.activeSelf);
			Assert.False(Shows(game, "Phom/Seat4/PhomPlayCardView/", 31));
			// Eating 31 adds exactly the table's MinBet to my shown money.
			game.Until(() => game.Text("Phom/Seat1/Money") == MPHelper.FormatGameMoney(before + table.MinBet));

			game.Call("Phom", "PlayPhomController", "ResortCardAction");
			game.Wait(0.5f);
			var order = Hand(1).ListCard.Select(c => c.GetComponent<PhomCardController>()).ToList();
			Assert.Equal(order.OrderByDescending(c => c.IsPhom).Select(c => c._cardValue), order.Select(c => c._cardValue));
			// Sorting moves meld cards to the front, and at least the six dealt melds lead.
			Assert.True(order.TakeWhile(c => c.IsPhom).Count() >= 6);

			game.ClickCard(MyCards, Card(50));
			game.Call("Phom", "PlayPhomController", "GamePhomAction", "0");
			game.Until(() => table.TurnUid == BaseGameController.myPlayer.Uid && !table.Phom.Drawn, 20);
			game.Wait(0.5f);
			int deck = table.Phom.Deck.Count;
			game.Call("Phom", "PlayPhomController", "GamePhomAction", "3");
			game.Until(() => Hand(1).ListCard.Count == 10 && !OnhandCardController.IsChiaBai);
			// The deck count is shown in two digits, so 9 cards left reads 09.
			Assert.Equal((deck - 1).ToString("00"), game.Text("Phom/ImgBoBai/Count"));
		}
	}

	/// <summary>The fourth turn: the others have laid their melds; I draw the fourth ace; a first
	/// click in lay mode selects the melds; I lay through the confirm popup with nothing selected, send the two cards that extend the others'
	/// runs, and my last discard ends the match: ranks, revealed hands, money, then the reset.</summary>
	[Fact]
	public void LayThroughTheConfirmPopupSendAndTheLastDiscardEndsTheMatch()
	{
		using (var game = new Game())
		{
			Table table = DealAsOwner(game);
			int me = BaseGameController.myPlayer.Uid;
			// Under a lock on the server, discard counts become two for me and three for each
			// other seat, and a card in Seats[2]'s hand is replaced by 52.
			lock (game.Server)
			{
				foreach (Seat seat in table.Seats) table.Phom.Discards[seat.Account.Uid] = seat.Account.Uid == me ? 2 : 3;
				List<int> second = table.Seats[2].Hand;
				second[second.IndexOf(25)] = 52;
			}
			game.ClickCard(MyCards, Card(50));
			game.Call("Phom", "PlayPhomController", "GamePhomAction", "0");
			game.Until(() => table.TurnUid == me && table.Phom.Laid.Count == 3, 20);
			game.Until(() => Shows(game, "Phom/Seat2/PhomHaBaiCardView/Phom1/", 2));
			game.Wait(0.5f);
			game.Call("Phom", "PlayPhomController", "GamePhomAction", "3");
			game.Until(() => Hand(1).ListCard.Count == 10 && !OnhandCardController.IsChiaBai);
			game.Until(() => Terminal.Find("Phom/BtnHaBai").activeSelf);
			game.Wait(0.5f);
			// In lay mode this first click on a free card selects every meld card, 40 from the
			// draw included. Clicking each of them again clears the selection before laying.
			game.ClickCard(MyCards, Card(5));
			var selected = Hand(1).ListCard.Select(c => c.GetComponent<PhomCardController>()).Where(c => c.IsSelect).ToList();
			Assert.Equal(new[] { 1, 9, 14, 22, 27, 35, 40 }, selected.Select(c => (int)c._cardValue).OrderBy(c => c));
			foreach (PhomCardController card in selected) game.ClickCard(MyCards, card);
			game.Call("Phom", "PlayPhomController", "GamePhomAction", "4");
			// Laying with nothing selected brings a confirm popup; btn1 accepts it, and the melds
			// are laid anyway.
			game.Until(() => game.Screen.Contains("Popup(Clone)/Dialog/contentText \"Bạn chưa chọn quân bài để hạ phỏm"));
			game.Click("Popup(Clone)/Dialog/btn1");
			game.Until(() => Shows(game, "Phom/Seat1/PhomHaBaiCardView/Phom1/", 40) && Shows(game, "Phom/Seat1/PhomHaBaiCardView/Phom2/", 22));
			Assert.Equal(new[] { 5, 11, 18 }, Hand(1).ListCard.Select(c => (int)c.GetComponent<PhomCardController>()._cardValue).OrderBy(c => c));
			// Cards 5 and 18 come preselected as the ones the others' laid runs can take, and
			// action 6 sends them to seats 2 and 3.
			game.Until(() => Card(5).IsSelect && Card(18).IsSelect && !Card(11).IsSelect);
			game.Call("Phom", "PlayPhomController", "GamePhomAction", "6");
			game.Until(() => Shows(game, "Phom/Seat2/PhomHaBaiCardView/Phom1/", 5) && Shows(game, "Phom/Seat3/PhomHaBaiCardView/Phom1/", 18));
			Assert.Single(Hand(1).ListCard);

			long before = BaseGameController.myPlayer.Money;
			game.ClickCard(MyCards, Card(11));
			game.Call("Phom", "PlayPhomController", "GamePhomAction", "0");
			game.Until(() => Shows(game, "Phom/Seat1/PhomPlayCardView/", 11));
			// My last discard ends the match: rank images appear (Nhi and Bet on any seat), my
			// money rises and an opponent's hand turns face up.
			game.Until(() => game.Screen.Contains("Phom/Seat1/Nhat(Clone)") && game.Screen.Contains("/Nhi(Clone)") && game.Screen.Contains("/Bet(Clone)"));
			Assert.True(BaseGameController.myPlayer.Money > before);
			game.Until(() => game.Text("Phom/Seat1/Money") == MPHelper.FormatGameMoney(BaseGameController.myPlayer.Money));
			game.Until(() => Enumerable.Range(2, 3).Any(seat => Shows(game, "Phom/Seat" + seat + "/OnHandCardView/", 10)));
			Assert.DoesNotContain("\nPhom/BtnDanh", game.Screen);
			// Six seconds later the table has reset: the hands and my laid rows are gone.
			game.Wait(6);
			Assert.Empty(Hand(2).ListCard);
			Assert.DoesNotContain("Phom/Seat1/PhomHaBaiCardView/Phom1/", game.Screen);
		}
	}

	/// <summary>A dealt hand whose ten cards all but one lie in melds offers Ù; calling it ends the
	/// match at once with the Ù image and my melds laid.</summary>
	[Fact]
	public void UEndsTheMatchWithTheUImage()
	{
		using (var game = new Game())
		{
			// Three melds of three plus 50 leave one card outside the melds, which offers Ù.
			DealAsOwner(game, new[] { 1, 14, 27, 2, 15, 28, 3, 16, 29, 50 });
			game.Until(() => Terminal.Find("Phom/BtnU").activeSelf);
			long before = BaseGameController.myPlayer.Money;
			game.Call("Phom", "PlayPhomController", "GamePhomAction", "5");
			game.Until(() => game.Screen.Contains("Phom/Seat1/U(Clone)") && game.Screen.Contains("Phom/Seat2/Lose(Clone)"));
			Assert.True(Shows(game, "Phom/Seat1/PhomHaBaiCardView/Phom3/", 29));
			Assert.True(BaseGameController.myPlayer.Money > before);
		}
	}
}
