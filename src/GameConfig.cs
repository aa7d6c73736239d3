/*
 * The server's game config (mid 1506): cash-out switch, hotline, headline, the safe-box event
 * text and rate, the currency name and the games that are open.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class GameConfig
{
    public bool CashOut;
    public string HotLine = string.Empty;
    public string HeadLine = string.Empty;
    public string msgEventSafe = string.Empty;
    public string percentSafe = string.Empty;
    public string Currency = string.Empty;
    public List<int> ListGame = new List<int>();

    public void PasterData(IDictionary response)
    {
        CashOut = Convert.ToBoolean(response["CashOut"]);
        HotLine = Convert.ToString(response["HotLine"]);
        HeadLine = Convert.ToString(response["HeadLine"]);
        msgEventSafe = Convert.ToString(response["msgEventSafe"]);
        percentSafe = Convert.ToString(response["percentSafe"]);
        Currency = Convert.ToString(response["Currency"]);
        ListGame.Clear();
        foreach (string id in Convert.ToString(response["ListGame"]).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
        {
            ListGame.Add(int.Parse(id));
        }
    }
}
