// Stand-in for the engine's player loop: object registry, lifecycle messages, coroutines, Destroy, scenes and the
// StandInEngine API the host and tests use to drive frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class StandInEngine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> scripts = new List<Component>();
		static readonly List<Coroutine> running = new List<Coroutine>();
		static readonly List<(Object obj, double time)> pendingDestroys = new List<(Object, double)>();
		static readonly List<(AsyncOperation op, string scene, int stage)> pendingLoads = new List<(AsyncOperation, string, int)>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
		static bool inStep, endOfFramePhase;
		static string saveFolder;
		static int tempFolderCounter;

		/// <summary>Raised with every Debug.Log line ("[Error] ..." / "[Warning] ..." prefixed for those levels).</summary>
		public static event Action<string> Log;
		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested { get; set; }
		/// <summary>Every URL passed to Application.OpenURL, in order.</summary>
		public static List<string> OpenedUrls { get; } = new List<string>();
		/// <summary>Application.version.</summary>
		public static string AppVersion { get; set; } = "1.0";

		/// <summary>Folder of the PlayerPrefs file and Application.persistentDataPath (a fresh temp folder unless set).</summary>
		public static string SaveFolder
		{
			get
			{
				if (saveFolder == null)
					saveFolder = Path.Combine(Path.GetTempPath(), $"standin-save-{Environment.ProcessId}-{++tempFolderCounter}");
				Directory.CreateDirectory(saveFolder);
				return saveFolder;
			}
			set { saveFolder = value; PlayerPrefs.ClearCache(); }
		}

		/// <summary>Forget every object, scene, coroutine, pending destroy/load, time, input, PlayerPrefs cache and log hook.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects) { go.isDestroyed = true; foreach (Component c in go.components) c.isDestroyed = true; }
			foreach (Coroutine co in running) co.Done = true;
			objects.Clear(); scripts.Clear(); running.Clear(); pendingDestroys.Clear(); pendingLoads.Clear(); scenes.Clear();
			inStep = endOfFramePhase = false;
			saveFolder = null;
			Log = null;
			QuitRequested = false;
			OpenedUrls.Clear();
			AppVersion = "1.0";
			Time.ResetClock();
			Input.ResetInput();
			PlayerPrefs.ClearCache();
			Random.InitState(Environment.TickCount);
			Application.targetFrameRate = -1;
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			StandInServices.Reset();
		}

		public static void RegisterScene(string name, Action build) => scenes[name] = build;

		/// <summary>Destroys every root not kept by DontDestroyOnLoad (OnDisable/OnDestroy run) and builds the named scene.</summary>
		public static void LoadScene(string name)
		{
			if (!scenes.TryGetValue(name, out Action build))
			{
				Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject root in new List<GameObject>(Roots))
				if (!root.dontDestroyOnLoad) DestroyGameObject(root);
			build();
		}

		internal static AsyncOperation LoadSceneAsync(string name)
		{
			if (!scenes.ContainsKey(name))
			{
				Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			AsyncOperation op = new AsyncOperation();
			pendingLoads.Add((op, name, 0));
			return op;
		}

		/// <summary>Every live root GameObject (scene and DontDestroyOnLoad), in creation order.</summary>
		public static IEnumerable<GameObject> Roots
		{
			get
			{
				foreach (GameObject go in objects.ToArray())
					if (!go.isDestroyed && go.transform.parent == null) yield return go;
			}
		}

		/// <summary>One frame: advance time, scene loads, Start, Update, coroutines, LateUpdate, end-of-frame coroutines, Destroy.</summary>
		public static void Step(float dt)
		{
			inStep = true;
			try
			{
				// Time moves by the dt the caller passes, not by real elapsed time, so a test sets
				// deltaTime and frameCount exactly.
				Time.Advance(dt);
				AdvanceSceneLoads();
				RunStarts();
				foreach (Component c in scripts.ToArray())
					if (c.live && c.started && !c.isDestroyed) Call(c, "Update");
				ResumeCoroutines(false);
				foreach (Component c in scripts.ToArray())
					if (c.live && c.started && !c.isDestroyed) Call(c, "LateUpdate");
				endOfFramePhase = true;
				ResumeCoroutines(true);
				// Pending destroys run after the end-of-frame coroutines, so those coroutines
				// still see objects destroyed this frame. Unity finishes that destruction before
				// rendering, so it is done before WaitForEndOfFrame resumes.
				ProcessDestroys();
				scripts.RemoveAll(c => c.isDestroyed);
				objects.RemoveAll(go => go.isDestroyed);
			}
			finally
			{
				inStep = endOfFramePhase = false;
				Input.EndFrame();
			}
		}

		/// <summary>Calls OnGUI on every active and enabled MonoBehaviour that has it (GUI.Drawn records what they draw).</summary>
		public static void RunOnGUI()
		{
			GUI.StandInBeginPass();
			Broadcast("OnGUI");
		}

		public static void SendApplicationPause(bool paused) => Broadcast("OnApplicationPause", paused);
		public static void SendApplicationFocus(bool focused) => Broadcast("OnApplicationFocus", focused);
		public static void SendApplicationQuit() => Broadcast("OnApplicationQuit");

		/// <summary>Calls methodName(args) on every active and enabled MonoBehaviour that declares it.</summary>
		public static void Broadcast(string methodName, params object[] args)
		{
			foreach (Component c in scripts.ToArray())
				if (c is MonoBehaviour && c.live && !c.isDestroyed)
				{
					MethodInfo m = FindMethod(c.GetType(), methodName, args.Length);
					if (m != null) Invoke(m, c, args);
				}
		}

		/// <summary>Input.GetMouseButtonDown(0)/GetMouseButton(0) are true during the next Step when downThisFrame; the
		/// button is released (GetMouseButtonUp) in the Step after that.</summary>
		public static void SetMouse(bool downThisFrame, Vector3 position) => Input.Set(downThisFrame, position);

		internal static void RaiseLog(string line) => Log?.Invoke(line);

		// ---- registry -------------------------------------------------------------------------------------------

		internal static void Register(GameObject go) => objects.Add(go);

		internal static void RegisterComponent(Component c)
		{
			if (!(c is Transform)) scripts.Add(c);
		}

		internal static IEnumerable<Object> FindAll(Type type)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.isDestroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (Component c in go.components.ToArray())
					if (!c.isDestroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		// ---- lifecycle ------------------------------------------------------------------------------------------

		/// <summary>Brings every component under go up to date with its active state (Awake, OnEnable, OnDisable).</summary>
		internal static void RefreshHierarchy(GameObject go)
		{
			if (go.isDestroyed) return;
			foreach (Component c in go.components.ToArray()) RefreshComponent(c);
			foreach (Transform child in go.transform.children.ToArray()) RefreshHierarchy(child.gameObject);
		}

		internal static void RefreshComponent(Component c)
		{
			GameObject go = c.gameObject;
			if (go == null || c.isDestroyed || go.isDestroyed || c.beingDestroyed) return;
			if (!c.awoken && go.activeInHierarchy)
			{
				c.awoken = true;
				Call(c, "Awake");
				if (c.isDestroyed) return;
			}
			bool active = go.activeInHierarchy;
			bool want = c.awoken && active && (!(c is Behaviour b) || b.enabledFlag);
			if (want && !c.live)
			{
				c.live = true;
				Call(c, "OnEnable");
			}
			else if (!want && c.live)
			{
				c.live = false;
				Call(c, "OnDisable");
			}
			if (!active && c is MonoBehaviour mb) StopCoroutines(mb, co => co.InvokeName == null);
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				bool any = false;
				foreach (Component c in scripts.ToArray())
					if (c.live && !c.started && !c.isDestroyed)
					{
						c.started = any = true;
						// As the engine does, a script that starts also hears OnApplicationPause(false).
						MethodInfo pause = FindMethod(c.GetType(), "OnApplicationPause", 1);
						if (pause != null) Invoke(pause, c, new object[] { false });
						object result = Call(c, "Start");
						if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine, "Start");
					}
				if (!any) return;
			}
		}

		static object Call(Component c, string name) => CallIfPresent(c, name);

		internal static object CallIfPresent(Object o, string name)
		{
			MethodInfo m = FindMethod(o.GetType(), name, 0);
			return m == null ? null : Invoke(m, o, null);
		}

		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			if (methodCache.TryGetValue((type, name, argCount), out MethodInfo found)) return found;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t != typeof(Object) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(flags))
					if (m.Name == name && m.GetParameters().Length == argCount && !m.ContainsGenericParameters) { found = m; break; }
			methodCache[(type, name, argCount)] = found;
			return found;
		}

		static object Invoke(MethodInfo m, object target, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}

		internal static IEnumerator CallForRoutine(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, 0);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError($"Coroutine '{name}' couldn't be started!");
				return null;
			}
			return Invoke(m, mb, null) as IEnumerator;
		}

		// ---- coroutines -----------------------------------------------------------------------------------------

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (owner.gameObject == null || owner.isDestroyed || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(owner, routine, methodName, null);
			running.Add(co);
			Advance(co);
			return co;
		}

		internal static void Invoke(MonoBehaviour owner, string methodName, float time)
		{
			if (FindMethod(owner.GetType(), methodName, 0) == null)
			{
				Debug.LogError($"Trying to Invoke method: {owner.GetType().Name}.{methodName} couldn't be called.");
				return;
			}
			Coroutine co = new Coroutine(owner, InvokeRoutine(owner, methodName, time), null, methodName);
			running.Add(co);
			Advance(co);
		}

		static IEnumerator InvokeRoutine(MonoBehaviour owner, string methodName, float time)
		{
			yield return new WaitForSeconds(time);
			Call(owner, methodName);
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine co in running)
				if (!co.Done && co.Owner == (object)owner && match(co)) co.Done = true;
		}

		// Runs the coroutine until its next wait (nested enumerators are run in place, like the engine does).
		static void Advance(Coroutine co)
		{
			while (!co.Done)
			{
				IEnumerator top = co.Stack[co.Stack.Count - 1];
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Finish(co); return; }
				if (co.Done) return;
				if (!more)
				{
					co.Stack.RemoveAt(co.Stack.Count - 1);
					if (co.Stack.Count == 0) { Finish(co); return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { co.Stack.Add(nested); continue; }
				if (y is Coroutine other && other.Done) continue;
				co.Waiting = y;
				co.ReadyFrame = Time.frameCount + 1;
				if (y is WaitForSeconds w) co.ResumeTime = Time.time + w.seconds;
				else if (y is WaitForEndOfFrame && inStep && !endOfFramePhase) co.ReadyFrame = Time.frameCount;
				return;
			}
		}

		static void Finish(Coroutine co)
		{
			co.Done = true;
			foreach (Coroutine waiter in running.ToArray())
				if (!waiter.Done && waiter.Waiting == co)
				{
					waiter.Waiting = null;
					Advance(waiter);
				}
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in running.ToArray())
			{
				if (co.Done) continue;
				if (co.Owner.isDestroyed) { co.Done = true; continue; }
				object w = co.Waiting;
				if (endOfFrame != w is WaitForEndOfFrame || Time.frameCount < co.ReadyFrame) continue;
				if (w is WaitForSeconds && Time.time + 1e-5f < co.ResumeTime) continue;
				if (w is Coroutine other && !other.Done) continue;
				if (w is AsyncOperation op && !op.isDone) continue;
				// Unity waits a single frame on a yielded object it does not recognise, while this
				// stub holds such an object here until its isDone reads true.
				if (w != null && !(w is YieldInstruction) && IsDoneProperty(w) == false) continue;
				Advance(co);
			}
			running.RemoveAll(co => co.Done);
		}

		// Any other yielded object that has a bool isDone property (or field) is waited on until it is true.
		static bool? IsDoneProperty(object w)
		{
			PropertyInfo p = w.GetType().GetProperty("isDone", BindingFlags.Instance | BindingFlags.Public);
			if (p != null && p.PropertyType == typeof(bool)) return (bool)p.GetValue(w);
			FieldInfo f = w.GetType().GetField("isDone", BindingFlags.Instance | BindingFlags.Public);
			if (f != null && f.FieldType == typeof(bool)) return (bool)f.GetValue(w);
			return null;
		}

		// ---- destroy --------------------------------------------------------------------------------------------

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (obj == null) return;
			pendingDestroys.Add((obj, Time.timeAsDouble + Math.Max(0f, t)));
		}

		static void ProcessDestroys()
		{
			List<(Object obj, double time)> due = pendingDestroys.FindAll(p => p.time <= Time.timeAsDouble + 1e-5);
			pendingDestroys.RemoveAll(p => p.time <= Time.timeAsDouble + 1e-5);
			foreach ((Object obj, double _) in due) DestroyNow(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go) DestroyGameObject(go);
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
			else if (obj is Component c) { DestroyComponent(c); c.gameObject?.components.Remove(c); }
			else obj.isDestroyed = true;
		}

		static void DestroyGameObject(GameObject go)
		{
			if (go.isDestroyed || go.beingDestroyed) return;
			go.beingDestroyed = true;
			foreach (Component c in go.components.ToArray())
				if (c.live) { c.live = false; Call(c, "OnDisable"); }
			foreach (Transform child in go.transform.children.ToArray()) DestroyGameObject(child.gameObject);
			foreach (Component c in go.components.ToArray()) DestroyComponent(c);
			go.transform.SetParentNoNotify(null);
			go.isDestroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.isDestroyed || c.beingDestroyed) return;
			c.beingDestroyed = true;
			if (c.live) { c.live = false; Call(c, "OnDisable"); }
			if (c.awoken) Call(c, "OnDestroy");
			if (c is MonoBehaviour mb) StopCoroutines(mb, co => true);
			c.isDestroyed = true;
		}

		// ---- scene loading --------------------------------------------------------------------------------------

		static void AdvanceSceneLoads()
		{
			for (int i = 0; i < pendingLoads.Count; i++)
			{
				(AsyncOperation op, string scene, int stage) = pendingLoads[i];
				// Progress steps through 0.3, 0.6 and 0.9 over three Steps instead of following
				// real loading. From the fourth Step the scene builds once allowSceneActivation is
				// true, and the return lets at most one load finish per Step.
				if (stage < 3) { pendingLoads[i] = (op, scene, stage + 1); op.progressValue = new[] { 0.3f, 0.6f, 0.9f }[stage]; continue; }
				if (!op.allowSceneActivation) continue;
				pendingLoads.RemoveAt(i);
				LoadScene(scene);
				op.Finish();
				return;
			}
		}
	}
}
