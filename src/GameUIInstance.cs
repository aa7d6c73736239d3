/*
 * The popup prefabs that the screens share, loaded from Resources the first time each is asked for
 * (InitInstance loads them all at once).
 */
using UnityEngine;

public class GameUIInstance
{
    private static GameObject popup;
    private static GameObject notificationOutGame;
    private static GameObject loading;
    private static GameObject popupChangePassword;
    private static GameObject popupEditProfile;
    private static GameObject popupUserProfile;
    private static GameObject popUpCard;
    private static GameObject popupShop;

    private static GameObject Load(ref GameObject prefab, string path)
    {
        if (prefab == null)
        {
            prefab = Resources.Load<GameObject>(path);
        }
        return prefab;
    }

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

    public static GameObject GetPopup() { return Load(ref popup, "Prefabs/Popup"); }
    public static GameObject GetNotificationOutGame() { return Load(ref notificationOutGame, "Prefabs/NotificationOutGame"); }
    public static GameObject GetLoading() { return Load(ref loading, "Prefabs/PopupLoading"); }
    public static GameObject GetPopupChangePassword() { return Load(ref popupChangePassword, "Prefabs/PopupChangePassword"); }
    public static GameObject GetPopupEditProfile() { return Load(ref popupEditProfile, "Prefabs/PopupEditProfile"); }
    public static GameObject GetPopupUserProfile() { return Load(ref popupUserProfile, "Prefabs/PopupUserProfile"); }
    public static GameObject GetPopUpCard() { return Load(ref popUpCard, "Prefabs/PopupCard"); }
    public static GameObject GetPopupShop() { return Load(ref popupShop, "Prefabs/PopupShop"); }
}
