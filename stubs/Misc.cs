// Stand-in for the engine's Resources, TextAsset, SystemInfo and AndroidJavaObject, and the reset of every
// stand-in service's static state (StandInServices.Reset, called by StandInEngine.Reset).
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset() : this("") { }
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
		public string text { get { return Encoding.UTF8.GetString(data); } }
		public byte[] bytes { get { return data; } }
	}

	/// <summary>The game ships no Resources folder, so nothing is found.</summary>
	public static class Resources
	{
		public static Object Load(string path, Type systemTypeInstance) { return null; }
	}

	public static class SystemInfo
	{
		public static string deviceModel
		{
			get
			{
				try
				{
					string p = "/sys/class/dmi/id/product_name";
					if (File.Exists(p)) { string s = File.ReadAllText(p).Trim(); if (s != "") return s; }
				}
				catch (Exception) { }
				return RuntimeInformation.OSArchitecture + " computer";
			}
		}

		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
	}

	/// <summary>Java objects exist only on Android; here none can be made or called.</summary>
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { throw new PlatformNotSupportedException("AndroidJavaObject: no Java VM"); }
		public void Call(string methodName, params object[] args) { throw new PlatformNotSupportedException("AndroidJavaObject: no Java VM"); }
		public T Call<T>(string methodName, params object[] args) { throw new PlatformNotSupportedException("AndroidJavaObject: no Java VM"); }
		public void CallStatic(string methodName, params object[] args) { throw new PlatformNotSupportedException("AndroidJavaObject: no Java VM"); }
		public T CallStatic<T>(string methodName, params object[] args) { throw new PlatformNotSupportedException("AndroidJavaObject: no Java VM"); }
		public void Dispose() { }
	}

	/// <summary>Clears the static state of the stand-in services (GUI record, blits, camera hooks, audio listener,
	/// ads, billing).</summary>
	public static class StandInServices
	{
		public static void Reset()
		{
			GUI.StandInReset();
			Graphics.StandInBlits.Clear();
			Camera.onPreCull = null;
			Camera.onPreRender = null;
			AudioListener.StandInReset();
			Advertisements.Advertisement.StandInReset();
			OnePF.OpenIAB.StandInReset();
		}
	}
}
