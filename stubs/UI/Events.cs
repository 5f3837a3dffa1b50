// Stand-in for the engine's UnityEngine.Events (UnityAction, UnityEvent, UnityEvent<T0>) and for the editor's
// UnityEditor.Events.UnityEventTools, which scene-building code uses to add persistent listeners.
// Persistent listeners are serialized (target object + method name), so Instantiate copies them and points them
// at the clone's objects; runtime listeners (AddListener) stay with the object they were added to, as in the engine.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public enum PersistentListenerMode { EventDefined, Void, Object, Int, Float, String, Bool }

	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string methodName;
		public PersistentListenerMode mode;
		public Object objectArgument;
		public int intArgument;
		public float floatArgument;
		public string stringArgument;
		public bool boolArgument;

		/// <summary>
		/// This stub has no call state, so every persistent listener with a live target runs,
		/// whereas the engine skips calls whose state is Off.
		/// </summary>
		internal void Invoke(object[] eventArgs)
		{
			if (target == null) return;
			object[] args;
			switch (mode)
			{
				case PersistentListenerMode.Void: args = new object[0]; break;
				case PersistentListenerMode.Object: args = new object[] { objectArgument }; break;
				case PersistentListenerMode.Int: args = new object[] { intArgument }; break;
				case PersistentListenerMode.Float: args = new object[] { floatArgument }; break;
				case PersistentListenerMode.String: args = new object[] { stringArgument }; break;
				case PersistentListenerMode.Bool: args = new object[] { boolArgument }; break;
				default: args = eventArgs; break;
			}
			for (Type t = target.GetType(); t != null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != methodName || m.GetParameters().Length != args.Length) continue;
					ParameterInfo[] ps = m.GetParameters();
					bool fits = true;
					for (int i = 0; i < ps.Length; i++)
						fits &= args[i] == null ? !ps[i].ParameterType.IsValueType : ps[i].ParameterType.IsInstanceOfType(args[i]);
					if (!fits) continue;
					m.Invoke(target, args);
					return;
				}
		}
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		[SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
		List<Delegate> runtimeCalls = new List<Delegate>();

		List<PersistentCall> Persistent { get { return m_PersistentCalls ?? (m_PersistentCalls = new List<PersistentCall>()); } }
		List<Delegate> Runtime { get { return runtimeCalls ?? (runtimeCalls = new List<Delegate>()); } }

		public int GetPersistentEventCount() { return Persistent.Count; }
		public Object GetPersistentTarget(int index) { return Persistent[index].target; }
		public string GetPersistentMethodName(int index) { return Persistent[index].methodName; }
		internal void AddPersistent(PersistentCall call) { Persistent.Add(call); }
		internal void RemovePersistent(int index) { Persistent.RemoveAt(index); }

		/// <summary>Removes the runtime listeners only; persistent ones stay, as in the engine.</summary>
		public void RemoveAllListeners() { Runtime.Clear(); }

		protected void AddCall(Delegate call) { if (call != null) Runtime.Add(call); }
		/// <summary>
		/// Removes only the first equal delegate, so a listener added twice still fires once after
		/// one RemoveListener; the engine removes every runtime call with the same target and
		/// method.
		/// </summary>
		protected void RemoveCall(Delegate call) { Runtime.Remove(call); }

		/// <summary>Persistent listeners first, then runtime ones; listeners added meanwhile wait for the next Invoke.</summary>
		protected void InvokeAll(object[] args, Action<Delegate> runtime)
		{
			foreach (PersistentCall c in Persistent.ToArray()) c.Invoke(args);
			foreach (Delegate d in Runtime.ToArray()) runtime(d);
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { AddCall(call); }
		public void RemoveListener(UnityAction call) { RemoveCall(call); }
		public void Invoke() { InvokeAll(new object[0], d => ((UnityAction)d)()); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { AddCall(call); }
		public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
		public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }, d => ((UnityAction<T0>)d)(arg0)); }
	}
}

namespace UnityEditor.Events
{
	using UnityEngine;
	using UnityEngine.Events;

	/// <summary>The editor's way of adding persistent (serialized) listeners; the listener's target must be a
	/// UnityEngine.Object (a component or game object) and its method is found by name when the event fires.</summary>
	public static class UnityEventTools
	{
		static PersistentCall Call(Delegate d, PersistentListenerMode mode)
		{
			Object target = d.Target as Object;
			if (ReferenceEquals(target, null))
				throw new ArgumentException("A persistent listener's target must be a UnityEngine.Object: " + d.Method.Name);
			return new PersistentCall { target = target, methodName = d.Method.Name, mode = mode };
		}

		public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) { unityEvent.AddPersistent(Call(call, PersistentListenerMode.EventDefined)); }
		public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call) { unityEvent.AddPersistent(Call(call, PersistentListenerMode.EventDefined)); }
		public static void AddVoidPersistentListener(UnityEventBase unityEvent, UnityAction call) { unityEvent.AddPersistent(Call(call, PersistentListenerMode.Void)); }

		public static void AddIntPersistentListener(UnityEventBase unityEvent, UnityAction<int> call, int argument)
		{
			PersistentCall c = Call(call, PersistentListenerMode.Int);
			c.intArgument = argument;
			unityEvent.AddPersistent(c);
		}

		public static void AddStringPersistentListener(UnityEventBase unityEvent, UnityAction<string> call, string argument)
		{
			PersistentCall c = Call(call, PersistentListenerMode.String);
			c.stringArgument = argument;
			unityEvent.AddPersistent(c);
		}

		public static void AddObjectPersistentListener<T>(UnityEventBase unityEvent, UnityAction<T> call, T argument) where T : Object
		{
			PersistentCall c = Call(call, PersistentListenerMode.Object);
			c.objectArgument = argument;
			unityEvent.AddPersistent(c);
		}

		public static void RemovePersistentListener(UnityEventBase unityEvent, int index) { unityEvent.RemovePersistent(index); }
	}
}
