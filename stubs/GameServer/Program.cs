// Stand-in for the game server as a console program: serves until it is stopped.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : Server.DefaultPort;
			using (var server = new Server(port))
			{
				server.Start();
				Console.WriteLine("Game server stand-in listening on 127.0.0.1:" + port);
				Thread.Sleep(Timeout.Infinite);
			}
		}
	}
}
