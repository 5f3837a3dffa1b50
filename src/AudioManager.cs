using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays one-off sound effects. Each sound gets an AudioSource that is not busy, so sounds can
/// overlap; a new source is added when all of them are playing.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private static AudioManager instance;

    public static AudioManager Instance
    {
        get { return instance; }
    }

    [Header("Sounds")]
    public AudioClip HitSound;
    public AudioClip BuildingFallSound;
    public AudioClip PositiveButtonSound;
    public AudioClip BuffUpSound;
    public AudioClip BuffDownSound;
    public AudioClip StunSound;

    private List<AudioSource> sources = new List<AudioSource>();

    private void Awake()
    {
        // The last instance to wake wins, as with BGMManager.
        instance = this;
    }

    /// <summary>
    /// Plays the clip once at the given volume (0 to 1). A null clip plays nothing.
    /// </summary>
    public void PlaySound(AudioClip clip, float volume)
    {
        if (clip == null)
        {
            return;
        }

        AudioSource source = GetFreeSource();
        source.clip = clip;
        source.volume = volume;
        source.Play();
    }

    public void PlayHitSound()
    {
        PlaySound(HitSound, 1f);
    }

    public void PlayBuildingFallSound()
    {
        PlaySound(BuildingFallSound, 1f);
    }

    public void PlayPositiveButton()
    {
        PlaySound(PositiveButtonSound, 1f);
    }

    public void PlayBuffUpSound()
    {
        PlaySound(BuffUpSound, 1f);
    }

    public void PlayBuffDownSound()
    {
        PlaySound(BuffDownSound, 1f);
    }

    public void PlayStunSound()
    {
        PlaySound(StunSound, 1f);
    }

    private AudioSource GetFreeSource()
    {
        foreach (AudioSource source in sources)
        {
            if (!source.isPlaying)
            {
                return source;
            }
        }

        AudioSource added = gameObject.AddComponent<AudioSource>();
        sources.Add(added);
        return added;
    }
}
