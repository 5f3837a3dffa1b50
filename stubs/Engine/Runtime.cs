// Stand-in for the engine's runtime services: Time, Input, Debug, Application, Screen, SleepTimeout and Random,
// all driven by StandInEngine (simulated time, host-set mouse).
using System;

namespace UnityEngine
{
	public static class Time
	{
		static double clock, unscaledClock;

		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		public static float time => (float)clock;
		public static double timeAsDouble => clock;
		public static float unscaledTime => (float)unscaledClock;
		/// <summary>
		/// This reads the simulated clock that Step advances, so it equals unscaledTime and, unlike
		/// Unity's, does not follow real elapsed time.
		/// </summary>
		public static float realtimeSinceStartup => (float)unscaledClock;

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			clock += deltaTime;
			unscaledClock += dt;
		}

		internal static void ResetClock()
		{
			clock = unscaledClock = 0;
			deltaTime = unscaledDeltaTime = 0f;
			timeScale = 1f;
			frameCount = 0;
		}
	}

	public static class Input
	{
		static bool down, held, up;
		static Vector3 position;

		public static Vector3 mousePosition => position;
		public static int touchCount => 0;
		/// <summary>
		/// Only button 0 is simulated, so buttons 1 and 2 always read false here, while Unity
		/// reports them.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
		public static bool GetMouseButton(int button) => button == 0 && held;
		public static bool GetMouseButtonUp(int button) => button == 0 && up;

		internal static void Set(bool downThisFrame, Vector3 pos)
		{
			position = pos;
			if (downThisFrame) { down = held = true; up = false; }
		}

		internal static void EndFrame()
		{
			// A click is down (and held) for one frame and up in the next.
			up = false;
			if (down) { down = held = false; up = true; }
		}

		internal static void ResetInput() { down = held = up = false; position = Vector3.zero; }
	}

	public static class Debug
	{
		static void Write(string prefix, object message)
		{
			string line = prefix + (message == null ? "Null" : message.ToString());
			Console.Error.WriteLine(line);
			StandInEngine.RaiseLog(line);
		}

		public static void Log(object message) => Write("", message);
		public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
		public static void LogWarning(object message) => Write("[Warning] ", message);
		public static void LogError(object message) => Write("[Error] ", message);
		public static void LogException(Exception exception) => Write("[Error] ", exception);
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

	public static class Application
	{
		public static string version => StandInEngine.AppVersion;
		public static string persistentDataPath => StandInEngine.SaveFolder;
		public static bool isPlaying => true;
		public static bool isEditor => false;
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static int targetFrameRate { get; set; } = -1;

		public static void OpenURL(string url)
		{
			StandInEngine.OpenedUrls.Add(url);
			Debug.Log("Application.OpenURL: " + url);
		}

		public static void Quit()
		{
			StandInEngine.QuitRequested = true;
			Debug.Log("Application.Quit");
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width => 1080;
		public static int height => 1920;
		public static float dpi => 420f;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class Random
	{
		static System.Random rng = new System.Random();

		public static void InitState(int seed) => rng = new System.Random(seed);
		/// <summary>
		/// NextDouble never returns 1, so value and the float Range never reach their upper end,
		/// while Unity documents both as inclusive.
		/// </summary>
		public static float value => (float)rng.NextDouble();
		public static int Range(int min, int max) => min == max ? min : min + (int)Math.Floor(rng.NextDouble() * (max - min));
		public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f) return v;
				}
			}
		}
	}
}
