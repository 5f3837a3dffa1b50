// Stand-in for the engine's immediate-mode GUI class. Nothing is drawn: each Label and Button call of an OnGUI
// pass is recorded in GUI.Drawn, and GUI.Press(text) makes the next Button with that text report a click once.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		/// <summary>What the current OnGUI pass drew: ("Label" or "Button", text), in call order.</summary>
		public static readonly List<(string kind, string text)> Drawn = new List<(string, string)>();
		static readonly List<string> pressed = new List<string>();

		/// <summary>The next GUI.Button drawn with this text returns true (once).</summary>
		public static void Press(string text) { pressed.Add(text); }

		/// <summary>Called by the engine before each OnGUI pass.</summary>
		public static void StandInBeginPass() { Drawn.Clear(); }

		internal static void StandInReset() { Drawn.Clear(); pressed.Clear(); }

		public static void Label(Rect position, string text) { Drawn.Add(("Label", text)); }

		public static bool Button(Rect position, string text)
		{
			Drawn.Add(("Button", text));
			return pressed.Remove(text);
		}
	}
}
