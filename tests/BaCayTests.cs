using System.Collections.Generic;
using System.Linq;
using Example;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("game")]
public class BaCayTests
{
	static IEnumerable<string> Faces(int seat) { return Game.Faces("BaCay/Seat" + seat + "/OnHandCardView"); }

	/// <summary>The first hand chooses the dealer (the second seat's king); my cards stay face down
	/// until I call, then flip; the dealer's nine beats every player, so its seat shows the win-all
	/// icon, mine the loss with my points.</summary>
	static List<int> Stack(IEnumerable<int> choose, List<int> deal) { return choose.Concat(deal).Concat(Enumerable.Range(1, 52).Except(deal)).ToList(); }

	/// <summary>My nine cards of points from the deal, then the others' lower hands.</summary>
	static readonly List<int> Deal = new List<int> { 9, 10, 11, 1, 2, 3, 14, 15, 16, 27, 28, 29, 40, 41, 42, 4, 17, 30, 5, 18, 31, 6, 19, 32 };

	[Fact]
	public void ChooseDealerThenCallFlipsMyCardsAndTheDealerWinsAll()
	{
		using (var game = new Game())
		{
			var deal = Deal.Skip(3).Take(3).Concat(Deal.Take(3)).Concat(Deal.Skip(6)).ToList();
			game.Server.NextDeck = Stack(new[] { 1, 13, 2, 3, 4, 5, 6, 7 }, deal);
			Table table = game.EnterTable(1, 0);
			game.Call("BaCay", "BacayViewController", "StartAction");
			Seat dealer = table.Seats[1];
			game.Until(() => table.OwnerUid == dealer.Account.Uid && table.Bets != null);
			game.Until(() => Faces(1).Count() == 3 && game.Text("BaCay/MatchStatus") == "ĐẶT CƯỢC");
			Assert.All(Faces(1), face => Assert.Equal("back", face));

			game.Call("BaCay", "BacayViewController", "ViewCardAction");
			game.Until(() => Faces(1).OrderBy(x => x).SequenceEqual(new[] { "c1", "c2", "c3" }));
			game.Until(() => !table.Playing);
			game.Until(() => game.Text("BaCay/MatchStatus") == "KẾT QUẢ");
			Assert.Equal(100000 - 100, BaseGameController.myPlayer.Money);
			Assert.Equal("6", game.Text("BaCay/Seat1/Point"));
			Assert.Equal("-100", game.Text("BaCay/Seat1/MoneyWin"));
			Assert.Contains("BaCay/Seat1/EndGame/Win [image thua]", game.Screen);
			Assert.Contains("BaCay/Seat2/EndGame/Win [image ca_lang_sang_tien]", game.Screen);
			Assert.Equal("Chương 9 điểm", game.Text("BaCay/Message"));
		}
	}

	/// <summary>My king takes the dealer's seat; the others bet and my nine beats them all: my seat
	/// shows the win-all icon and my result panel the money won; in the next hand my nought loses to
	/// all; once the result has shown, leaving returns to the table list.</summary>
	[Fact]
	public void AsTheDealerIWinAllThenLoseAllAndLeave()
	{
		using (var game = new Game())
		{
			game.Server.NextDeck = Stack(new[] { 13, 1, 2, 3, 4, 5, 6, 7 }, Deal);
			Table table = game.EnterTable(1, 0);
			game.Call("BaCay", "BacayViewController", "StartAction");
			game.Until(() => table.MatchNum == 1 && !table.Playing);
			game.Until(() => game.Screen.Contains("BaCay/WinOwner/Money \"THẮNG 700"));
			Assert.Contains("BaCay/Seat1/EndGame/Win [image ca_lang_sang_tien]", game.Screen);
			Assert.Equal(100000 + 700, BaseGameController.myPlayer.Money);
			game.Wait(6);

			var lose = new List<int> { 10, 11, 12, 1, 14, 27, 2, 15, 28, 3, 16, 29, 4, 17, 30, 5, 18, 31, 6, 19, 32, 7, 20, 33 };
			game.Server.NextDeck = lose.Concat(Enumerable.Range(1, 52).Except(lose)).ToList();
			game.Call("BaCay", "BacayViewController", "StartAction");
			game.Until(() => table.MatchNum == 2 && !table.Playing);
			game.Until(() => game.Screen.Contains("BaCay/Seat1/EndGame/Win [image Icon_Phat-luong]"));
			game.Wait(6);
			game.Call("BaCay", "BacayViewController", "BackAction");
			game.Click("Popup(Clone)/Dialog/btn1");
			game.UntilScene("RoomScene");
		}
	}
}
