using System.Linq;
using Example;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("game")]
public class TaiXiuTests
{
	/// <summary>From home into Tai Xiu: a round opens; my 1.000 on Tai joins the server's players'
	/// bets (Tai 1.000 + 3.000, Xiu 2.000), so the close returns a third of mine; 6-5-4 is Tai and
	/// pays the rest; my history lists the round, the chat carries my message; a triple shows the
	/// house's win on neither side; leaving returns home.</summary>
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
			game.Server.NextDice = "6#5#4";
			long start = BaseGameController.myPlayer.Money;

			game.Call("Tai Xiu", "TaiXiuController", "DatcuaAction", "1");
			game.Until(() => game.Text("Tai Xiu/BetTai") == "1K" && game.Text("Tai Xiu/TotalBetTai") == "5K");
			Assert.Equal(start - 1000, BaseGameController.myPlayer.Money);
			Assert.Contains("Tai Xiu/PotTai/BetArea/_ChipMove(Clone)", game.Screen);

			game.Until(() => game.Screen.Contains("\"Kết thúc đặt cược, nhà cái trả lại 600 Xu\""), 15);
			Assert.Equal(start - 400, BaseGameController.myPlayer.Money);
			game.Until(() => game.Screen.Contains("Tai Xiu/WinObject"), 15);
			Assert.Equal(start + 400, BaseGameController.myPlayer.Money);
			Assert.Equal(new[] { "dice6", "dice5", "dice4" }, Enumerable.Range(1, 3).Select(i => Terminal.Find("Tai Xiu/Dice" + i).GetComponent<Image>().sprite.name));
			Assert.Contains("Tai Xiu/WinTai", game.Screen);
			game.Until(() => game.Screen.Contains("Tai Xiu/HistoryList/ItemHistoryXD(Clone)"));

			game.Call("Tai Xiu", "TaiXiuController", "PopupAction", "2");
			game.Until(() => game.Screen.Contains("Tai Xiu/PopupHistory/ListHistory/HistoryItem(Clone)/Result \"6#5#4\""));
			Assert.Contains("HistoryItem(Clone)/PotMoney \"400\"", game.Screen);

			game.Type("Tai Xiu/PopupChat/_txtChat", "chào cả nhà");
			game.Call("Tai Xiu/PopupChat", "ChatInGameTaiXiuController", "SendChatAction");
			game.Until(() => game.Screen.Contains("\"chào cả nhà\""));

			var screen = Terminal.Find("Tai Xiu").GetComponent<TaiXiuController>();
			screen.pasterDataResponse(new System.Collections.Hashtable { ["mid"] = 103, ["code"] = 1, ["a"] = "3#3#3", ["b"] = 2, ["c"] = 0, ["5"] = BaseGameController.myPlayer.Money });
			game.Until(() => game.Screen.Contains("\"Bộ ba đồng nhất, nhà cái thắng.\""));
			Assert.DoesNotContain("Tai Xiu/WinXiu", game.Screen);

			game.Call("Tai Xiu", "TaiXiuController", "CloseAction");
			game.Click("Popup(Clone)/Dialog/btn1");
			game.UntilScene("HomeScene");
		}
	}
}
