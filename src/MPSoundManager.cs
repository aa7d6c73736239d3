/*
 * Plays the game's sound effects from Resources/Sound when in-game sound is on.
 */
using UnityEngine;

public class MPSoundManager
{
    private static MPSoundManager instance;
    private AudioSource source;

    public static MPSoundManager getInstance()
    {
        if (instance == null)
        {
            instance = new MPSoundManager();
        }
        return instance;
    }

    public void PlaySound(string name)
    {
        if (!BaseGameController.appConfig.InGameSound)
        {
            return;
        }
        if (source == null)
        {
            GameObject go = new GameObject("MPSoundManager");
            Object.DontDestroyOnLoad(go);
            source = go.AddComponent<AudioSource>();
        }
        source.PlayOneShot(Resources.Load<AudioClip>("Sound/" + name));
    }
}
