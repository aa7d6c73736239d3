/*
 * The popup prefabs and end-of-game images that the screens share, loaded from Resources the first time each is asked for
 * (InitInstance loads them all at once).
 */
using UnityEngine;

/// <summary>
/// Every getter goes through Load, so each prefab is read from Resources at most once while it
/// loads successfully, and later calls return the same object.
/// </summary>
public class GameUIInstance
{
    /// <summary>
    /// Each static field caches one prefab. It stays null until its getter is first called, then
    /// keeps the asset for the rest of the app, across scene loads.
    /// </summary>
    private static GameObject popup;
    private static GameObject notificationOutGame;
    private static GameObject loading;
    private static GameObject popupChangePassword;
    private static GameObject popupEditProfile;
    private static GameObject popupUserProfile;
    private static GameObject popUpCard;
    private static GameObject popupShop;
    private static GameObject popupSetting;
    private static GameObject imgBetType;
    private static GameObject imgEndGameWin;
    private static GameObject imgEndGameLose;
    private static GameObject imgEndGameHoa;
    private static GameObject imgEndGameNhat;
    private static GameObject imgEndGameNhi;
    private static GameObject imgEndGameBa;
    private static GameObject imgEndGameBet;
    private static GameObject imgEndGameCong;
    private static GameObject imgEndGameToiTrang;

    /// <summary>
    /// The field is passed by ref so that Load fills the cache itself. Resources.Load gives null
    /// when no asset sits at the path, so a missing prefab is looked up again on every call and the
    /// caller gets null.
    /// </summary>
    private static GameObject Load(ref GameObject prefab, string path)
    {
        if (prefab == null)
        {
            prefab = Resources.Load<GameObject>(path);
        }
        return prefab;
    }

    /// <summary>
    /// Preloads only the eight popup prefabs. The setting popup, the bet-type image and the
    /// end-game images still load on their first Get call.
    /// </summary>
    public static void InitInstance()
    {
        GetPopup();
        GetNotificationOutGame();
        GetLoading();
        GetPopupChangePassword();
        GetPopupEditProfile();
        GetPopupUserProfile();
        GetPopUpCard();
        GetPopupShop();
    }

    /// <summary>
    /// These return the loaded prefab asset, not an object in the scene, so a caller has to
    /// instantiate it to show anything.
    /// </summary>
    public static GameObject GetPopup() { return Load(ref popup, "Prefabs/Popup"); }
    public static GameObject GetNotificationOutGame() { return Load(ref notificationOutGame, "Prefabs/NotificationOutGame"); }
    public static GameObject GetLoading() { return Load(ref loading, "Prefabs/PopupLoading"); }
    public static GameObject GetPopupChangePassword() { return Load(ref popupChangePassword, "Prefabs/PopupChangePassword"); }
    public static GameObject GetPopupEditProfile() { return Load(ref popupEditProfile, "Prefabs/PopupEditProfile"); }
    public static GameObject GetPopupUserProfile() { return Load(ref popupUserProfile, "Prefabs/PopupUserProfile"); }
    public static GameObject GetPopUpCard() { return Load(ref popUpCard, "Prefabs/PopupCard"); }
    public static GameObject GetPopupShop() { return Load(ref popupShop, "Prefabs/PopupShop"); }
    public static GameObject GetPopupSetting() { return Load(ref popupSetting, "Prefabs/PopupSetting"); }
    public static GameObject GetImgBetType() { return Load(ref imgBetType, "Prefabs/ImgBetType"); }
    /// <summary>
    /// The end-game images all live under Prefabs/EndGame and are loaded one by one, each only when
    /// its getter is first asked.
    /// </summary>
    public static GameObject GetImgEndGameWin() { return Load(ref imgEndGameWin, "Prefabs/EndGame/Win"); }
    public static GameObject GetImgEndGameLose() { return Load(ref imgEndGameLose, "Prefabs/EndGame/Lose"); }
    public static GameObject GetImgEndGameHoa() { return Load(ref imgEndGameHoa, "Prefabs/EndGame/Hoa"); }
    public static GameObject GetImgEndGameNhat() { return Load(ref imgEndGameNhat, "Prefabs/EndGame/Nhat"); }
    public static GameObject GetImgEndGameNhi() { return Load(ref imgEndGameNhi, "Prefabs/EndGame/Nhi"); }
    public static GameObject GetImgEndGameBa() { return Load(ref imgEndGameBa, "Prefabs/EndGame/Ba"); }
    public static GameObject GetImgEndGameBet() { return Load(ref imgEndGameBet, "Prefabs/EndGame/Bet"); }
    public static GameObject GetImgEndGameCong() { return Load(ref imgEndGameCong, "Prefabs/EndGame/Cong"); }
    public static GameObject GetImgEndGameToiTrang() { return Load(ref imgEndGameToiTrang, "Prefabs/EndGame/ToiTrang"); }
}
