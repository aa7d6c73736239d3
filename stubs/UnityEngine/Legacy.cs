// Stand-in for Unity's legacy networking (Network, MasterServer, HostData) and immediate-mode GUI
// (OnGUI, GUI.Button, GUI.Label, GUIStyle), in one process: a started server registers with the
// master server and is told OnServerInitialized; the host list returns what was registered;
// connecting tells OnConnectedToServer. GUI calls are recorded each frame so that a person can
// read the labels and press a button by its label (Press, for the next OnGUI).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class HostData
	{
		public string gameType;
		public string gameName;
		public string[] ip = { "127.0.0.1" };
		public int port;
	}

	public static class MasterServer
	{
		static readonly List<HostData> hosts = new List<HostData>();
		static string requested;
		internal static int lastPort;
		public static void RegisterHost(string gameTypeName, string gameName)
		{
			hosts.Add(new HostData { gameType = gameTypeName, gameName = gameName, port = lastPort });
		}
		public static void RequestHostList(string gameTypeName) { requested = gameTypeName; }
		public static HostData[] PollHostList() { return hosts.Where(h => h.gameType == requested).ToArray(); }
		internal static void Reset() { hosts.Clear(); requested = null; }
	}

	public static class Network
	{
		public static bool isServer { get; private set; }
		public static bool isClient { get; private set; }
		public static bool HavePublicAddress() { return false; }
		public static void InitializeServer(int connections, int listenPort, bool useNat)
		{
			isServer = true;
			MasterServer.lastPort = listenPort;
			Broadcast("OnServerInitialized");
		}
		public static void Connect(HostData host)
		{
			isClient = true;
			Broadcast("OnConnectedToServer");
		}
		public static void Disconnect() { isServer = isClient = false; }
		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
		{
			return Object.Instantiate(prefab, position, rotation);
		}
		static void Broadcast(string message)
		{
			foreach (GameObject g in Engine.AllObjects().Where(g => g.activeInHierarchy)) g.SendMessage(message);
		}
	}

	public class GUIStyleState { public Color textColor = Color.black; }

	public class GUIStyle
	{
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	public static class GUI
	{
		static readonly HashSet<string> pressed = new HashSet<string>();
		/// <summary>What OnGUI drew in the last frame: labels, and buttons as [label].</summary>
		public static readonly List<string> Drawn = new List<string>();
		/// <summary>Presses the button of this label at the next OnGUI (the stand-in's pointer).</summary>
		public static void Press(string label) { pressed.Add(label); }
		public static bool Button(Rect position, string text)
		{
			Drawn.Add("[" + text + "]");
			return pressed.Remove(text);
		}
		public static void Label(Rect position, string text) { Drawn.Add(text); }
		public static void Label(Rect position, string text, GUIStyle style) { Drawn.Add(text); }
		internal static void BeginFrame() { Drawn.Clear(); }
		internal static void EndFrame() { pressed.Clear(); }
	}
}
