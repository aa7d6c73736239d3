/*
 * One table of the table list. The server sends each table of 1201 as one text,
 * "matchId#minBet#players#capacity#playing" (playing is 1 or 0).
 */
using System;

public class RoomModel
{
    public int MatchID;
    public long MinBet;
    public int NumberPlayer;
    public int Capacity;
    public bool IsPlaying;

    public void pasterDataMatch(string data)
    {
        string[] values = data.Split('#');
        MatchID = int.Parse(values[0]);
        MinBet = long.Parse(values[1]);
        NumberPlayer = int.Parse(values[2]);
        Capacity = int.Parse(values[3]);
        IsPlaying = values[4] == "1";
    }
}
