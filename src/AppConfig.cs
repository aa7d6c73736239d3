/*
 * The app's settings. PlayerPrefs keeps what must outlive a restart: the saved login, the last
 * login channel, the four setting switches and whether the app has run before. The rest lives for
 * one run: the server's game config (1506), the captcha, the chosen game and the start flags.
 */
using System.Collections;
using UnityEngine;

public class AppConfig
{
    public string PartnerID = "1";
    public int ClientType = 1;
    public int Version = 1;
    public GameConfig gameConFig;
    public int gameID;
    public string CapCha = string.Empty;
    public bool AppStart;
    public bool kickOut;

    public string SaveUserName = string.Empty;
    public string SavePass = string.Empty;
    public int LastChanelLogin;
    public bool BackGroundSound = true;
    public bool InGameSound = true;
    public bool Vibrate = true;
    public bool Invited = true;
    public bool FirstAppRunning = true;

    public static AppConfig LoadAppConfig()
    {
        AppConfig config = new AppConfig();
        config.SaveUserName = PlayerPrefs.GetString("SaveUserName", string.Empty);
        config.SavePass = PlayerPrefs.GetString("SavePass", string.Empty);
        config.LastChanelLogin = PlayerPrefs.GetInt("LastChanelLogin", 0);
        config.BackGroundSound = PlayerPrefs.GetInt("BackGroundSound", 1) == 1;
        config.InGameSound = PlayerPrefs.GetInt("InGameSound", 1) == 1;
        config.Vibrate = PlayerPrefs.GetInt("Vibrate", 1) == 1;
        config.Invited = PlayerPrefs.GetInt("Invited", 1) == 1;
        config.FirstAppRunning = PlayerPrefs.GetInt("FirstAppRunning", 1) == 1;
        return config;
    }

    public void SaveAppConfig()
    {
        PlayerPrefs.SetString("SaveUserName", SaveUserName);
        PlayerPrefs.SetString("SavePass", SavePass);
        PlayerPrefs.SetInt("LastChanelLogin", LastChanelLogin);
        PlayerPrefs.SetInt("BackGroundSound", BackGroundSound ? 1 : 0);
        PlayerPrefs.SetInt("InGameSound", InGameSound ? 1 : 0);
        PlayerPrefs.SetInt("Vibrate", Vibrate ? 1 : 0);
        PlayerPrefs.SetInt("Invited", Invited ? 1 : 0);
        PlayerPrefs.SetInt("FirstAppRunning", FirstAppRunning ? 1 : 0);
        PlayerPrefs.Save();
    }

    public void PasterDataConfig(IDictionary response)
    {
        GameConfig config = new GameConfig();
        config.PasterData(response);
        gameConFig = config;
    }

    /// <summary>
    /// A game can be opened when the server's config lists it.
    /// </summary>
    public bool checkGameID(int GameID)
    {
        return gameConFig != null && gameConFig.ListGame.Contains(GameID);
    }
}
