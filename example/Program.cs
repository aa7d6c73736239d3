// The start program: does Unity's part. It starts the game server stand-in in this process unless
// one already listens, loads the first scene and runs frames in real time, while it reads commands
// from standard input (type, click, call, wait, show, quit) between frames.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			bool verbose = Array.IndexOf(args, "--verbose") >= 0;
			// Socket reads complete on the thread pool: enough threads keep each reply in its own read.
			ThreadPool.SetMinThreads(32, 32);
			UnityEngine.Debug.Sink = (type, msg) =>
			{
				if (verbose || type == LogType.Error || type == LogType.Exception) Console.Error.WriteLine(type + ": " + msg);
			};
			GameServer.Server server = null;
			if (Array.IndexOf(args, "--no-server") < 0 && !GameServer.Server.IsListening())
			{
				server = new GameServer.Server();
				server.Config.CashOut = Array.IndexOf(args, "--no-cashout") < 0;
				server.Start();
			}
			if (Array.IndexOf(args, "--offline") >= 0) Application.internetReachability = NetworkReachability.NotReachable;
			var lines = new BlockingCollection<string>();
			new Thread(() =>
			{
				string line;
				while ((line = Console.ReadLine()) != null) lines.Add(line);
				lines.CompleteAdding();
			}) { IsBackground = true }.Start();

			Scenes.Register();
			int scene = Array.IndexOf(args, "--scene");
			SceneManager.LoadScene(scene >= 0 ? args[scene + 1] : Scenes.First);
			var clock = Stopwatch.StartNew();
			double frames = 0;
			float waitUntil = 0;
			while (!Engine.QuitRequested)
			{
				if (Time.time >= waitUntil && lines.TryTake(out string line))
				{
					string[] words = line.Trim().Split(' ');
					try
					{
						if (words[0] == "quit") break;
						if (words[0] == "wait") waitUntil = Time.time + float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture);
						else Console.Write(Terminal.Run(line));
					}
					catch (Exception e) { Console.WriteLine("! " + e.Message); }
					continue;
				}
				if (Time.time >= waitUntil && lines.IsCompleted) break;
				Engine.Step();
				frames++;
				double ahead = frames * Engine.FrameStep * 1000 - clock.ElapsedMilliseconds;
				if (ahead > 0) Thread.Sleep((int)ahead);
			}
			server?.Dispose();
			return 0;
		}
	}
}
