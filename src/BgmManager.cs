/*
 * Plays one looping background track at a time and cross-fades between the menu, battle and revive
 * loops over about a second. SwitchBGM starts a fade-out of the current track, records it per
 * source, and starts a fade-in of the new one. The fade-in first stops any recorded fade-out of
 * its own source, so switching straight back does not leave that track paused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BGMManager : MonoBehaviour
{
    /// <summary>
    /// NONE plays nothing, so switching to it only fades out the current track.
    /// </summary>
    public enum BGM
    {
        MENU,
        BATTLE,
        REVIVE,
        NONE
    };

    private static BGMManager instance;

    /// <summary>
    /// Holds the instance that ran Awake most recently, and is null until then.
    /// </summary>
    public static BGMManager Instance
    {
        get { return instance; }
    }

    [SerializeField] private AudioSource menuLoop;
    [SerializeField] private AudioSource battleLoop;
    [SerializeField] private AudioSource reviveLoop;

    private BGM currentBGM = BGM.NONE;

    // The running fade-out of each track, stopped when that track fades back in.
    private readonly Dictionary<AudioSource, Coroutine> fadeOuts = new Dictionary<AudioSource, Coroutine>();

    public void SwitchBGM(BGM newBGM)
    {
        if (newBGM != currentBGM)
        {
            switch (currentBGM)
            {
                case BGM.MENU:
                    fadeOuts[menuLoop] = StartCoroutine(FadeOutSound(menuLoop));
                    break;

                case BGM.BATTLE:
                    fadeOuts[battleLoop] = StartCoroutine(FadeOutSound(battleLoop));
                    break;

                case BGM.REVIVE:
                    fadeOuts[reviveLoop] = StartCoroutine(FadeOutSound(reviveLoop));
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

            // Updated immediately; a track that fades back in stops its own fade-out.
            currentBGM = newBGM;
        }
    }

    private IEnumerator FadeOutSound(AudioSource source)
    {
        float time = 0;
        // Time adds up frame deltas until it is clamped at 1, so a fade takes about one second:
        // roughly 60 steps at 60 frames per second, with volume going from 1 to 0 before the
        // pause.
        while (time < 1)
        {
            time += Time.deltaTime;
            if (time > 1)
            {
                time = 1;
            }
            yield return new WaitForEndOfFrame();
            source.volume = 1 - time;
        }
        source.Pause();
    }

    private IEnumerator FadeInSound(AudioSource source)
    {
        Coroutine fadeOut;
        if (fadeOuts.TryGetValue(source, out fadeOut) && fadeOut != null)
        {
            StopCoroutine(fadeOut);
        }
        // Volume restarts from 0 even if a stopped fade-out had only partly lowered it.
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
        instance = this;
    }
}
