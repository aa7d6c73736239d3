/*
 * Builds each outgoing server message as a JSON object whose "mid" field selects the operation and
 * whose other fields carry its arguments, some under named keys such as "match_id" and "uid" and
 * others under short keys such as "8", "a" or "3". Every builder is static and creates a fresh
 * object on each call. Many builders read shared static state from BaseGameController: appConfig
 * for client, partner, version and CapCha values, and myPlayer for the current Uid. Both must be
 * filled before those builders run. GetStringHttpRequest can flatten any of these objects into a
 * key=value&key=value string.
 */
using UnityEngine;
/// <summary>
/// Has no instance state; the only shared value it owns is VERSION, and everything is reached
/// through static members.
/// </summary>
public class RequestDataModel
{
	/// <summary>
	/// Public, static and not readonly, so any code can change it; QuickPlayLogin and
	/// RegisterAccount send whatever value it holds at call time under "v".
	/// </summary>
	public static int VERSION =1;
   /// <summary>
   /// Username and password login on channel 0, with the version taken from appConfig.Version as
   /// text. The password goes into the object exactly as passed.
   /// </summary>
   public static   JSONObject loginData(string userName, string pass)
    {
        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", 1000);
        jsnData.AddField("username", userName);
        jsnData.AddField("password", pass);
        jsnData.AddField("client", BaseGameController.appConfig.ClientType);
        jsnData.AddField("partner", BaseGameController.appConfig.PartnerID);
        jsnData.AddField("channel", 0);
        jsnData.AddField("version", BaseGameController.appConfig.Version.ToString());
        return jsnData;
    }
    /// <summary>
    /// Sends an empty username and password on channel 1 and adds the device identifier. Unlike
    /// loginData, the version comes from Application.version, Unity's player version, not from
    /// appConfig.Version.
    /// </summary>
    public static JSONObject loginWithOpenID(string openID)
    {
        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", 1000);
        jsnData.AddField("username", string.Empty);
        jsnData.AddField("password", string.Empty);
        jsnData.AddField("client", BaseGameController.appConfig.ClientType);
        jsnData.AddField("partner", BaseGameController.appConfig.PartnerID);
        jsnData.AddField("channel", 1);
        jsnData.AddField("deviceId", SystemInfo.deviceUniqueIdentifier);
        jsnData.AddField("version",Application.version);
        jsnData.AddField("openid", openID);
        return jsnData;
    }
    /// <summary>
    /// Channel 3 login in which both deviceId and openid carry SystemInfo.deviceUniqueIdentifier
    /// and quickPlay is sent as the integer 1 or 0. The "v" and "a" pair (VERSION and
    /// appConfig.CapCha) matches the one RegisterAccount sends.
    /// </summary>
    public static JSONObject QuickPlayLogin(string userName, string pass,bool quickPlay)
    {
        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", 1000);
        jsnData.AddField("username", string.Empty);
        jsnData.AddField("password", string.Empty);
        jsnData.AddField("client", BaseGameController.appConfig.ClientType);
        jsnData.AddField("partner", BaseGameController.appConfig.PartnerID);
        jsnData.AddField("ref", "omg");
        jsnData.AddField("channel", 3);
        jsnData.AddField("deviceId", SystemInfo.deviceUniqueIdentifier);
        jsnData.AddField("quickPlay", quickPlay ? 1 : 0);
        jsnData.AddField("version", BaseGameController.appConfig.Version.ToString());
        jsnData.AddField("openid", SystemInfo.deviceUniqueIdentifier);
		jsnData.AddField("v", VERSION);
		jsnData.AddField("a", BaseGameController.appConfig.CapCha);
        return jsnData;
    }
    /// <summary>
    /// Registration under mid 1115 with the real credentials plus the same "ref", deviceId,
    /// version, "v" and "a" fields as QuickPlayLogin, but with no channel.
    /// </summary>
    public static JSONObject RegisterAccount(string userName, string pass)
    {
        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", 1115);
        jsnData.AddField("username", userName);
        jsnData.AddField("password", pass);
        jsnData.AddField("client", BaseGameController.appConfig.ClientType);
        jsnData.AddField("partner", BaseGameController.appConfig.PartnerID);
        jsnData.AddField("ref", "omg");
        jsnData.AddField("deviceId", SystemInfo.deviceUniqueIdentifier);
        jsnData.AddField("version", BaseGameController.appConfig.Version.ToString());
        jsnData.AddField("v", VERSION);
		jsnData.AddField("a", BaseGameController.appConfig.CapCha);
        return jsnData;
    }
    /// <summary>
    /// Only delegates, so PingToServer and PingToServer2 return identical mid 97 messages.
    /// </summary>
    public static JSONObject PingToServer()
    {
        return PingToServer2();
    }
    public static JSONObject PingToServer2()
    {
        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", 97);
        return jsnData;
    }
    /// <summary>
    /// Every value except mid is sent as a string: gameID under "zone" and type under "level". For
    /// example, type 2 with gameID 5 gives zone "5" and level "2". The "v" and "page" fields are
    /// always "1".
    /// </summary>
    public static JSONObject GetWaitingList(int type,int gameID)
    {
        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", 1201);
        jsnData.AddField("zone", gameID.ToString());
        jsnData.AddField("level", type.ToString());
		jsnData.AddField("v", "1");
		jsnData.AddField("page", "1");
        return jsnData;
    }
    /// <summary>
    /// Named-key join under mid 1105. The quickPlay flag becomes the integer 1 or 0, and uid is
    /// read from myPlayer as text.
    /// </summary>
    public static JSONObject JoinGame(bool quickPlay, string matchID, int gameID)
    {
        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", 1105);
        jsnData.AddField("quickPlay", quickPlay ? 1 : 0);
        jsnData.AddField("uid", BaseGameController.myPlayer.Uid.ToString());
        jsnData.AddField("match_id", matchID);
        jsnData.AddField("zone_id", gameID.ToString());
        return jsnData;
    }
    /// <summary>
    /// Same inputs as JoinGame but sent under mid 96 with short keys: "b" for the quickPlay flag,
    /// "3" for uid, "8" for matchID and "d" for gameID.
    /// </summary>
    public static JSONObject NewJoinGame(bool quickPlay, string matchID, int gameID)
    {
        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", 96);
        jsnData.AddField("b", quickPlay ? 1 : 0);
        jsnData.AddField("3", BaseGameController.myPlayer.Uid.ToString());
        jsnData.AddField("8", matchID);
        jsnData.AddField("d", gameID.ToString());
        return jsnData;
    }
	/// <summary>
	/// Shares mid 96 and the "b" and "3" keys with NewJoinGame, but puts gameID under "a" instead
	/// of "d" and the stake under "6".
	/// </summary>
	public static JSONObject QuickPlayGame(bool quickPlay, string matchID, int gameID,double money)
	{
		JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
		jsnData.AddField("mid", 96);
		jsnData.AddField("b", quickPlay ? 1 : 0);
		jsnData.AddField("3", BaseGameController.myPlayer.Uid.ToString());
		jsnData.AddField("a", gameID.ToString());
		// Written with the invariant culture, so 1500 gives "1500" and 1.5 gives "1.5" on any device.
		jsnData.AddField("6", money.ToString(System.Globalization.CultureInfo.InvariantCulture));
		return jsnData;
	}
    /// <summary>
    /// JoinGame's named-key message with the stake added under "6", passed through unchanged as the
    /// caller's string.
    /// </summary>
    public static JSONObject JoinGame2(bool quickPlay, string matchID, int gameID, string money)
    {
        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", 1105);
        jsnData.AddField("quickPlay", quickPlay ? 1 : 0);
        jsnData.AddField("uid", BaseGameController.myPlayer.Uid.ToString());
        jsnData.AddField("match_id", matchID);
        jsnData.AddField("zone_id", gameID.ToString());
        jsnData.AddField("6", money);
        return jsnData;
    }
    /// <summary>
    /// Ready, start and quit messages share one layout: the current uid as text plus match_id. Only
    /// the mid tells them apart (1110, 1108, 1103).
    /// </summary>
    public static JSONObject ReadyAction(string matchID)
    {
        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", 1110);
        jsnData.AddField("uid", BaseGameController.myPlayer.Uid.ToString());
        jsnData.AddField("match_id", matchID);
       
        return jsnData;
    }
    /// <summary>
    /// Here uid comes from the argument, not from myPlayer, and is added as a number rather than
    /// text.
    /// </summary>
    public static JSONObject GetProfile(int uid) {
        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", 1210);
        jsnData.AddField("uid", uid);

        return jsnData;
    }
    public static JSONObject StartMatchAction(string matchID)
    {
        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", 1108);
        jsnData.AddField("uid", BaseGameController.myPlayer.Uid.ToString());
        jsnData.AddField("match_id", matchID);
        
        return jsnData;
    }
    public static JSONObject QuitMatch(string matchID)
    {
        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", 1103);
        jsnData.AddField("uid", BaseGameController.myPlayer.Uid.ToString());
        jsnData.AddField("match_id", matchID);

        return jsnData;
    }

    /// <summary>
    /// Uses mid 1104, which many table actions share; those messages differ only in their extra
    /// keys. Here "20" is always the text "True" from bool.ToString(), and "21" holds the card
    /// string.
    /// </summary>
    public static JSONObject OpenXiToCard(string card, string matchID)
    {
        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", 1104);
        jsnData.AddField("uid", BaseGameController.myPlayer.Uid.ToString());
        jsnData.AddField("match_id", matchID);
        jsnData.AddField("20", true.ToString());
        jsnData.AddField("21", card);
        return jsnData;
    }
    /// <summary>
    /// fold goes under "26" as "True" or "False", and the amount goes under "8" as text. For
    /// example, 5000 with fold false gives "26":"False", "8":"5000".
    /// </summary>
    public static JSONObject XiToCallAction(long money, string matchID, bool fold)
    {
        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", 1104);
        jsnData.AddField("uid", BaseGameController.myPlayer.Uid.ToString());
        jsnData.AddField("match_id", matchID);
        jsnData.AddField("26", fold.ToString());
        jsnData.AddField("8", money.ToString());
        return jsnData;
    }

    /// <summary>
    /// Packs the match and the action into a single "xd" string joined by '#'. For example, matchID
    /// "12" with action 3 gives "12#3". No uid is added.
    /// </summary>
    public static JSONObject XocDiaBetAction(string matchID,int action)
    {
        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", 1104);
        jsnData.AddField("xd", matchID + "#" + action);
        jsnData.AddField("match_id", matchID);

        return jsnData;
    }



    #region BAU CUA
    /// <summary>
    /// mid 1140, with giveUp sent as "True" or "False" under "15".
    /// </summary>
    public static JSONObject CallBossAction(string matchID, bool giveUp)
    {
        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", 1140);
        jsnData.AddField("match_id", matchID);
        jsnData.AddField("uid", BaseGameController.myPlayer.Uid.ToString());
        jsnData.AddField("15", giveUp.ToString());
        return jsnData;
    }
    /// <summary>
    /// Unlike the boolean actions, type and action are added as numbers, under "type" and "1".
    /// </summary>
    public static JSONObject DealerAction(string matchID,int type, int action)
    {
        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", 1143);
        jsnData.AddField("match_id", matchID);
        jsnData.AddField("uid", BaseGameController.myPlayer.Uid.ToString());
        jsnData.AddField("type", type);
        jsnData.AddField("1", action);
        return jsnData;
    }

    /// <summary>
    /// Uses the same mid 1141 and field layout as PlayerBuyPot, so the two produce identical
    /// messages for identical arguments.
    /// </summary>
    public static JSONObject DealerSellPot(string matchID, int type, int action)
    {
        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", 1141);
        jsnData.AddField("match_id", matchID);
        jsnData.AddField("uid", BaseGameController.myPlayer.Uid.ToString());
        jsnData.AddField("type", type);
        jsnData.AddField("1", action);
        return jsnData;
    }

    public static JSONObject PlayerBuyPot(string matchID, int type, int action)
    {
        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", 1141);
        jsnData.AddField("match_id", matchID);
        jsnData.AddField("uid", BaseGameController.myPlayer.Uid.ToString());
        jsnData.AddField("type", type);
        jsnData.AddField("1", action);
        return jsnData;
    }
    #endregion

    /// <summary>
    /// Produces exactly the same message as GetProfile.
    /// </summary>
    public static JSONObject GetUserProfile(int uid)
    {
        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", 1210);
        jsnData.AddField("uid", uid);

        return jsnData;
    }

    /// <summary>
    /// Uid is added under "3" without ToString, unlike most builders here, which send it as text.
    /// </summary>
    public static JSONObject GetShopList()
    {
        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", 1001);
        jsnData.AddField("partner", BaseGameController.appConfig.PartnerID);
        jsnData.AddField("3", BaseGameController.myPlayer.Uid);
		return jsnData;
	}

    public static JSONObject LogOutGame()
    {
        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", 1505);

        return jsnData;
    }

    /// <summary>
    /// Requests with "1" fixed at the number 2 and the current uid as text.
    /// </summary>
    public static JSONObject GetNumberSpin()
    {
        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", 1811);
        jsnData.AddField("uid",BaseGameController.myPlayer.Uid.ToString());
        jsnData.AddField("1", 2);
        return jsnData;
    }

    /// <summary>
    /// Same uid and "1" = 2 fields as GetNumberSpin under mid 1810, plus the amount as
    /// invariant-culture text under "30".
    /// </summary>
    public static JSONObject GetFreeCoinSpin(double money)
    {
        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", 1810);
        jsnData.AddField("uid", BaseGameController.myPlayer.Uid.ToString());
        jsnData.AddField("1", 2);
        jsnData.AddField("30", money.ToString(System.Globalization.CultureInfo.InvariantCulture));
        return jsnData;
    }

    /// <summary>
    /// Tienlen danh bai
    /// </summary>
    /// <param name="matchID"></param>
    /// <param name="cards"></param>
    /// <param name="isGiveup"></param>
    public static JSONObject PlayerPlayCard(string matchID, string cards, bool isGiveup)
    {
        // cards is the caller's already encoded string, sent under "11". isGiveup becomes "True"
        // or "False" under "15", the same key CallBossAction uses for giveUp.
        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", 1104);
        jsnData.AddField("match_id", matchID);
        jsnData.AddField("uid", BaseGameController.myPlayer.Uid.ToString());
        jsnData.AddField("11", cards);
        jsnData.AddField("15", isGiveup.ToString());
        return jsnData;
    }

    /// <summary>
    /// SamCall goes under "35" as "True" or "False", and "timeReq" is always the text "1000".
    /// </summary>
    public static JSONObject GetBaoSam(string match_id, bool SamCall)
    {
        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", 1104);
        jsnData.AddField("match_id", match_id);
        jsnData.AddField("uid", BaseGameController.myPlayer.Uid.ToString());
        jsnData.AddField("35", SamCall.ToString());
        jsnData.AddField("timeReq","1000");
        return jsnData;
    }

    /// <summary>
    /// Room-less chat: mid 105 with the text under "a" and no uid, so it does not read myPlayer.
    /// </summary>
    public static JSONObject UserChat(string msg)
    {
        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", 105);
        jsnData.AddField("a", msg);
        return jsnData;
    }

    /// <summary>
    /// Table chat under mid 1300, bound to room_id, with the sender's uid and a fixed numeric type
    /// 1.
    /// </summary>
    public static JSONObject UserChat(string matchID, string msg)
    {
        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", 1300);
        jsnData.AddField("room_id", matchID);
        jsnData.AddField("uid", BaseGameController.myPlayer.Uid.ToString());
        jsnData.AddField("msg", msg);
        jsnData.AddField("type", 1);
        return jsnData;
    }

    /// <summary>
    /// mid 100 with matchID under "8" and the amount as text under "a".
    /// </summary>
    public static JSONObject TaiXiuBetAction(string matchID, long money)
    {
        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", 100);
        jsnData.AddField("8", matchID);
        jsnData.AddField("a", money.ToString());
        jsnData.AddField("uid", BaseGameController.myPlayer.Uid.ToString());

        return jsnData;
    }

    public static JSONObject GetCapCha()
    { 
        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", 98);
        return jsnData;
    }
    /// <summary>
    /// Sends appConfig.gameID under "a", not a caller-supplied value, together with matchID under
    /// "8".
    /// </summary>
    public static JSONObject GetHistoryTaiXiu(string matchID)
    {
        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", 108);
        jsnData.AddField("a", BaseGameController.appConfig.gameID); 
        jsnData.AddField("8", matchID);
        return jsnData;
    }

    /// <summary>
    /// Sends the partner, client and version from appConfig plus "g" fixed at the number 2.
    /// </summary>
    public static JSONObject GetAppConfig()
    {
        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", 1506);
        jsnData.AddField("partner", BaseGameController.appConfig.PartnerID);
        jsnData.AddField("client", BaseGameController.appConfig.ClientType);
        jsnData.AddField("version", BaseGameController.appConfig.Version.ToString());
        jsnData.AddField("g",2);

        return jsnData;
    }
    /// <summary>
    /// Flattens a message into key=value pairs joined by '&amp;', in the order the fields were
    /// added. An object with no fields yields an empty string.
    /// </summary>
    public static string GetStringHttpRequest(JSONObject jsonData)
    {
        string body = string.Empty;
        // Reads keys and list in parallel, relying on the JSONObject library keeping keys[i]
        // paired with list[i] as AddField appends them.
        for (int i = 0; i < jsonData.keys.Count; i++)
        {
            // Strings give their own text and other values their JSON text, URL-encoded so that
            // an '&', '=' or quote inside a value stays part of it.
            string keyValue = jsonData.keys[i]+ "=" + System.Uri.EscapeDataString(jsonData.list[i].type == JSONObject.Type.STRING ? jsonData.list[i].str : jsonData.list[i].ToString());
            if (i == 0)
            {
                body = keyValue;
            }
            else
            {
                body += "&" + keyValue;
            }
        }
        return body;
    }
    /// <summary>
    /// Another mid 1104 table action, this one marked by "1" set to the number 10.
    /// </summary>
    public static JSONObject GetOnHandCardPlayer(string MatchID) {

        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", 1104);
        jsnData.AddField("uid", BaseGameController.myPlayer.Uid.ToString());
        jsnData.AddField("match_id", MatchID);
        jsnData.AddField("1", 10);

        return jsnData;
    }
    #region PHOM
    // Dnag bai
    public static JSONObject PhomDanhBai(string matchID, string cards)
    {
        // Phom messages use mids 89 to 95 with matchID under "8" and, where cards are involved,
        // the card string under "a". None adds a uid, so none reads myPlayer.
        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", (int)ActionTypes.ACTION_GAME_PHOM_DANH);
        jsnData.AddField("8", matchID);
        jsnData.AddField("a", cards);
        return jsnData;
    }
    // Boc bai
    public static JSONObject PhomBocBai(string matchID)
    {
        // Carries only the match under "8"; PhomAnBai and PhomU follow the same shape with their
        // own mids.
        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", (int)ActionTypes.ACTION_GAME_PHOM_BOCBAI);
        jsnData.AddField("8", matchID);
        return jsnData;
    }
    

    // An bai
    public static JSONObject PhomAnBai(string matchID)
    {
        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", (int)ActionTypes.ACTION_GAME_PHOM_ANBAI);
        jsnData.AddField("8", matchID);
        return jsnData;
    }
    // Ha bai
    public static JSONObject PhomHaBai(string matchID, string cards)
    {
        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", (int)ActionTypes.ACTION_GAME_PHOM_HABAI);
        jsnData.AddField("8", matchID);
        jsnData.AddField("a", cards);
        return jsnData;
    }
    // U
    public static JSONObject PhomU(string matchID)
    {
        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", 89);
        jsnData.AddField("8", matchID);
        return jsnData;
    }
    public static JSONObject PhomGuiBai(string matchID, string cards)
    {
        // Same layout as PhomDanhBai and PhomHaBai: the match under "8" and the caller's card
        // string under "a".
        JSONObject jsnData = new JSONObject(JSONObject.Type.OBJECT);
        jsnData.AddField("mid", (int)ActionTypes.ACTION_GAME_PHOM_GUIBAI);
        jsnData.AddField("8", matchID);
        jsnData.AddField("a", cards);
        return jsnData;
    }
    #endregion
}
