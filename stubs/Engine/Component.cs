// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: scripts attached to a GameObject, coroutines and Invoke.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		GameObject owner;
		// Lifecycle state kept by StandInEngine: Awake done, Start done, enabled and active (OnEnable done).
		internal bool awoken, started, live;

		internal void Attach(GameObject go) { owner = go; StandInEngine.RegisterComponent(this); }

		public GameObject gameObject => owner;
		public Transform transform => owner?.transform;
		public override string name { get => owner != null ? owner.name : base.name; set { if (owner != null) owner.name = value; else base.name = value; } }
		public string tag { get => owner?.tag; set => owner.tag = value; }
		public bool CompareTag(string tag) => owner != null && owner.tag == tag;

		public T GetComponent<T>() => owner == null ? default : owner.GetComponent<T>();
		public Component GetComponent(Type type) => owner?.GetComponent(type);
		public T[] GetComponents<T>() => owner == null ? new T[0] : owner.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => owner == null ? default : owner.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner == null ? new T[0] : owner.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => owner == null ? default : owner.GetComponentInParent<T>();
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;

		public bool enabled
		{
			get => enabledFlag;
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				if (gameObject != null) StandInEngine.RefreshComponent(this);
			}
		}
		public bool isActiveAndEnabled => enabledFlag && gameObject != null && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => StandInEngine.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName)
		{
			IEnumerator routine = StandInEngine.CallForRoutine(this, methodName);
			return routine == null ? null : StandInEngine.StartCoroutine(this, routine, methodName);
		}
		public void StopCoroutine(IEnumerator routine) => StandInEngine.StopCoroutines(this, c => c.Routine == routine);
		public void StopCoroutine(Coroutine routine) => StandInEngine.StopCoroutines(this, c => c == routine);
		public void StopCoroutine(string methodName) => StandInEngine.StopCoroutines(this, c => c.MethodName == methodName);
		public void StopAllCoroutines() => StandInEngine.StopCoroutines(this, c => c.InvokeName == null);

		public void Invoke(string methodName, float time) => StandInEngine.Invoke(this, methodName, time);
		public void CancelInvoke() => StandInEngine.StopCoroutines(this, c => c.InvokeName != null);
		public void CancelInvoke(string methodName) => StandInEngine.StopCoroutines(this, c => c.InvokeName == methodName);

		public static void print(object message) => Debug.Log(message);
	}
}
