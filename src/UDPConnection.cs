/*
 * Keeps a single TCP connection to the game server. It turns game requests into packed bytes, and
 * server bytes into response dictionaries. sendRequest wraps each request, applies idle and
 * throttling rules, and passes the bytes to StartSendToServer, which writes them or queues them
 * and starts setupSocket; onSocket_Connected then flushes that queue. Reading is driven from
 * outside: StartReceiveData starts one asynchronous read at a time, and its callback unpacks each
 * whole length-prefixed gzip reply among the bytes read so far. Every reply and every locally
 * built error goes through pasterDataResponse, which pushes each entry of its res array onto GlobalData.ListRespone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System;
using System.Text;
using System.IO.Compression;
using System.IO;
using System.Runtime.CompilerServices; 
using MiniJSON;

public class UDPConnection
{
	/// <summary>
	/// Prebuilt replies in the res format with mid 9999 and code 0, so local errors reach the game
	/// through the same queue as server replies.
	/// </summary>
	private const string IDLE_MSG = "{\"res\":[{\"mid\":9999, \"code\":0, \"error_msg\":\"Bạn bị đẩy ra do quá lâu không có tương tác game.\", \"msg\":\"Bạn bị đẩy ra do quá lâu không có tương tác game\"}]}";
	private const string EXPIRED_MSG = "{\"res\":[{\"mid\":9999, \"code\":0, \"error_msg\":\"Kết nối với máy chủ bị lỗi, vui lòng đăng nhập lại để tiếp tục chơi.\", \"msg\":\"Kết nối với máy chủ bị lỗi, vui lòng đăng nhập lại để tiếp tục chơi.\"}]}";
	private const string NO_INTERNET_MSG = "{\"res\":[{\"mid\":9999, \"code\":0, \"error_msg\":\"Không có kết nối internet, vui lòng kiểm tra lại kết nối mạng.\", \"msg\":\"Không có kết nối internet, vui lòng kiểm tra lại kết nối mạng.\"}]}";
	
	protected static UDPConnection instance;

    protected BaseGameController gameController;
	/// <summary>
	/// True while a BeginRead is outstanding; it stops StartReceiveData from stacking reads and is
	/// cleared once the callback has taken in the bytes.
	/// </summary>
	private bool isWaitingReviceData = false;
	private bool socketReady;
	private TcpClient tcpClient = null;
	private NetworkStream mStream = null;
	/// <summary>
	/// Packed requests waiting for a connection; StartSendToServer fills it, onSocket_Connected
	/// flushes it in order, and disconnectServer drops it.
	/// </summary>
	private List<byte[]> queueData = new List<byte[]>();
	private readonly object _locker = new object();
	
	
	private bool mCloseSocket = false;
	/// <summary>
	/// Set to Status.CONNECTED on connect and back to Status.NOT_CONNECTED by disconnectServer;
	/// checkConnection does nothing otherwise.
	/// </summary>
	private int mStatus;
	/// <summary>
	/// Received bytes of a reply whose end has not arrived yet.
	/// </summary>
	private byte[] pending = new byte[0];
	private int mRetryConnection = 0;
	private bool mUserLogged = false;
	private bool mIsSettupTingNetwok;

	private System.DateTime mLast_GC_Collection = System.DateTime.Now;
	/// <summary>
	/// Time of the last request whose mid is not 97; sendRequest measures idleness from it.
	/// </summary>
	private System.DateTime mLast_Request_Time = System.DateTime.Now;
    public UDPConnection()
	{
	}
	
	public BaseGameController getGameController()
    {
        // Returns the static top controller rather than the gameController field; reconnect
        // coroutines run on it.
        return BaseGameController.topController;
    }
	
	public bool Ready
	{
		get
		{
			return this.socketReady;
		}
	}
	
	public static UDPConnection getInstance()
    {
        if(instance == null)
        {
            instance = new UDPConnection();
        }
        
        return instance;
    }
	
	public void disconnectServer()
	{
		MPHelper.DebugLog("[UDPConnection2] ===> disconnectServer");
		this.isWaitingReviceData = false;
		this.socketReady = false;
		this.mCloseSocket= true;
		this.mIsSettupTingNetwok = false;
		this.mStatus = Status.NOT_CONNECTED;
		this.pending = new byte[0];
		if(this.tcpClient != null)
		{
			this.tcpClient.Close();
			this.tcpClient = null;
		}
		// Anything still queued is discarded, and mRetryConnection is not reset here.
		this.queueData.Clear();
	}
	
	public IEnumerator setupSocket()
	{
		// The flag stops a second setup while one is running; it is cleared on success or before a
		// retry, and after the last failure it stays set until disconnectServer.
		if(this.mIsSettupTingNetwok) yield break;
		
		this.mIsSettupTingNetwok = true;
		try{
			this.tcpClient = new TcpClient();
			this.tcpClient.NoDelay= true;
			this.tcpClient.SendTimeout = 100;
			this.tcpClient.ReceiveTimeout = 100;
			// Connect blocks the current frame until it succeeds or throws; the yield only comes
			// afterwards.
			this.tcpClient.Connect("game-server.example", 6668);
			this.onSocket_Connected();
		}
		catch (Exception e)
		{
			MPHelper.DebugLog("Socket error:" + e.Message);
			// Each failure counts and retries continue while the count is below 5, so five failed
			// attempts in a row post the no-internet message; only a successful connect resets it.
			this.mRetryConnection++;
			if(this.mRetryConnection < 5)
			{
				this.mIsSettupTingNetwok = false;
				this.getGameController().StartCoroutine(this.setupSocket());
			}else{
				this.pasterDataResponse(NO_INTERNET_MSG);
			}
		}
		yield return null;
	}
	
	private void onSocket_Connected()
	{
		this.mIsSettupTingNetwok = false;
		this.mRetryConnection = 0;
		this.mStatus = Status.CONNECTED;
		this.socketReady= true;
		this.mStream = this.tcpClient.GetStream();
		this.mStream.ReadTimeout = 200;
		this.mStream.WriteTimeout = 200;
		// socketReady is already true, so StartSendToServer writes each queued buffer in order
		// instead of queueing it again.
		if(this.queueData.Count > 0)
		{
			foreach(byte[] buff in this.queueData.ToArray())
			{
				this.StartSendToServer(buff);
			}
			this.queueData.Clear();
		}
	}
    /// <summary>
    /// Hàm send data lên server
    /// </summary>
    /// <param name="buff"></param>
    private void StartSendToServer(byte[] buff)
	{
		// socketReady is tested first, so mStream, which is null before the first connect, is only
		// touched when ready.
		var ready = socketReady && mStream.CanWrite;
		if(!ready)
		{
			this.queueData.Add(buff);
			this.getGameController().StartCoroutine(this.setupSocket());
			return;
		}
		try {
			this.mStream.Write(buff, 0, buff.Length);
		}
		catch (IOException e)
		{
            MPHelper.DebugLog("[UDPConnection]Send data ex1:" + e.ToString());
            // An IOException closes the client and clears the queue before the expired message is
            // posted; other exceptions only post the message.
            this.disconnectServer();
			this.pasterDataResponse(EXPIRED_MSG);
		}
		catch (Exception e)
		{
			MPHelper.DebugLog("[UDPConnection]Send data ex2:" + e.ToString());
			this.pasterDataResponse(EXPIRED_MSG);
		}
	}

    /// <summary>
    /// Send một request bao gồm : mid , gid
    /// </summary>
    /// <param name="theLine"></param>
    public void sendRequest(JSONObject theLine)
	{
		if(!SYSAZAClientUtil.checkInternetAvail()){
			JSONObject json = Messages.BuildErrorMessage(int.Parse(theLine.GetField("mid").ToString()), "Không có kết nối internet, vui lòng kiểm tra lại kết nối mạng.");
            this.pasterDataResponse(json.ToString());
			this.disconnectServer();
			return;
		}

        String mid = theLine.GetField("mid").ToString();
        if (mid != null)
        {
            int midVal = int.Parse(mid);

            if (midVal != 97)
            {
                this.mLast_Request_Time = System.DateTime.Now;
            }
            // For mid 97 the clock is not reset, so the gap is time since the last other request:
            // at 10 s the request is dropped, at 60 s it is sent, and past 300 s with a uid above
            // 0 the idle message is posted and the link closed. Other mids reset the clock and
            // never trip these checks.
            TimeSpan iddleTime = System.DateTime.Now - this.mLast_Request_Time;
            if (iddleTime.TotalSeconds < 15 && midVal == 97)
            {
                return;
            }
            if (iddleTime.TotalSeconds > 300 && BaseGameController.myPlayer.Uid > 0)
            {
                this.pasterDataResponse(UDPConnection.IDLE_MSG);
                this.disconnectServer();
                return;
            }
        }

        // Wrapping, packing and writing run under the lock, so concurrent callers send one request
        // at a time.
        lock (this._locker)
        {

            // Each request is sent alone, wrapped as {"req":[request]}.
            JSONObject req_array = new JSONObject(JSONObject.Type.ARRAY);
            req_array.Add(theLine);
            JSONObject json_group = new JSONObject(JSONObject.Type.OBJECT);
			json_group.AddField("req", req_array);
            string theData = json_group.ToString();
            MPHelper.DebugLog("===>[UDPClient]Send data:" + theData);
            byte[] buff = SYSAZAClientUtil.packRequest(theData);
            this.StartSendToServer(buff);

        }
    }
    /// <summary>
    /// Kiểm tra kết nối tới server
    /// </summary>
    public void checkConnection()
	{
		if(this.mStatus != Status.CONNECTED)return;
		// A pending read owns the socket: a peek now would wait behind it and time out.
		if(this.isWaitingReviceData)return;
		
	    bool connected = true;
		
		// Poll with SelectRead is true when data is waiting or the peer has closed; a peek that
		// returns 0 or throws tells a close apart from pending data without consuming it.
		if (tcpClient.Client.Poll(0, SelectMode.SelectRead))
		{
			if (!tcpClient.Connected)
			{
				connected = false;
			}
			else
			{
				byte[] buff = new byte[1];
				try{
					if (tcpClient.Client.Receive(buff, SocketFlags.Peek) == 0)
					{
						connected = false;
					}
				}catch{
					connected = false;
				}
			}
		}
	    if(!connected){
			this.disconnectServer();
			this.pasterDataResponse(EXPIRED_MSG);
		}
	}
	
	/// <summary>
	/// Bắt đầu đọc data trả về từ server
	/// </summary>
	public void StartReceiveData(){
        if (!this.socketReady || tcpClient == null)
        {
            return;
        }
        try
        {
            // The callback does not start another read, so the caller must keep calling this to
            // keep receiving.
            if (this.isWaitingReviceData) return;
            this.isWaitingReviceData = true;
            StateObject state = new StateObject();
            state.workSocket = tcpClient;
            // Reads up to StateObject.BUFFER_SIZE bytes into state.buffer.
            mStream.BeginRead(state.buffer, 0, StateObject.BUFFER_SIZE, new AsyncCallback(HandleSocketReceiveData), state);
        }
        catch (Exception e)
        {
            Debug.Log("StartReceiveData Error:" + e.Message);
            this.isWaitingReviceData = false;
        }
    }

    /// <summary>
    /// Xử lý data trả vềd từ server
    /// </summary>
    /// <param name="ar"></param>
    private void HandleSocketReceiveData(IAsyncResult ar)
	{
		// Runs when the read completes, possibly off the main thread; the flag is cleared once the
		// bytes are taken in, so the next StartReceiveData begins a read after that.
		StateObject state = (StateObject) ar.AsyncState;
		TcpClient handler = state.workSocket;
		int bytesRead;
		try {
			bytesRead = handler.GetStream().EndRead(ar);
		} catch (Exception e) {
			// The client was closed while this read was pending.
			MPHelper.DebugLog("[UDPConnection]Read ended: " + e.Message);
			this.isWaitingReviceData = false;
			return;
		}
		// The bytes join those left from the last read; each whole reply (its length header counts
		// itself) is handled, and the rest waits for the next read.
		byte[] data = new byte[this.pending.Length + bytesRead];
		System.Buffer.BlockCopy(this.pending, 0, data, 0, this.pending.Length);
		System.Buffer.BlockCopy(state.buffer, 0, data, this.pending.Length, bytesRead);
		int offset = 0;
		while (data.Length - offset >= 2)
		{
			int len = SYSAZAClientUtil.byteArrayToShort(new byte[] { data[offset], data[offset + 1] });
			if (len <= 2) { offset = data.Length; break; }
			if (data.Length - offset < len) break;
			byte[] reply = new byte[len];
			System.Buffer.BlockCopy(data, offset, reply, 0, len);
			offset += len;
			this.processResponse(reply);
		}
		this.pending = new byte[data.Length - offset];
		System.Buffer.BlockCopy(data, offset, this.pending, 0, this.pending.Length);
		this.isWaitingReviceData = false;
	}
    /// <summary>
    /// Giải nén dữ liệu trả về
    /// </summary>
    /// <param name="data"></param>
    private void processResponse(Byte[] data)
	{
        if (data == null || data.Length <= 2)
        {
            return;
        }

        byte[] header = new byte[2];
        header[0] = data[0];
        header[1] = data[1];
        // The header counts itself: a value of 50 means 48 gzip bytes at data[2..49]. Values of 2
        // or less, or longer than the buffer, are discarded.
        int len = SYSAZAClientUtil.byteArrayToShort(header);
        if (len <= 2 || len > data.Length)
        {
            SYSAZAClientUtil.ClearBytesArrays(data);
            return;
        }
        byte[] compressed = null;
        byte[] decompressed = null;
        try
        {
            compressed = new byte[len - 2];
            System.Buffer.BlockCopy(data, 2, compressed, 0, compressed.Length);
            decompressed = SYSAZAClientUtil.GzipDecompress(compressed);
            this.pasterDataResponse(Encoding.UTF8.GetString(decompressed));
        }
        finally
        {
            // All buffers are wiped even if decompression throws; the exception still propagates.
            SYSAZAClientUtil.ClearBytesArrays(data);
            SYSAZAClientUtil.ClearBytesArrays(compressed);
            SYSAZAClientUtil.ClearBytesArrays(decompressed);
        }

        // Forces a collection at most once every 10 seconds, checked only after a reply has been
        // handled.
        System.TimeSpan gcCollect = System.DateTime.Now - this.mLast_GC_Collection;
        if (gcCollect.TotalSeconds >= 10)
        {
            this.mLast_GC_Collection = System.DateTime.Now;
            System.GC.Collect();
        }

    }

    public void setLogged(bool flag)
    {
        this.mUserLogged = flag;
    }
    /// <summary>
    /// Bắt đầu xử lý từng response trả về
    /// </summary>
    /// <param name="response"></param>
    public void pasterDataResponse(String response)
	{
		MPHelper.DebugLog("[UDPConnection]response: " + response);
		// Expects an object with a res array and queues each entry as its own dictionary, in
		// order; when Deserialize gives null the text is ignored.
		var obj = (IDictionary) MiniJSON.Json.Deserialize(response);
		if (obj != null)
		{
			IList res = (IList) obj["res"];
			for (var i = 0; i < res.Count; i++)
			{
				IDictionary t = (IDictionary)res[i];
				GlobalData.ListRespone.Enqueue(t);
            }
		}
	}
}
