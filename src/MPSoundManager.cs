/*
 * Plays the game's sound effects from Resources/Sound when in-game sound is on.
 */
using UnityEngine;

/// <summary>
/// A lazily made singleton. It is not a MonoBehaviour, so it builds its own GameObject to hold the
/// AudioSource.
/// </summary>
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
        // The source is made on the first sound actually played, on an object kept across scene
        // loads, so one source serves every scene.
        if (source == null)
        {
            GameObject go = new GameObject("MPSoundManager");
            Object.DontDestroyOnLoad(go);
            source = go.AddComponent<AudioSource>();
        }
        source.PlayOneShot(Resources.Load<AudioClip>("Sound/" + name));
    }

    /// <summary>
    /// Plays the sound repeat times, interval seconds apart.
    /// </summary>
    public void PlaySound(string name, int repeat, float interval)
    {
        for (int i = 0; i < repeat; i++)
        {
            // Each play is delayed by i times interval, turned into milliseconds. For example,
            // repeat 3 with interval 0.5 plays at 0, 500 and 1000 ms.
            BeardedManStudios.Threading.Task.Run(() => PlaySoundOnMainThread(name), (int)(i * interval * 1000));
        }
    }

    private void PlaySoundOnMainThread(string name)
    {
        // The delayed call may run off the main thread, so PlaySound, which touches Unity objects,
        // is queued onto the main thread.
        UnityMainThreadDispatcher.Instance().Enqueue(() => PlaySound(name));
    }
}
