// Stand-in for the engine's audio: AudioClip, AudioSource and AudioListener. No sound is made; a source
// "plays" for its clip's length (scaled by pitch, measured in unscaled game time) or forever when looping.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip
			{
				name = name, samples = lengthSamples, channels = channels, frequency = frequency,
				length = frequency > 0 ? (float)lengthSamples / frequency : 0f
			};
		}
	}

	public class AudioSource : Behaviour
	{
		[field: SerializeField] public AudioClip clip { get; set; }
		[field: SerializeField] public bool loop { get; set; }
		[field: SerializeField] public bool mute { get; set; }
		[field: SerializeField] public float pitch { get; set; } = 1f;
		[SerializeField] float m_Volume = 1f;

		bool playing, paused;
		float startTime, pausedAt, oneShotEnd;

		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }

		static float Now { get { return Time.unscaledTime; } }

		float Duration { get { return clip != null ? clip.length / Math.Max(Math.Abs(pitch), 0.0001f) : 0f; } }

		/// <summary>Playback position in seconds of the clip.</summary>
		public float time
		{
			// This stub gives time only a getter, while Unity's AudioSource.time can also be set
			// to seek within the clip.
			get
			{
				if (!playing || clip == null) return 0f;
				float t = ((paused ? pausedAt : Now) - startTime) * Math.Abs(pitch);
				return loop && clip.length > 0 ? t % clip.length : Math.Min(t, clip.length);
			}
		}

		public bool isPlaying
		{
			get
			{
				if (paused) return false;
				bool main = playing && clip != null && (loop || Now - startTime < Duration);
				return main || Now < oneShotEnd;
			}
		}

		public void Play()
		{
			if (clip == null) return;
			playing = true;
			paused = false;
			startTime = Now;
		}

		public void Stop() { playing = false; paused = false; oneShotEnd = 0f; }

		public void Pause()
		{
			if (paused || !isPlaying) return;
			paused = true;
			pausedAt = Now;
		}

		public void UnPause()
		{
			if (!paused) return;
			paused = false;
			float away = Now - pausedAt;
			startTime += away;
			if (oneShotEnd > 0f) oneShotEnd += away;
		}

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		/// <summary>
		/// This stub ignores volumeScale and only extends how long isPlaying stays true, while
		/// Unity plays the clip scaled by volumeScale.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			oneShotEnd = Math.Max(oneShotEnd, Now + clip.length / Math.Max(Math.Abs(pitch), 0.0001f));
		}
	}

	public class AudioListener : Behaviour
	{
		static float s_Volume = 1f;
		public static float volume { get { return s_Volume; } set { s_Volume = Mathf.Clamp01(value); } }
		public static bool pause { get; set; }

		internal static void StandInReset() { s_Volume = 1f; pause = false; }
	}
}
