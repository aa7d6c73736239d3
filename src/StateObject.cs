/*
 * Pairs a TcpClient with a fixed 3096-byte receive buffer.
 */
using System.Net.Sockets;

public class StateObject
{
	public const int BUFFER_SIZE = 3096;
	public TcpClient workSocket = null;
	public byte[] buffer = new byte[BUFFER_SIZE];
}
