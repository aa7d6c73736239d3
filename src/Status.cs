/// <summary>
/// Integer connection-state codes, with the same values TCPConnection declares for mStatus.
/// </summary>
public class Status
{
	public const int NOT_CONNECTED = 0;
	public const int CONNECTING = 1;
	public const int CONNECTED = 2;
	public const int DIS_CONNECTED = 3;
}
