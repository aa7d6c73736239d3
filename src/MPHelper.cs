/*
 * Small helpers shared by the screens: logging, money text, scene names, reply lists, avatar
 * addresses and the dialog scale.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class MPHelper
{
    private const string AVATAR_URL = "http://game-server.example:6668/avatar/";

    public static void DebugLog(string msg)
    {
        Debug.Log(msg);
    }

    /// <summary>
    /// Whole money with dots between thousands: 1500000 gives "1.500.000".
    /// </summary>
    public static string FormatMoney(double money)
    {
        return ((long)money).ToString("#,0", CultureInfo.InvariantCulture).Replace(",", ".");
    }

    /// <summary>
    /// Short money: 1500000 gives "1.5M", 25000 gives "25K", 950 gives "950".
    /// </summary>
    public static string FormatGameMoney(double money)
    {
        double size = Math.Abs(money);
        if (size >= 1000000000)
        {
            return (money / 1000000000).ToString("0.##", CultureInfo.InvariantCulture) + "B";
        }
        if (size >= 1000000)
        {
            return (money / 1000000).ToString("0.##", CultureInfo.InvariantCulture) + "M";
        }
        if (size >= 1000)
        {
            return (money / 1000).ToString("0.##", CultureInfo.InvariantCulture) + "K";
        }
        return ((long)money).ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The scene that plays a game id.
    /// </summary>
    public static string getNameScenePlay(int gameID)
    {
        switch (gameID)
        {
            case 1: return "BaCay";
            case 2: return "XiTo";
            case 3: return "Poker";
            case 4: return "Phom";
            case 7:
            case 8: return "TienLen";
            case 10: return "BauCua";
            case 12: return "SamLoc";
            case 13: return "Lieng";
            case 17: return "XocDia";
            default: return "RoomScene";
        }
    }

    /// <summary>
    /// A stake on a chip: as FormatGameMoney.
    /// </summary>
    public static string FormatPotBet(double money)
    {
        return FormatGameMoney(money);
    }

    /// <summary>
    /// The table header: game, match number, table and stake, e.g. "Tiến Lên - Ván 3 - Bàn 101 - Cược 1K".
    /// </summary>
    public static string getMatchDetailText(int gameID, int matchNumb, string matchID, long minBet)
    {
        return GameName(gameID) + " - Ván " + matchNumb + " - Bàn " + matchID + " - Cược " + FormatGameMoney(minBet);
    }

    public static string GameName(int gameID)
    {
        switch (gameID)
        {
            case 1: return "Ba Cây";
            case 2: return "Xì Tố";
            case 3: return "Poker";
            case 4: return "Phỏm";
            case 7:
            case 8: return "Tiến Lên";
            case 10: return "Bầu Cua";
            case 12: return "Sâm Lốc";
            case 13: return "Liêng";
            case 17: return "Xóc Đĩa";
            case 18: return "Tài Xỉu";
            default: return string.Empty;
        }
    }

    /// <summary>
    /// A chat message that is one emoji code, such as "[1]" (Resources Image/Emotion/1).
    /// </summary>
    public static bool checkEmojiChat(string msg)
    {
        return msg.Length > 2 && msg.StartsWith("[") && msg.EndsWith("]") && msg.IndexOf('[', 1) < 0;
    }

    /// <summary>
    /// Reads each entry of a reply's list into a model; a missing list gives an empty one.
    /// </summary>
    public static List<T> PasterList<T>(object list, Action<T, IDictionary> paster) where T : new()
    {
        List<T> result = new List<T>();
        foreach (IDictionary data in (IList)list ?? new ArrayList())
        {
            T item = new T();
            paster(item, data);
            result.Add(item);
        }
        return result;
    }

    public static string GetAvatarUrl(string avatar)
    {
        if (avatar.StartsWith("http"))
        {
            return avatar;
        }
        return AVATAR_URL + avatar + ".png";
    }

    /// <summary>
    /// Dialogs are laid out for 16:9; narrower screens shrink them to fit.
    /// </summary>
    public static float getGameScale()
    {
        float ratio = ((float)Screen.width / Screen.height) / (1280f / 720f);
        return Mathf.Min(1f, ratio);
    }
}
