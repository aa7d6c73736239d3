/*
 * Small helpers shared by the screens: logging, money text, avatar addresses and the dialog scale.
 */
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
