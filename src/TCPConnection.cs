/*
 * Keeps one lazily created TCP connection to a game server and exchanges JSON with it in
 * length-prefixed frames. getInstance builds the object and starts an asynchronous connect. On
 * success the callback marks it connected and starts a background sender thread and a receiver
 * thread. Callers queue requests through sendRequest under a lock, and the sender drains the queue
 * and writes each batch as one frame. The receiver reads one frame at a time, unzips it when
 * flagged, and hands each element of its "res" array to the game controller. Connect and send
 * failures clear the shared instance so the next getInstance builds a fresh connection.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Collections;
using UnityEngine;
using System.Threading;

public class TCPConnection
{
	public const int NOT_CONNECTED = 0;
	public const int CONNECTING = 1;
	public const int CONNECTED = 2;
	public const int DIS_CONNECTED = 3;
	public const int MAX_DATA_SIZE = 2048;
	private const string EXPIRED_MSG = "{\"res\":[{\"0\":100, \"1\":0, \"2\":\"Ket noi da qua han.Vui long ket noi lai!\"}]}";
	/// <summary>
	/// Guards queueData, which sendRequest callers and the sender thread share.
	/// </summary>
	private readonly object _locker = new object ();
	protected static TCPConnection instance;
	protected BaseGameController gameController;
	private System.Net.IPEndPoint remoteEndPoint;
	private System.Net.IPEndPoint receiveEndPoint;
	public bool socketReady;
	private System.Threading.Thread receiveThread;
	private System.Threading.Thread senderThread;
	public Socket mSocket;
	/// <summary>
	/// Ends both worker loops once true; nothing here sets it back to false, so a closed object's
	/// loops stay stopped.
	/// </summary>
	private bool mustClose = false;
	/// <summary>
	/// Starts at 0 (NOT_CONNECTED); both workers idle until the connect callback sets CONNECTED.
	/// </summary>
	private int mStatus;
	public string myHost = "192.168.1.103";
	public ushort myPort = 6668;
	/// <summary>
	/// Milliseconds allowed for one framed send or receive.
	/// </summary>
	private int myTimeOut = 5000;
	List<JSONObject> queueData = new List<JSONObject> ();

	public TCPConnection ()
	{
	}

	public void setGameController (BaseGameController gameControllers)
	{
		this.gameController = gameControllers;
	}

	public BaseGameController getGameController ()
	{
		return gameController;
	}

	/// <summary>
	/// Returns before the connection finishes; socketReady becomes true only in the callback. If
	/// setupSocket fails synchronously it nulls the static field, so this call returns null.
	/// </summary>
	public static TCPConnection getInstance ()
	{
		if (instance == null) {
			instance = new TCPConnection ();
			instance.setupSocket ();
		}
		return instance;
	}

	/// <summary>
	/// Aborts the workers before closing the socket. It does not reset instance, so getInstance
	/// keeps returning this closed object.
	/// </summary>
	public void disconnectServer ()
	{
		if (senderThread != null) {
			senderThread.Abort ();
		}
		if (receiveThread != null) {
			receiveThread.Abort ();
		}
		socketReady = false;
		mustClose = true;
		if (mSocket != null) {
			mSocket.Close ();
			mSocket = null;
		}
	}

	public void setupSocket ()
	{
		try {
			// The DNS lookup can throw; the first resolved address is used.
			remoteEndPoint = SYSAZAClientUtil.GetIPEndPointFromHostName (myHost, myPort, false);
			mSocket = new Socket (AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			SocketAsyncEventArgs args = new SocketAsyncEventArgs ();
			args.RemoteEndPoint = remoteEndPoint;
			args.UserToken = mSocket;
			args.Completed += onSocket_Connected;
			mSocket.ConnectAsync (args);
		} catch (System.Exception ex) {
			Debug.Log ("Socket error:" + ex.Message);
			TCPConnection.instance = null;
		}
	}

	private void onSocket_Connected (object sender, SocketAsyncEventArgs e)
	{
		Debug.Log ("onSocket_Connected:");
		if (e.SocketError != SocketError.Success) {
			Debug.Log ("Socket error:" + e.SocketError);
			TCPConnection.instance = null;
			return;
		}
		// Set before the threads start so their loops act at once; older workers are aborted and
		// replaced.
		this.mStatus = TCPConnection.CONNECTED;
		if (senderThread != null) {
			senderThread.Abort ();
		}
		senderThread = new Thread (new ThreadStart (this.SendData));
		senderThread.IsBackground = true;
		senderThread.Priority = ThreadPriority.AboveNormal;
		senderThread.Start ();
		if (receiveThread != null) {
			receiveThread.Abort ();
		}
		receiveThread = new Thread (new ThreadStart (this.ReceiveData));
		receiveThread.IsBackground = true;
		receiveThread.Priority = ThreadPriority.AboveNormal;
		receiveThread.Start ();
		connectToserver (true);
	}

	/// <summary>
	/// Batches every request queued since the last pass into one frame. Example: queued {"a":1} and
	/// {"b":2} are sent as {"req":[{"a":1},{"b":2}]}.
	/// </summary>
	private void SendData ()
	{
		while (!this.mustClose) {
			if (mStatus == TCPConnection.CONNECTED) {
				JSONObject bundle = new JSONObject(JSONObject.Type.ARRAY);
				List<JSONObject> tQueueData = new List<JSONObject>();
				// Copies and clears under the lock, then sends outside it, so sendRequest callers
				// are not blocked by network I/O.
				lock (_locker) {
					tQueueData.AddRange(this.queueData);
					this.queueData.Clear();
				}
				if (tQueueData.Count == 0) {
					continue;
				}
				foreach (JSONObject req in tQueueData) {
					bundle.Add(req);
				}
				JSONObject jrq = new JSONObject(JSONObject.Type.OBJECT);
				jrq.AddField("req", bundle);
				string data = jrq.ToString();
				MPHelper.DebugLog("send data : " + data);
				byte[] pack = SYSAZAClientUtil.packRequest (data);
				sendataToServer (pack);
				// The pause lets more requests pile up into the next batch.
				Thread.Sleep(50);
			}
		}
	}

	/// <summary>
	/// On failure it marks the connection disconnected, stops both loops, closes the socket, clears
	/// instance and returns false.
	/// </summary>
	private bool sendataToServer(byte[] data)
	{
		bool result;
		try {
			SYSAZAClientUtil.SendData (this.mSocket, data, 0, data.Length, this.myTimeOut);
			result = true;
		} catch (System.Exception ex) {
			Debug.LogError ("send data ex :" + ex.ToString ());
			this.mStatus = TCPConnection.DIS_CONNECTED;
			this.mustClose = true;
			this.mSocket.Close ();
			TCPConnection.instance = null;
			result = false;
		}
		return result;
	}

	bool SocketConnected(Socket s){
		bool part1 = s.Poll(1000, SelectMode.SelectRead);
		bool part2 = (s.Available == 0);
		
		if (part1 && part2)
			return false;
		else
			return true;
	}

	/// <summary>
	/// While not connected the request stays queued and goes out with the first batch after
	/// connecting.
	/// </summary>
	public void sendRequest (JSONObject theLine)
	{
		lock (_locker) {
			this.queueData.Add (theLine);
		}
	}

	private void ReceiveData ()
	{
		while (!this.mustClose) {
			if (this.mStatus != TCPConnection.CONNECTED) {
				continue;
			}
			try {
				byte[] res = new byte[2048];
				int tRevCount = SYSAZAClientUtil.ReceiveData (this.mSocket, res, 0, res.Length, this.myTimeOut);
				// A frame needs the 3-byte header plus the zip flag, so a length-0 frame (3 bytes)
				// is dropped.
				if (tRevCount > 3) {
					MPHelper.DebugLog ("ReceiveData : " + tRevCount);
					byte[] msgLength = new byte[2];
					msgLength [0] = res [1];
					msgLength [1] = res [2];
					int packLength = SYSAZAClientUtil.byteArrayToShort (msgLength);
					// The length covers the zip flag and the payload. Example: length 10 gives a
					// 13-byte frame whose 9 payload bytes sit at indexes 4 through 12.
					if (packLength < 1 || packLength + 3 > tRevCount) {
						Debug.LogError ("Get data ex : invalid packet length " + packLength);
						Thread.Sleep(50);
						continue;
					}
					byte[] tDataByte = new byte[packLength - 1];
					Buffer.BlockCopy (res, 4, tDataByte, 0, tDataByte.Length);
					byte zip = res [3];
					byte[] tDataReceive = null;
					// Only flag 1 means gzip; any other value is read as plain bytes.
					if (zip == 1) {
						tDataReceive = SYSAZAClientUtil.GzipDecompress (tDataByte);
					} else {
						tDataReceive = tDataByte;
					}
					// Decoded with Encoding.Default, while packRequest encodes outgoing text as
					// UTF-8.
					this.pasterDataResponse (Encoding.Default.GetString (tDataReceive));
				}
			} catch (System.Exception ex) {
				// Timeouts and bad frames are logged and the loop carries on with the next read.
				Debug.LogError ("Get data ex :" + ex.ToString ());
			}
			Thread.Sleep(50);
		}
	}

	public void connectToserver (bool isConnect)
	{
		this.socketReady = isConnect;
	}

	/// <summary>
	/// Expects a top-level object with a "res" array and passes its elements in order. A null
	/// deserialization is ignored, and topController is used when no controller was set.
	/// </summary>
	public void pasterDataResponse (string response)
	{
		MPHelper.DebugLog ("response: " + response);
		IDictionary dict = (IDictionary)MiniJSON.Json.Deserialize (response);
		if (dict != null) {
			IList list = (IList)dict ["res"];
			if (gameController == null) {
				gameController = BaseGameController.topController;
			}
			for (int i = 0; i < list.Count; i ++) {
				IDictionary data = (IDictionary)list[i];
				gameController.pasterDataResponse(data);
			}
		}
	}
}

/// <summary>
/// Static helpers for big-endian conversion, framing, gzip, DNS lookup and deadline-bound socket
/// I/O.
/// </summary>
internal class SYSAZAClientUtil
{
	
	public SYSAZAClientUtil ()
	{}

	public static void ClearBytesArrays(byte[] data)
	{
		if (data == null)
			return;
		
		Array.Clear(data, 0, data.Length);
	}

	/// <summary>
	/// Big-endian: 0x01020304 gives [1, 2, 3, 4].
	/// </summary>
	public static byte[] intToByteArray(int value) {
		return new byte[] {
			(byte)(value >> 24),
			(byte)(value >> 16),
			(byte)(value >> 8),
			(byte)value};
	}

	/// <summary>
	/// Keeps only the low 16 bits, big-endian: 300 gives [0x01, 0x2C], and 70000 wraps to 4464.
	/// </summary>
	public static byte[] shortToByteArray(int value) {
		byte[] retVal = new byte[2];
		retVal[1] = (byte) (value & 0xFF);
		retVal[0] = (byte) ((value >> 8) & 0xFF);
		return retVal;
	}

	/// <summary>
	/// b[0] is not masked into a smaller range, so a top bit set in it yields a negative int.
	/// </summary>
	public static int byteArrayToInt(byte[] b) {
		int value = ((b[0] << 24) +((b[1] & 0xFF) << 16) + ((b[2] & 0xFF)<<8) + (b[3] & 0xFF));
		return value;
	}

	/// <summary>
	/// Unsigned big-endian 0 to 65535: [0x01, 0x2C] gives 300.
	/// </summary>
	public static int byteArrayToShort(byte[] b) {
		int value = (((b[0] & 0xFF) <<8) + (b[1] & 0xFF));
		return value;
	}

	/// <summary>
	/// Outgoing frames are only a 2-byte length plus UTF-8 text, with no lead byte or zip flag.
	/// "abc" gives [0, 3, 0x61, 0x62, 0x63].
	/// </summary>
	public static byte[] packRequest (string data)
	{
		using (MemoryStream ms = new MemoryStream ()) {
			byte[] parameters = Encoding.UTF8.GetBytes (data);
			int len = parameters.Length;
			ms.Write (shortToByteArray (len), 0, 2);
			ms.Write (parameters, 0, len);
			byte[] bindata = ms.ToArray ();
			SYSAZAClientUtil.ClearBytesArrays (parameters);
			return bindata;
		}
	}

	public static byte[] GzipCompress (byte[] raw)
	{
		using (MemoryStream memory = new MemoryStream ()) {
			// leaveOpen keeps memory usable after the gzip stream is disposed, and disposing it
			// writes the gzip trailer before ToArray.
			using (Unity.IO.Compression.GZipStream gzip = new Unity.IO.Compression.GZipStream (memory, Unity.IO.Compression.CompressionMode.Compress, true)) {
				gzip.Write (raw, 0, raw.Length);
			}
			return memory.ToArray ();
		}
	}

	public static byte[] GzipDecompress (byte[] gzip)
	{
		// Reads 4096-byte chunks until Read returns 0.
		using (Unity.IO.Compression.GZipStream stream = new Unity.IO.Compression.GZipStream (new MemoryStream (gzip), Unity.IO.Compression.CompressionMode.Decompress)) {
			const int size = 4096;
			byte[] buffer = new byte[size];
			using (MemoryStream memory = new MemoryStream ()) {
				int count = 0;
				do {
					count = stream.Read (buffer, 0, size);
					if (count > 0) {
						memory.Write (buffer, 0, count);
					}
				} while (count > 0);
				return memory.ToArray ();
			}
		}
	}

	/// <summary>
	/// Throws ArgumentException when no address resolves or, if asked, when more than one does;
	/// otherwise it uses the first.
	/// </summary>
	public static IPEndPoint GetIPEndPointFromHostName (string hostName, int port, bool throwIfMoreThanOneIP)
	{
		IPAddress[] addresses = Dns.GetHostAddresses (hostName);
		if (addresses.Length == 0) {
			throw new ArgumentException (
				"Unable to retrieve address from specified host name.",
				"hostName"
			);
		} else if (throwIfMoreThanOneIP && addresses.Length > 1) {
			throw new ArgumentException (
				"There is more that one IP address to the specified host.",
				"hostName"
			);
		}
		return new IPEndPoint (addresses [0], port);
	}

	/// <summary>
	/// Repeats Send until all size bytes are out, checking the deadline from the start only before
	/// each call.
	/// </summary>
	public static void SendData (Socket socket, byte[] buffer, int offset, int size, int timeout)
	{
		int startTickCount = Environment.TickCount;
		int sent = 0;  // how many bytes is already sent
		do {
			if (Environment.TickCount > startTickCount + timeout)
				throw new Exception ("Timeout.");
			try {
				sent += socket.Send (buffer, offset + sent, size - sent, SocketFlags.None);
			} catch (SocketException ex) {
				if (ex.SocketErrorCode == SocketError.WouldBlock || 
					ex.SocketErrorCode == SocketError.IOPending || 
					ex.SocketErrorCode == SocketError.NoBufferSpaceAvailable) {
					// socket buffer is probably full, wait and try again
					Thread.Sleep (30);
				} else
					throw ex;  // any serious error occurr
			}
		} while (sent < size);
	}

	/// <summary>
	/// Reads exactly one frame and returns its total length, header included.
	/// </summary>
	public static int ReceiveData (Socket socket, byte[] buffer, int offset, int size, int timeout)
	{
		int startTickCount = Environment.TickCount;
		int received = 0;  // how many bytes is already received
		bool isFirst = true; 
		do {
			if (Environment.TickCount > startTickCount + timeout)
				throw new Exception ("Timeout.");
			try {
				// The first passes ask only for the 3-byte header, so bytes of a following frame
				// are not consumed.
				received += socket.Receive (buffer, offset + received, (isFirst ? 3 : size) - received, SocketFlags.None);
				if (isFirst) {
					// The header is a byte, then the length at bytes 1 and 2, which counts the zip
					// flag and the data after it, as ReceiveData reads it.
					if (received < 3) {
						continue;
					} else if (received >= 3) {
						byte[] msgLength = new byte[2];
						msgLength [0] = buffer [offset + 1];
						msgLength [1] = buffer [offset + 2];
						// Example: length bytes 0x00, 0x0A set size to 13.
						size = SYSAZAClientUtil.byteArrayToShort (msgLength) + 3;
						if (size > buffer.Length - offset)
							throw new Exception ("Invalid packet length.");
					}
					isFirst = false;
				}
			} catch (SocketException ex) {
				if (ex.SocketErrorCode == SocketError.WouldBlock || 
					ex.SocketErrorCode == SocketError.IOPending || 
					ex.SocketErrorCode == SocketError.NoBufferSpaceAvailable) {
					// socket buffer is probably empty, wait and try again
					Thread.Sleep (30);
				} else
					throw ex;  // any serious error occurr
			}
		} while (received < size);
		return received;
	}

	/// <summary>
	/// True for LAN or carrier data and false otherwise, logging which case applied.
	/// </summary>
	public static bool checkInternetAvail ()
	{
		switch (Application.internetReachability) {
		case NetworkReachability.ReachableViaLocalAreaNetwork:
			Debug.Log ("[CheckInternet]====>ReachableViaLocalAreaNetwork");
			return true;
		case NetworkReachability.ReachableViaCarrierDataNetwork:
			Debug.Log ("[CheckInternet]====>ReachableViaCarrierDataNetwork");
			return true;
		default:
			Debug.Log ("[CheckInternet]====>NoReachable");
			return false;
		}
	}
}
