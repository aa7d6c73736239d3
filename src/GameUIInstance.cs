/*
 * The popup prefabs that the screens share, loaded from Resources the first time each is asked for.
 */
using UnityEngine;

public class GameUIInstance
{
    private static GameObject popup;
    private static GameObject notificationOutGame;
    private static GameObject loading;

    public static GameObject GetPopup()
    {
        if (popup == null)
        {
            popup = Resources.Load<GameObject>("Prefabs/Popup");
        }
        return popup;
    }

    public static GameObject GetNotificationOutGame()
    {
        if (notificationOutGame == null)
        {
            notificationOutGame = Resources.Load<GameObject>("Prefabs/NotificationOutGame");
        }
        return notificationOutGame;
    }

    public static GameObject GetLoading()
    {
        if (loading == null)
        {
            loading = Resources.Load<GameObject>("Prefabs/PopupLoading");
        }
        return loading;
    }
}
