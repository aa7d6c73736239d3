// Stand-in for the game server: listens on TCP, speaks the client's framing (a request is a 2-byte
// big-endian length and {"req":[...]} JSON; a reply is a 2-byte length counting itself and the gzip
// of {"res":[...]}), and answers plain HTTP GETs (key=value query) on the same port with the same
// {"res":[...]} body. Each client's replies are written one at a time with a short pause between.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	public class Session
	{
		internal TcpClient client;
		internal readonly BlockingCollection<byte[]> outgoing = new BlockingCollection<byte[]>();
		public Account Account;
		public string Captcha;

		/// <summary>Queues one reply frame holding all the entries.</summary>
		public void Send(IList<JsonObject> entries)
		{
			if (entries.Count == 0) return;
			var res = new JsonArray();
			foreach (JsonObject e in entries) res.Add(e);
			byte[] body = Encoding.UTF8.GetBytes(new JsonObject { ["res"] = res }.ToJsonString());
			var gz = new MemoryStream();
			using (var zip = new GZipStream(gz, CompressionLevel.Optimal, true)) zip.Write(body, 0, body.Length);
			int len = (int)gz.Length + 2;
			var frame = new byte[len];
			frame[0] = (byte)(len >> 8);
			frame[1] = (byte)len;
			gz.ToArray().CopyTo(frame, 2);
			if (!outgoing.IsAddingCompleted) outgoing.Add(frame);
		}
	}

	public partial class Server : IDisposable
	{
		public const int DefaultPort = 6668;
		/// <summary>The pause between two writes to one client, so that each lands in its own read.</summary>
		public static int WritePauseMs = 100;
		public readonly int Port;
		readonly TcpListener listener;
		readonly List<Session> sessions = new List<Session>();
		volatile bool stopped;

		public Server(int port = DefaultPort)
		{
			Port = port;
			listener = new TcpListener(IPAddress.Loopback, port);
			SeedAccounts();
		}

		/// <summary>True when something already accepts connections on the port.</summary>
		public static bool IsListening(int port = DefaultPort)
		{
			try
			{
				using (var probe = new TcpClient())
				{
					probe.Connect(IPAddress.Loopback, port);
					return true;
				}
			}
			catch (SocketException) { return false; }
		}

		public void Start()
		{
			listener.Start();
			new Thread(AcceptLoop) { IsBackground = true, Name = "accept" }.Start();
		}

		public void Dispose()
		{
			stopped = true;
			listener.Stop();
			lock (sessions)
				foreach (Session s in sessions) Close(s);
		}

		void AcceptLoop()
		{
			while (!stopped)
			{
				TcpClient client;
				try { client = listener.AcceptTcpClient(); }
				catch (Exception) { return; }
				client.NoDelay = true;
				var session = new Session { client = client };
				lock (sessions) sessions.Add(session);
				new Thread(() => ReadLoop(session)) { IsBackground = true, Name = "read" }.Start();
				new Thread(() => WriteLoop(session)) { IsBackground = true, Name = "write" }.Start();
			}
		}

		static void Close(Session s)
		{
			s.outgoing.CompleteAdding();
			try { s.client.Close(); } catch (Exception) { }
		}

		void WriteLoop(Session s)
		{
			try
			{
				NetworkStream stream = s.client.GetStream();
				foreach (byte[] frame in s.outgoing.GetConsumingEnumerable())
				{
					stream.Write(frame, 0, frame.Length);
					Thread.Sleep(WritePauseMs);
				}
			}
			catch (Exception) { }
		}

		void ReadLoop(Session s)
		{
			try
			{
				NetworkStream stream = s.client.GetStream();
				byte[] head = ReadExactly(stream, 2);
				if (head[0] == 'G' && head[1] == 'E')
				{
					ServeHttp(s, stream, head);
					return;
				}
				while (!stopped)
				{
					int len = head[0] << 8 | head[1];
					string text = Encoding.UTF8.GetString(ReadExactly(stream, len));
					var req = JsonNode.Parse(text)?["req"] as JsonArray;
					var replies = new List<JsonObject>();
					lock (this)
						foreach (JsonNode r in req ?? new JsonArray())
							if (r is JsonObject o) replies.AddRange(Handle(s, o));
					s.Send(replies);
					head = ReadExactly(stream, 2);
				}
			}
			catch (Exception) { }
			finally
			{
				lock (sessions) sessions.Remove(s);
				lock (this)
				{
					if (s.Account != null && !KeepSeat(s) && (TableOf(s) != null || TaiXiu.People.Contains(s))) Quit(s, new JsonObject());
					s.Account = null;
				}
				Close(s);
			}
		}

		static byte[] ReadExactly(Stream stream, int count)
		{
			var buffer = new byte[count];
			int read = 0;
			while (read < count)
			{
				int n = stream.Read(buffer, read, count - read);
				if (n <= 0) throw new EndOfStreamException();
				read += n;
			}
			return buffer;
		}

		void ServeHttp(Session s, NetworkStream stream, byte[] head)
		{
			var request = new StringBuilder(Encoding.ASCII.GetString(head));
			while (!request.ToString().EndsWith("\r\n\r\n")) request.Append((char)ReadExactly(stream, 1)[0]);
			string target = request.ToString().Split(' ')[1];
			var query = new JsonObject();
			int q = target.IndexOf('?');
			if (q >= 0)
				foreach (string pair in target.Substring(q + 1).Split('&'))
				{
					int eq = pair.IndexOf('=');
					if (eq > 0) query[Uri.UnescapeDataString(pair.Substring(0, eq))] = Uri.UnescapeDataString(pair.Substring(eq + 1));
				}
			var res = new JsonArray();
			lock (this)
				foreach (JsonObject reply in Handle(s, query)) res.Add(reply);
			byte[] body = Encoding.UTF8.GetBytes(new JsonObject { ["res"] = res }.ToJsonString());
			byte[] header = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
			stream.Write(header, 0, header.Length);
			stream.Write(body, 0, body.Length);
		}
	}
}
