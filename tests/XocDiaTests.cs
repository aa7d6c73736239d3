using System.Linq;
using Example;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("game")]
public class XocDiaTests
{
	static long Mine(Table table, int pot) { return table.XocDia.Bets.TryGetValue(BaseGameController.myPlayer.Uid, out long[] bets) ? bets[pot] : 0; }

	/// <summary>Sits at a Xoc Dia table with three of the server's players (they bet on pots 1, 2
	/// and 3) and waits for the betting.</summary>
	static Table Sit(Game game, int zone = 17, int index = 0)
	{
		Table table = game.EnterTable(zone, 3, index);
		game.Until(() => game.Screen.Contains("ChatText \"Mời chọn cửa để đặt\""));
		return table;
	}

	/// <summary>A 300 chip on even, taken back; a 100 chip on odd, doubled; one white coin of four
	/// opens: odd wins 1:1, the pots and my money show it and the strip gains an odd mark.</summary>
	[Fact]
	public void BetTakeBackDoubleAndTheOpenBowlPaysTheWinningPots()
	{
		using (var game = new Game(config => config.RoundSeconds = 6))
		{
			Table table = Sit(game);
			game.Server.NextCoins = "0#1#0#0";
			long start = BaseGameController.myPlayer.Money;

			game.Call("XocDia/ChipViews", "ChipController", "setChip2", "true");
			game.Click("XocDia/BtnDatCuoc1");
			game.Until(() => game.Text("XocDia/Pot1/Playermoney") == "300");
			Assert.Equal(300, Mine(table, 1));
			game.Until(() => game.Text("XocDia/Seat1/Money") == MPHelper.FormatMoney(start - 300));
			Assert.Contains("XocDia/Pot1/BetArea/_ChipMove(Clone) [image chip2]", game.Screen);

			game.Call("XocDia", "PlayXocDiaViewController", "CancelBetAction");
			game.Until(() => game.Text("XocDia/Pot1/Playermoney") == "0" && game.Text("XocDia/Seat1/Money") == MPHelper.FormatMoney(start));
			Assert.Equal(0, Mine(table, 1));

			game.Call("XocDia/ChipViews", "ChipController", "setChip5", "true");
			Assert.DoesNotContain("XocDia/ChipViews/chipGreen/Selected", game.Screen);
			game.Call("XocDia/ChipViews", "ChipController", "setChip1", "true");
			Assert.DoesNotContain("XocDia/ChipViews/chipPurple/Selected", game.Screen);
			game.Click("XocDia/BtnDatCuoc2");
			game.Call("XocDia", "PlayXocDiaViewController", "DoubleBetAction");
			game.Until(() => Mine(table, 2) == 200 && game.Text("XocDia/Pot2/Playermoney") == "200");

			game.Until(() => game.Screen.Contains("XocDia/HistoryList/ItemHistoryXD(Clone)/ImgDot [image dot_green]"), 15);
			Assert.Equal(start + 200, BaseGameController.myPlayer.Money);
			Assert.Equal(new[] { "redDice", "BlackDice", "redDice", "redDice" },
				Enumerable.Range(1, 4).Select(i => Terminal.Find("XocDia/BatDiaView/Dice" + i).GetComponent<Image>().sprite.name));
			game.Until(() => game.Text("XocDia/Seat1/Money") == MPHelper.FormatMoney(start + 200));
		}
	}

	/// <summary>I take the dealer's seat; when bets close I sell the even pot and one of the
	/// server's players buys it; next round I balance the pots, then give the seat up and sit again.
	/// When one of the server's players takes the free seat and sells the even pot, I buy it and bank
	/// it: the server's 100 on even is lost to me when the bowl opens odd.</summary>
	[Fact]
	public void DealerSeatSellBalanceGiveUpAndBuyAPot()
	{
		using (var game = new Game(config => config.RoundSeconds = 3))
		{
			Table table = Sit(game);
			game.Call("XocDia", "PlayXocDiaViewController", "CallBossAction");
			game.Until(() => table.XocDia.DealerUid == BaseGameController.myPlayer.Uid);
			game.Until(() => game.Screen.Contains("XocDia/PlayerDealer/UserName \"demo\"") && !game.Screen.Contains("XocDia/Seat1/"));

			game.Until(() => table.XocDia.Status == 3 && Terminal.Find("XocDia/DealerActionUI").activeSelf, 10);
			game.Call("XocDia", "PlayXocDiaViewController", "DealerAction", "2");
			game.Until(() => game.Screen.Contains("đã mua cửa chẵn."));
			Assert.NotEqual(0, table.XocDia.BuyerUid);

			int round = table.XocDia.Round;
			game.Until(() => table.XocDia.Round > round && table.XocDia.Status == 3, 15);
			game.Call("XocDia", "PlayXocDiaViewController", "DealerAction", "1");
			game.Until(() => game.Screen.Contains("ChatText \"Nhà cái cân tất cả các cửa.\""));
			game.Until(() => table.XocDia.Status == 1);
			game.Call("XocDia", "PlayXocDiaViewController", "DealerAction", "-1");
			game.Until(() => game.Screen.Contains("XocDia/Seat1/UserName \"demo\""));

			long start = BaseGameController.myPlayer.Money;
			game.Until(() => game.Screen.Contains("XocDia/PlayerDealer/UserName \"Bot"), 15);
			game.Server.NextCoins = "0#1#0#0";
			game.Until(() => game.Screen.Contains("XocDia/PopupSellPot/SellDialog/contentText \"Nhà cái bán cửa chẵn 100"), 15);
			game.Click("XocDia/PopupSellPot/SellDialog/btn1");
			game.Until(() => game.Screen.Contains("\"demo đã mua cửa chẵn.\"") && !game.Screen.Contains("XocDia/PopupSellPot"));
			game.Until(() => game.Text("XocDia/Seat1/Money") == MPHelper.FormatMoney(start + 100), 15);
		}
	}

	/// <summary>At a Bau Cua table of 5.000 stakes, 5.000 on cua and on ca; a 150.000 chip is above
	/// my money and refused; the bowl opens on cua, cua, ga: the dice show them, the cua and ga
	/// pots light, cua pays twice and comes back, ca is lost.</summary>
	[Fact]
	public void BauCuaPaysABetOncePerDieOfItsFace()
	{
		using (var game = new Game(config => config.RoundSeconds = 4))
		{
			Sit(game, 10, 5);
			game.Server.NextCoins = "2#2#5";
			long start = BaseGameController.myPlayer.Money;
			game.Click("BauCua/BtnDatCuoc2");
			game.Click("BauCua/BtnDatCuoc4");
			game.Until(() => game.Text("BauCua/Pot2/Playermoney") == "5.000" && game.Text("BauCua/Pot4/Playermoney") == "5.000");
			game.Call("BauCua/ChipViews", "ChipController", "setChip4", "true");
			game.Click("BauCua/BtnDatCuoc1");
			game.Until(() => game.Screen.Contains("Bạn không đủ tiền để đặt cược."));

			game.Until(() => game.Screen.Contains("BauCua/HistoryList/ItemHistoryXD(Clone)"), 15);
			Assert.Equal(new[] { "cua", "cua", "ga" }, Enumerable.Range(1, 3).Select(i => Terminal.Find("BauCua/BauCuaView/Dice" + i).GetComponent<Image>().sprite.name));
			Assert.Equal(new[] { 2, 5 }, Enumerable.Range(1, 6).Where(pot => game.Screen.Contains("BauCua/Pot" + pot + "/ImageResult")));
			game.Until(() => game.Text("BauCua/Seat1/Money") == MPHelper.FormatMoney(start + 5000));
		}
	}
}
