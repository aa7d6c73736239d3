using System.Linq;
using Example;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("game")]
public class TaiXiuTests
{
	/// <summary>From home into Tai Xiu: a round opens; my 3.000 on Xiu joins the server's players'
	/// bets (Tai 1.000 + 3.000, Xiu 2.000), so the close returns a fifth of mine; 1-2-3 is Xiu and
	/// pays the rest; my history lists the round with Xiu winning, the chat carries my message; the
	/// next round's triple shows the house's win on neither side; leaving returns home.</summary>
	[Fact]
	public void BetCloseRefundResultHistoryChatAndLeave()
	{
		using (var game = new Game(config => config.RoundSeconds = 4))
		{
			game.Login("demo", "123456");
			game.Call("HomeScene", "HomeController", "SelectGameID", "18");
			game.UntilScene("Tai Xiu");
			game.Until(() => game.Server.TaiXiu.Status == 2 && game.Text("Tai Xiu/TxtMatchStatus") == "Trận đấu đang diễn ra, mời đặt cược.");
			game.Until(() => game.Server.TaiXiu.Bets.Count == 3);
			game.Server.NextDice = "1#2#3";
			long start = BaseGameController.myPlayer.Money;

			game.Call("Tai Xiu", "TaiXiuController", "DatcuaAction", "-3");
			game.Until(() => game.Text("Tai Xiu/BetXiu") == "3K" && game.Text("Tai Xiu/TotalBetXiu") == "5K");
			Assert.Equal(start - 3000, BaseGameController.myPlayer.Money);
			Assert.Contains("Tai Xiu/PotXiu/BetArea/_ChipMove(Clone)", game.Screen);

			game.Until(() => game.Screen.Contains("\"Kết thúc đặt cược, nhà cái trả lại 600 Xu\""), 15);
			Assert.Equal(start - 2400, BaseGameController.myPlayer.Money);
			game.Until(() => game.Screen.Contains("Tai Xiu/WinObject"), 15);
			Assert.Equal(start + 2400, BaseGameController.myPlayer.Money);
			Assert.Equal(new[] { "dice1", "dice2", "dice3" }, Enumerable.Range(1, 3).Select(i => Terminal.Find("Tai Xiu/Dice" + i).GetComponent<Image>().sprite.name));
			Assert.Contains("Tai Xiu/WinXiu", game.Screen);
			game.Until(() => game.Screen.Contains("Tai Xiu/HistoryList/ItemHistoryXD(Clone) [image Dot_White]"));

			game.Call("Tai Xiu", "TaiXiuController", "PopupAction", "2");
			game.Until(() => game.Screen.Contains("Tai Xiu/PopupHistory/ListHistory/HistoryItem(Clone)/Result \"1#2#3\""));
			Assert.Contains("HistoryItem(Clone)/PotMoney \"2.4K\"", game.Screen);
			Assert.Contains("HistoryItem(Clone)/TxtPotVe \"Xỉu\"", game.Screen);

			game.Type("Tai Xiu/PopupChat/_txtChat", "chào cả nhà");
			game.Call("Tai Xiu/PopupChat", "ChatInGameTaiXiuController", "SendChatAction");
			game.Until(() => game.Screen.Contains("\"chào cả nhà\""));

			game.Server.NextDice = "3#3#3";
			game.Until(() => game.Screen.Contains("\"Bộ ba đồng nhất, nhà cái thắng.\""), 20);
			Assert.DoesNotContain("Tai Xiu/WinXiu", game.Screen);

			game.Call("Tai Xiu", "TaiXiuController", "CloseAction");
			game.Click("Popup(Clone)/Dialog/btn1");
			game.UntilScene("HomeScene");
		}
	}
}
