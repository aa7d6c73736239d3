// Stand-in for Unity's legacy networking (Network, MasterServer, HostData) and immediate-mode GUI
// (OnGUI, GUI.Button, GUI.Label, GUIStyle): a started server registers with the master server and
// is told OnServerInitialized; the master server's host list is a file in the temp folder, so a
// second program on this machine sees the hosts of the programs still running; connecting tells
// OnConnectedToServer. GUI calls are recorded each frame so that a person can read the labels and
// press a button by its label (Press, for the next OnGUI).
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class HostData
	{
		public string gameName;
	}

	public static class MasterServer
	{
		/// <summary>One host a line: the program's process id, the game type and the game name.</summary>
		static readonly string file = Path.Combine(Path.GetTempPath(), "unity-standin-hosts.txt");
		static readonly int me = Process.GetCurrentProcess().Id;
		static HostData[] polled = new HostData[0];

		public static void RegisterHost(string gameTypeName, string gameName)
		{
			File.AppendAllLines(file, new[] { me + "\t" + gameTypeName + "\t" + gameName });
		}
		public static void RequestHostList(string gameTypeName)
		{
			polled = Lines().Select(l => l.Split('\t')).Where(h => h[1] == gameTypeName)
				.Select(h => new HostData { gameName = h[2] }).ToArray();
		}
		public static HostData[] PollHostList() { return polled; }
		/// <summary>The registered hosts of the programs still running.</summary>
		static IEnumerable<string> Lines()
		{
			return (File.Exists(file) ? File.ReadAllLines(file) : new string[0]).Where(l =>
			{
				try { return !Process.GetProcessById(int.Parse(l.Split('\t')[0])).HasExited; }
				catch (System.ArgumentException) { return false; }
			}).ToList();
		}
		/// <summary>Drops this program's hosts and the polled list.</summary>
		internal static void Reset()
		{
			polled = new HostData[0];
			if (File.Exists(file)) File.WriteAllLines(file, Lines().Where(l => l.Split('\t')[0] != me.ToString()));
		}
	}

	public static class Network
	{
		public static bool isServer { get; private set; }
		public static bool isClient { get; private set; }
		public static bool HavePublicAddress() { return false; }
		public static void InitializeServer(int connections, int listenPort, bool useNat)
		{
			isServer = true;
			Broadcast("OnServerInitialized");
		}
		public static void Connect(HostData host)
		{
			isClient = true;
			Broadcast("OnConnectedToServer");
		}
		internal static void Disconnect() { isServer = isClient = false; }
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
