using System.Collections;
using UnityEngine;

/// <summary>
/// Crossfades between looping tracks; only one is current and NONE plays nothing.
/// </summary>
public class BGMManager : MonoBehaviour
{
    public enum BGM
    {
        MENU,
        BATTLE,
        REVIVE,
        NONE
    };

    private static BGMManager instance;

    public static BGMManager Instance
    {
        get { return instance; }
    }

    [SerializeField] private AudioSource menuLoop;
    [SerializeField] private AudioSource battleLoop;
    [SerializeField] private AudioSource reviveLoop;

    private BGM currentBGM = BGM.NONE;

    public void SwitchBGM(BGM newBGM)
    {
        // Asking for the current track again does nothing, so a playing loop is not restarted.
        if (newBGM != currentBGM)
        {
            switch (currentBGM)
            {
                case BGM.MENU:
                    StartCoroutine(FadeOutSound(menuLoop));
                    break;

                case BGM.BATTLE:
                    StartCoroutine(FadeOutSound(battleLoop));
                    break;

                case BGM.REVIVE:
                    StartCoroutine(FadeOutSound(reviveLoop));
                    break;
            }

            switch (newBGM)
            {
                case BGM.MENU:
                    StartCoroutine(FadeInSound(menuLoop));
                    break;

                case BGM.BATTLE:
                    StartCoroutine(FadeInSound(battleLoop));
                    break;

                case BGM.REVIVE:
                    StartCoroutine(FadeInSound(reviveLoop));
                    break;
            }

            // Updated immediately, so a switch during a fade fades the new track out while the old
            // fade may still be running.
            currentBGM = newBGM;
        }
    }

    private IEnumerator FadeOutSound(AudioSource source)
    {
        float time = 0;
        while (time < 1)
        {
            // The clamp keeps the fade at one second and volume within 0 to 1.
            time += Time.deltaTime;
            if (time > 1)
            {
                time = 1;
            }
            // Volume is set after the wait, so the final value of 0 lands before Pause.
            yield return new WaitForEndOfFrame();
            source.volume = 1 - time;
        }
        // Pause, not Stop, keeps the position, but FadeInSound's Play restarts it.
        source.Pause();
    }

    private IEnumerator FadeInSound(AudioSource source)
    {
        source.volume = 0;
        source.Play();
        float time = 0;
        while (time < 1)
        {
            time += Time.deltaTime;
            if (time > 1)
            {
                time = 1;
            }
            yield return new WaitForEndOfFrame();
            source.volume = time;
        }
    }

    // Use this for initialization
    private void Awake()
    {
        // The last instance to wake wins; Instance is null before any Awake.
        instance = this;
    }
}
