/*
 * Keeps four settings toggles in step with BaseGameController.appConfig: Start copies the saved
 * values into the toggles, and OnToggleChange writes the changed toggle back and saves. The
 * background-music toggle also shows or hides MusicBg.
 */
using UnityEngine;
using UnityEngine.UI;


public class SettingController : MonoBehaviour
{
    [SerializeField]
    private Toggle _swBgMusic;
    [SerializeField]
    private Toggle _swSound;
    [SerializeField]
    private Toggle _swVibrate;
    [SerializeField]
    private Toggle _swInvited;

    // Use this for initialization
    void Start()
    {
        _swBgMusic.isOn = BaseGameController.appConfig.BackGroundSound;
        _swSound.isOn = BaseGameController.appConfig.InGameSound;
        _swVibrate.isOn = BaseGameController.appConfig.Vibrate;
        _swInvited.isOn = BaseGameController.appConfig.Invited;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnToggleChange(Toggle toggle)
    {
        // The changed toggle is found by reference. A toggle matching none of the four changes no
        // value, but the config is still saved.
        if (toggle == _swBgMusic)
        {
            BaseGameController.appConfig.BackGroundSound = _swBgMusic.isOn;
            if (_swBgMusic.isOn)
            {
                // activeSelf is checked so MusicBg is only switched when its state actually
                // differs.
                if (!BaseGameController.MusicBg.activeSelf)
                {
                    BaseGameController.MusicBg.SetActive(true);
                }
            }
            else
            {
                if (BaseGameController.MusicBg.activeSelf)
                {
                    BaseGameController.MusicBg.SetActive(false);
                }
            }
        }
        //Xóa lời mời
        else if (toggle == _swInvited)
        {
           BaseGameController.appConfig.Invited = _swInvited.isOn;

        }
        else if(toggle == _swVibrate)
        {
           BaseGameController.appConfig.Vibrate = _swVibrate.isOn;
        }
        else if (toggle == _swSound)
        {
           BaseGameController.appConfig.InGameSound = _swSound.isOn;
        }
        BaseGameController.appConfig.SaveAppConfig();
    }
}
