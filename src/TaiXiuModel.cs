/*
 * The Tai Xiu round: its id, status and time left, players and bets on each side (mine and all),
 * and the past results.
 */
using System;
using System.Collections;

public class TaiXiuModel
{
    public string MatchID = string.Empty;
    public int MatchStatus;
    public int TimeRemain;
    public int NumbTai;
    public int NumbXiu;
    public long TaiBet;
    public long XiuBet;
    public double TotalTaiBet;
    public double TotalXiuBet;
    public string History = string.Empty;
}
