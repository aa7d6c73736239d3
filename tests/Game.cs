// Test helper: starts the server stand-in in-process, boots the program through the start
// program's scene builders with PlayerPrefs in a temporary folder, and acts as a person would.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Example;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[CollectionDefinition("game", DisableParallelization = true)]
public class GameCollection { }

public sealed class Game : IDisposable
{
	public Server Server { get; private set; }
	readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N"));

	public Game(Action<ServerConfig> configure = null)
	{
		// Socket reads complete on the thread pool: enough threads keep each reply in its own read.
		ThreadPool.SetMinThreads(32, 32);
		PlayerPrefs.Folder = prefs;
		UnityEngine.Debug.Sink = (type, msg) => { if (Environment.GetEnvironmentVariable("GAME_LOG") != null) System.IO.File.AppendAllText(Environment.GetEnvironmentVariable("GAME_LOG"), type + ": " + msg + "\n"); };
		StartServer(configure);
		Start();
	}

	public void StartServer(Action<ServerConfig> configure = null)
	{
		Server = new Server();
		configure?.Invoke(Server.Config);
		Server.Start();
	}

	public void StopServer() { Server.Dispose(); }

	/// <summary>A fresh start of the app: only what PlayerPrefs keeps survives.</summary>
	public void Start()
	{
		Shutdown();
		Scenes.Register();
		SceneManager.LoadScene(Scenes.First);
	}

	void Shutdown()
	{
		UDPConnection.getInstance().disconnectServer();
		typeof(UDPConnection).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Engine.Reset();
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		BaseGameController.appConfig = AppConfig.LoadAppConfig();
		BaseGameController.myPlayer = null;
		BaseGameController.topController = null;
		BaseGameController.MusicBg = null;
		BaseGameController.popupLoading = null;
		GlobalData.ListRespone.Clear();
		Facebook.Unity.FB.LogOut();
	}

	/// <summary>Runs frames until the condition holds; frames are game time, replies take real time.</summary>
	public void Until(Func<bool> condition, double seconds = 10)
	{
		var clock = Stopwatch.StartNew();
		while (!condition())
		{
			if (clock.Elapsed.TotalSeconds > seconds) throw new TimeoutException("Timed out; screen:\n" + Terminal.Show());
			Engine.Step();
			Thread.Sleep(1);
		}
	}

	public void UntilScene(string scene) { Until(() => Engine.ActiveScene == scene && BaseGameController.topController != null); }

	/// <summary>Waits this many seconds of game time.</summary>
	public void Wait(float seconds)
	{
		float end = UnityEngine.Time.time + seconds;
		while (UnityEngine.Time.time < end)
		{
			Engine.Step();
			Thread.Sleep(1);
		}
	}

	public string Screen { get { return Terminal.Show(); } }
	public void Type(string path, string text) { Terminal.Type(path, text); }
	public void Click(string path) { Terminal.Click(path); }
	public void Call(string path, string component, string method, params string[] args) { Terminal.Call(path, component, method, args); }
	/// <summary>Clicks a card of the hand at this path by its place among the hand's cards, as a person does.</summary>
	public void ClickCard(string hand, Component card)
	{
		var cards = Terminal.Find(hand).transform.Cast<Transform>().Where(t => t.gameObject.activeInHierarchy && t.name == card.name).ToList();
		Click(hand + "/" + card.name + "[" + cards.IndexOf(card.transform) + "]");
	}
	public string Text(string path) { return Terminal.Find(path).GetComponent<Text>().text; }
	/// <summary>The faces of the cards that the hand at this path shows ("c14", "back").</summary>
	public static System.Collections.Generic.IEnumerable<string> Faces(string path)
	{
		return Terminal.Find(path).transform.Cast<Transform>().Where(t => t.gameObject.activeInHierarchy && t.GetComponent<CardController>() != null && t.GetComponent<Image>().sprite != null).Select(t => t.GetComponent<Image>().sprite.name);
	}

	/// <summary>What is left of the turn timer of the seat at this path (its fill, 1 down to 0).</summary>
	public static float TurnTimer(string seat) { return Terminal.Find(seat + "/CycleProress").GetComponent<TweenFillAmount>().value; }

	/// <summary>Another person's device: logs in and joins the table with the client's request frame.</summary>
	public TcpClient JoinAs(Account account, Table table)
	{
		var client = new TcpClient("game-server.example", Server.Port);
		byte[] body = System.Text.Encoding.UTF8.GetBytes("{\"req\":[{\"mid\":1000,\"channel\":\"0\",\"username\":\"" + account.UserName + "\",\"password\":\"" + account.Password
			+ "\"},{\"mid\":1105,\"match_id\":\"" + table.Id + "\",\"zone_id\":\"" + table.Zone + "\"}]}");
		client.GetStream().Write(new[] { (byte)(body.Length >> 8), (byte)body.Length }.Concat(body).ToArray());
		return client;
	}

	/// <summary>The text of the newest notification popup on the screen.</summary>
	public string Notification()
	{
		GameObject popup = Engine.Roots().LastOrDefault(r => r.name == "NotificationOutGame(Clone)" && r.activeInHierarchy);
		return popup == null ? null : popup.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().contentText.text;
	}

	public void UntilNotification(string text) { Until(() => Notification() == text); }

	/// <summary>Logs in with the login form, as a person types and presses the button.</summary>
	public void Login(string user, string pass)
	{
		UntilScene("LoginScene");
		Type("LoginScene/TxtUserName", user);
		Type("LoginScene/TxtPass", pass);
		Call("LoginScene", "LoginController", "LoginAction");
		UntilScene("HomeScene");
	}

	/// <summary>Logs in, opens the game's table list and joins its first table, which has this
	/// many of the server's own players (none: I open it as owner); waits until all seats are taken
	/// (at Xoc Dia, until I sit).</summary>
	public Table EnterTable(int zone, int bots, int index = 0)
	{
		Table table = Server.TablesOf(zone, 1)[index];
		table.Players = bots;
		Login("demo", "123456");
		Call("HomeScene", "HomeController", "SelectGameID", zone.ToString());
		UntilScene("RoomScene");
		Until(() => Terminal.Find("RoomScene/ListMatchUI").transform.childCount > 0);
		Click("RoomScene/ListMatchUI/" + table.Id);
		string scene = MPHelper.getNameScenePlay(zone);
		UntilScene(scene);
		Until(() => table.Seats.Count == (Server.IsXocDia(zone) ? bots + 1 : table.Capacity) && Screen.Contains(scene + "/Seat4/UserName \"Bot"));
		return table;
	}

	public void Dispose()
	{
		Shutdown();
		Server.Dispose();
		try { Directory.Delete(prefs, true); } catch (IOException) { }
	}
}
