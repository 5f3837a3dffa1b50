// The command interpreter: starts a game on the stand-in engine, runs frames on simulated time with
// a fixed step, plays typed commands as a finger would and prints what the player sees.
// Commands: show | tap PATH | hold PATH SECONDS | touch left|right | drag PATH DX DY |
// slide PATH VALUE | pick PATH INDEX | wait SECONDS | back | pause | resume | quit
// Output: show prints `screen`, `panel`, `msgbox`, then per visible object in scene order `text`,
// `image` (named sprites: portraits, type icons...), `bar` (fill 0..1), `slider`, `dropdown` and
// `button` (" (off)" when it can't be pressed), `flag` (a map flag in view: tap it) and `tower` (the training
// tower's floors) lines; other commands print `error: ...` for a wrong
// path or command, `exception: ...` when a game script threw, `url ...` for opened links, `quit`.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Game
{
	public const float FrameStep = 1f / 30f;

	/// <summary>Simulated time run after each command (other than show and wait) so transitions finish.</summary>
	public const float SettleTime = 0.5f;

	readonly StringBuilder output = new StringBuilder();
	int urlsSeen;

	public bool Quit { get; private set; }

	/// <summary>A new game on a fresh engine; version (Application.version) stays the stand-in's default when null.</summary>
	public static Game Start(string saveDir, int seed, string version = null)
	{
		StandInEngine.Reset();
		// The game's static events and product list would outlive a game started in this process.
		Monster.MonsterUnlocked = null;
		EnergyRefiller.EnergyRefresh = null;
		TrainingRefiller.TrainingRefresh = null;
		SaveData.PlayerLevelChanged = null;
		PluginInterface.products = null;
		if (version != null)
		{
			StandInEngine.AppVersion = version;
		}
		Blanks.Reset();
		Directory.CreateDirectory(saveDir);
		StandInEngine.SaveFolder = saveDir;
		UnityEngine.Random.InitState(seed);
		StandInEngine.RegisterScene("LoadingScene", LoadingSceneBuilder.Build);
		StandInEngine.RegisterScene("GameScene", GameSceneBuilder.Build);
		StandInEngine.LoadScene("LoadingScene");
		Game game = new Game();
		game.Frames(1);
		return game;
	}

	/// <summary>Runs one command line and returns what it printed.</summary>
	public string Run(string line)
	{
		output.Clear();
		line = line == null ? string.Empty : line.Trim();
		if (line.Length == 0 || line.StartsWith("#"))
		{
			return string.Empty;
		}
		string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		try
		{
			Execute(words[0].ToLowerInvariant(), words);
		}
		catch (CommandError e)
		{
			Print("error: " + e.Message);
		}
		catch (Exception e)
		{
			// A game script failed in a handler; the engine would log it and go on.
			Exception inner = e is System.Reflection.TargetInvocationException && e.InnerException != null ? e.InnerException : e;
			Print("exception: " + inner.GetType().Name + ": " + inner.Message);
			Console.Error.WriteLine(inner);
		}
		return output.ToString();
	}

	public string Show()
	{
		output.Clear();
		DoShow();
		return output.ToString();
	}

	void Execute(string cmd, string[] w)
	{
		switch (cmd)
		{
			case "show":
				DoShow();
				return;
			case "wait":
				Need(w, 2);
				Wait(Number(w[1]));
				return;
			case "tap":
				Need(w, 2);
				GameObject target = Find(Join(w, 1, w.Length));
				TournamentFlag flag = target.GetComponent<TournamentFlag>();
				if (flag != null)
				{
					TapFlag(flag);
				}
				else
				{
					Tap(target);
				}
				break;
			case "hold":
				Need(w, 3);
				Hold(Find(Join(w, 1, w.Length - 1)), Number(w[w.Length - 1]));
				break;
			case "touch":
				Need(w, 2);
				Touch(w[1]);
				break;
			case "drag":
				Need(w, 4);
				Drag(Find(Join(w, 1, w.Length - 2)), Number(w[w.Length - 2]), Number(w[w.Length - 1]));
				break;
			case "slide":
				Need(w, 3);
				Slide(Find(Join(w, 1, w.Length - 1)), Number(w[w.Length - 1]));
				break;
			case "pick":
				Need(w, 3);
				Pick(Find(Join(w, 1, w.Length - 1)), (int)Number(w[w.Length - 1]));
				break;
			case "back":
				// The device's back key, on any screen: what the top bar's back button calls.
				MenuManager.Instance.BackPressed();
				break;
			case "pause":
				StandInEngine.SendApplicationFocus(false);
				StandInEngine.SendApplicationPause(true);
				break;
			case "resume":
				StandInEngine.SendApplicationPause(false);
				StandInEngine.SendApplicationFocus(true);
				break;
			case "quit":
				StandInEngine.SendApplicationQuit();
				Quit = true;
				return;
			default:
				throw new CommandError("unknown command '" + cmd + "'");
		}
		Wait(SettleTime);
		// Links the game opened (Application.OpenURL) go to the browser; say so.
		for (; urlsSeen < StandInEngine.OpenedUrls.Count; urlsSeen++)
		{
			Print("url " + StandInEngine.OpenedUrls[urlsSeen]);
		}
		if (StandInEngine.QuitRequested)
		{
			Print("quit");
			Quit = true;
		}
	}

	// ---- time ----

	public void Wait(float seconds)
	{
		Frames(Mathf.Max(1, Mathf.RoundToInt(seconds / FrameStep)));
	}

	public void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			StandInEngine.Step(FrameStep);
		}
	}

	// ---- input ----

	void Tap(GameObject go, Vector2? position = null)
	{
		Touchable(go);
		PointerEventData data = Pointer(go);
		data.position = data.pressPosition = position ?? data.position;
		Fire(go, EventTriggerType.PointerDown, data);
		Fire(go, EventTriggerType.PointerClick, data);
		Fire(go, EventTriggerType.PointerUp, data);
		Fire(go, EventTriggerType.PointerExit, data);
	}

	/// <summary>A finger on a map flag presses the map image where the flag is seen.</summary>
	void TapFlag(TournamentFlag flag)
	{
		Vector2? seen = Seen(flag);
		if (seen == null)
		{
			throw new CommandError(PathOf(flag.gameObject) + " is not in view");
		}
		Tap(Ui.Get<RectTransform>(UnityEngine.Object.FindObjectOfType<MapScreen>(), "mapImage").gameObject, seen);
	}

	/// <summary>
	/// Where a flag's touch point is seen on the screen through the map camera, null when out of view;
	/// the map image covers the screen, so the camera's viewport spans it.
	/// </summary>
	static Vector2? Seen(TournamentFlag flag)
	{
		Camera camera = flag.GetComponentInParent<MapRenderer>().GetComponentInChildren<Camera>();
		Vector3 v = camera.WorldToViewportPoint(flag.GetComponentInChildren<MapTouchPoint>().transform.position);
		if (v.z <= 0f || v.x < 0f || v.x > 1f || v.y < 0f || v.y > 1f)
		{
			return null;
		}
		return new Vector2(v.x * Screen.width, v.y * Screen.height);
	}

	void Hold(GameObject go, float seconds)
	{
		Touchable(go);
		PointerEventData data = Pointer(go);
		Fire(go, EventTriggerType.PointerDown, data);
		Wait(seconds);
		Fire(go, EventTriggerType.PointerUp, data);
		Fire(go, EventTriggerType.PointerExit, data);
	}

	void Touch(string side)
	{
		float x;
		if (side == "left")
		{
			x = Screen.width / 4f;
		}
		else if (side == "right")
		{
			x = Screen.width * 3f / 4f;
		}
		else
		{
			throw new CommandError("touch left or touch right");
		}
		Vector3 p = new Vector3(x, Screen.height / 2f, 0f);
		StandInEngine.SetMouse(true, p);
		Frames(1);
		StandInEngine.SetMouse(false, p);
	}

	void Drag(GameObject go, float dx, float dy)
	{
		Touchable(go);
		const int steps = 10;
		PointerEventData data = Pointer(go);
		Fire(go, EventTriggerType.PointerDown, data);
		Fire(go, EventTriggerType.BeginDrag, data);
		Vector2 step = new Vector2(dx / steps, dy / steps);
		for (int i = 0; i < steps; i++)
		{
			data.delta = step;
			data.position += step;
			Fire(go, EventTriggerType.Drag, data);
			Frames(1);
		}
		data.delta = Vector2.zero;
		Fire(go, EventTriggerType.EndDrag, data);
		Fire(go, EventTriggerType.PointerUp, data);
	}

	void Slide(GameObject go, float value)
	{
		Touchable(go);
		Slider slider = go.GetComponent<Slider>();
		if (slider == null)
		{
			throw new CommandError(PathOf(go) + " is not a slider");
		}
		slider.value = value;
	}

	void Pick(GameObject go, int index)
	{
		Touchable(go);
		TMP_Dropdown dropdown = go.GetComponent<TMP_Dropdown>();
		if (dropdown == null)
		{
			throw new CommandError(PathOf(go) + " is not a dropdown");
		}
		dropdown.value = index;
	}

	static PointerEventData Pointer(GameObject go)
	{
		PointerEventData data = new PointerEventData(EventSystem.current);
		data.button = PointerEventData.InputButton.Left;
		data.position = new Vector2(Screen.width / 2f, Screen.height / 2f);
		data.pressPosition = data.position;
		return data;
	}

	/// <summary>What a finger can reach: shown, not behind the message box, not under a blocker.</summary>
	void Touchable(GameObject go)
	{
		if (!go.activeInHierarchy)
		{
			throw new CommandError(PathOf(go) + " is not shown");
		}
		GameObject box = MsgBoxPanel();
		// The top bar's back button also stands for the device's back key, which works over the box.
		bool deviceBack = MenuManager.Instance != null && go == Ui.Get<Button>(MenuManager.Instance.MenuTopBar, "backButton").gameObject;
		if (box != null && box.activeInHierarchy && !IsUnder(go, box) && !deviceBack)
		{
			throw new CommandError("the message box is in front of " + PathOf(go));
		}
		for (int i = 0; i < go.transform.childCount; i++)
		{
			Transform c = go.transform.GetChild(i);
			Image blocker = c.GetComponent<Image>();
			if (c.name == "Blocker" && c.gameObject.activeInHierarchy && blocker != null && blocker.enabled)
			{
				throw new CommandError(PathOf(go) + " is blocked");
			}
		}
	}

	/// <summary>
	/// Sends one pointer event the way the event system does: to the nearest object, from the
	/// target up, that handles it.
	/// </summary>
	static void Fire(GameObject target, EventTriggerType type, PointerEventData data)
	{
		switch (type)
		{
			case EventTriggerType.PointerDown: ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler); break;
			case EventTriggerType.PointerUp: ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerUpHandler); break;
			case EventTriggerType.PointerClick: ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerClickHandler); break;
			case EventTriggerType.PointerExit: ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerExitHandler); break;
			case EventTriggerType.BeginDrag: ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.beginDragHandler); break;
			case EventTriggerType.Drag: ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.dragHandler); break;
			case EventTriggerType.EndDrag: ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.endDragHandler); break;
		}
	}

	// ---- show ----

	void DoShow()
	{
		string screen = CurrentScreen();
		if (screen != null)
		{
			Print("screen " + screen);
		}
		foreach (GameObject panel in GameSceneBuilder.Overlays)
		{
			if (panel != null && panel.activeInHierarchy)
			{
				Print("panel " + panel.name);
			}
		}
		GameObject box = MsgBoxPanel();
		if (box != null && box.activeInHierarchy)
		{
			AVMsgBox msg = box.transform.parent.GetComponent<AVMsgBox>();
			string buttons = string.Empty;
			foreach (string b in new[] { "yesButton", "noButton", "okButton" })
			{
				GameObject bo = Ui.Get<GameObject>(msg, b);
				if (bo.activeSelf)
				{
					buttons += (buttons.Length > 0 ? " " : string.Empty) + b.Substring(0, b.Length - 6).ToUpperInvariant();
				}
			}
			Print("msgbox " + OneLine(Ui.Get<TextMeshProUGUI>(msg, "titleText").text) + " | " + OneLine(Ui.Get<TextMeshProUGUI>(msg, "messageText").text) + " | " + buttons);
		}
		foreach (Node n in Nodes())
		{
			if (!n.Go.activeInHierarchy)
			{
				continue;
			}
			foreach (Component c in n.Go.GetComponents<Component>())
			{
				Behaviour b = c as Behaviour;
				if (b != null && !b.enabled)
				{
					continue;
				}
				if (c is Text)
				{
					string text = ((Text)c).text;
					if (!string.IsNullOrEmpty(text))
					{
						Print("text " + n.Path + ": " + OneLine(text));
					}
				}
				else if (c is TMP_Text)
				{
					string text = ((TMP_Text)c).text;
					if (!string.IsNullOrEmpty(text))
					{
						Print("text " + n.Path + ": " + OneLine(text));
					}
				}
				else if (c is Image)
				{
					Sprite sprite = ((Image)c).sprite;
					if (sprite != null && !string.IsNullOrEmpty(sprite.name) && sprite.name != "Blank")
					{
						Print("image " + n.Path + ": " + sprite.name);
					}
				}
				else if (c is InfoBar)
				{
					Print("bar " + n.Path + ": " + Fill(((InfoBar)c).Bar.localScale.x));
				}
				else if (c is PlayerLevelBar)
				{
					Print("bar " + n.Path + ": " + Fill(((PlayerLevelBar)c).Bar.localScale.x));
				}
				else if (c is RampageBar)
				{
					Print("bar " + n.Path + ": " + Fill(1f - ((RampageBar)c).Bar.localScale.y));
				}
				else if (c is Slider)
				{
					Print("slider " + n.Path + ": " + ((Slider)c).value.ToString("0.##", CultureInfo.InvariantCulture));
				}
				else if (c is TMP_Dropdown)
				{
					TMP_Dropdown d = (TMP_Dropdown)c;
					string option = d.value < d.options.Count ? d.options[d.value].text : d.value.ToString();
					Print("dropdown " + n.Path + ": " + option);
				}
				else if (c is Button)
				{
					Print("button " + n.Path + (((Button)c).IsInteractable() ? string.Empty : " (off)"));
				}
				else if (c is TournamentFlag && Seen((TournamentFlag)c) != null)
				{
					Print("flag " + n.Path);
				}
				else if (c is TimberBuildingController)
				{
					// The training tower as the player sees it (once it is built): what each floor has on which side.
					Queue<TimberBuilding> tower = Ui.Get<Queue<TimberBuilding>>(c, "activeBuildings");
					if (tower != null)
					{
						List<string> floors = new List<string>();
						foreach (TimberBuilding floor in tower)
						{
							floors.Add(floor.Type.ToString());
						}
						Print("tower (bottom up): " + string.Join(" | ", floors));
					}
				}
			}
		}
	}

	static string Fill(float f)
	{
		return Mathf.Clamp01(f).ToString("0.00", CultureInfo.InvariantCulture);
	}

	static string CurrentScreen()
	{
		MenuManager mm = MenuManager.Instance;
		if (mm != null)
		{
			Menu menu = Ui.Get<Menu>(mm, "currentMenu");
			return menu != null ? menu.gameObject.name : null;
		}
		foreach (GameObject root in StandInEngine.Roots)
		{
			if (root != null && root.GetComponent<LoadingScene>() != null)
			{
				return root.name;
			}
		}
		return null;
	}

	static GameObject MsgBoxPanel()
	{
		foreach (GameObject root in StandInEngine.Roots)
		{
			if (root != null && root.GetComponent<AVMsgBox>() != null)
			{
				return Ui.Get<GameObject>(root.GetComponent<AVMsgBox>(), "panel");
			}
		}
		return null;
	}

	static string OneLine(string s)
	{
		return s.Replace("\r", string.Empty).Replace("\n", "\\n");
	}

	// ---- paths ----

	struct Node
	{
		public GameObject Go;
		public string Path;
	}

	/// <summary>
	/// Every live object with its path: names from the root joined by '/', "(Clone)" left out, and
	/// siblings of the same name told apart as Name#1, Name#2 ... in sibling order.
	/// </summary>
	static List<Node> Nodes()
	{
		List<Node> nodes = new List<Node>();
		List<GameObject> roots = new List<GameObject>();
		foreach (GameObject root in StandInEngine.Roots)
		{
			if (root != null)
			{
				roots.Add(root);
			}
		}
		Add(nodes, roots, string.Empty);
		return nodes;
	}

	static void Add(List<Node> nodes, List<GameObject> objects, string prefix)
	{
		Dictionary<string, int> counts = new Dictionary<string, int>();
		foreach (GameObject go in objects)
		{
			string n = Name(go);
			counts[n] = counts.ContainsKey(n) ? counts[n] + 1 : 1;
		}
		Dictionary<string, int> seen = new Dictionary<string, int>();
		foreach (GameObject go in objects)
		{
			string n = Name(go);
			if (counts[n] > 1)
			{
				seen[n] = seen.ContainsKey(n) ? seen[n] + 1 : 1;
				n += "#" + seen[n];
			}
			string path = prefix + n;
			nodes.Add(new Node { Go = go, Path = path });
			List<GameObject> children = new List<GameObject>();
			for (int i = 0; i < go.transform.childCount; i++)
			{
				children.Add(go.transform.GetChild(i).gameObject);
			}
			Add(nodes, children, path + "/");
		}
	}

	static string Name(GameObject go)
	{
		string n = go.name;
		while (n.EndsWith("(Clone)"))
		{
			n = n.Substring(0, n.Length - 7).TrimEnd();
		}
		return n;
	}

	public static string PathOf(GameObject go)
	{
		foreach (Node n in Nodes())
		{
			if (n.Go == go)
			{
				return n.Path;
			}
		}
		return go.name;
	}

	/// <summary>
	/// A path names one object: exactly, or by a unique ending after a '/'; among several
	/// matches the one shown wins when it is the only one shown.
	/// </summary>
	public static GameObject Find(string path)
	{
		path = path.Trim('/');
		List<Node> nodes = Nodes();
		List<Node> matches = new List<Node>();
		foreach (Node n in nodes)
		{
			if (n.Path == path)
			{
				return n.Go;
			}
			if (n.Path.EndsWith("/" + path))
			{
				matches.Add(n);
			}
		}
		if (matches.Count == 1)
		{
			return matches[0].Go;
		}
		if (matches.Count == 0)
		{
			throw new CommandError("no object " + path);
		}
		List<Node> shown = matches.FindAll(n => n.Go.activeInHierarchy);
		if (shown.Count == 1)
		{
			return shown[0].Go;
		}
		List<string> names = new List<string>();
		foreach (Node n in (shown.Count > 0 ? shown : matches))
		{
			names.Add(n.Path);
		}
		throw new CommandError("ambiguous path " + path + ": " + string.Join(", ", names));
	}

	static bool IsUnder(GameObject go, GameObject parent)
	{
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			if (t.gameObject == parent)
			{
				return true;
			}
		}
		return false;
	}

	// ---- helpers ----

	void Print(string line)
	{
		output.Append(line).Append('\n');
	}

	static void Need(string[] w, int count)
	{
		if (w.Length < count)
		{
			throw new CommandError("missing argument for " + w[0]);
		}
	}

	static string Join(string[] w, int from, int to)
	{
		if (to <= from)
		{
			throw new CommandError("missing path");
		}
		return string.Join(" ", w, from, to - from);
	}

	static float Number(string s)
	{
		float f;
		if (!float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
		{
			throw new CommandError("not a number: " + s);
		}
		return f;
	}

	class CommandError : Exception
	{
		public CommandError(string message) : base(message)
		{
		}
	}
}
