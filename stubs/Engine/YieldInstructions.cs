// Stand-in for the engine's coroutine waits: Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame,
// CustomYieldInstruction and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// A coroutine as StartCoroutine returns it; yielding it waits until it has finished.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour Owner;
		internal readonly IEnumerator Routine;
		internal readonly string MethodName, InvokeName;
		internal readonly List<IEnumerator> Stack = new List<IEnumerator>();   // the routine and the nested ones it yielded
		internal object Waiting;        // what the innermost routine yielded last
		internal int ReadyFrame;        // earliest frame it may resume in
		internal float ResumeTime;      // for WaitForSeconds (scaled time)
		internal bool Done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName, string invokeName)
		{
			Owner = owner; Routine = routine; MethodName = methodName; InvokeName = invokeName;
			Stack.Add(routine);
		}
	}

	// Yielded, it runs as a nested routine: each frame MoveNext asks keepWaiting.
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal float progressValue;
		internal bool done;

		public bool isDone => done;
		public float progress => progressValue;
		public bool allowSceneActivation { get; set; } = true;

		internal void Finish()
		{
			progressValue = 1f;
			done = true;
		}
	}
}
