// Stand-in for UnityEngine.Object: identity, "destroyed equals null", Destroy, DontDestroyOnLoad, Find and Instantiate.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int nextInstanceId;
		/// <summary>
		/// Ids count up from 1 in creation order, unlike Unity, where objects made at runtime get
		/// negative ids.
		/// </summary>
		readonly int instanceId = System.Threading.Interlocked.Increment(ref nextInstanceId);
		string objectName = "";
		internal bool isDestroyed, beingDestroyed;

		public virtual string name { get => objectName; set => objectName = value; }
		public int GetInstanceID() => instanceId;

		static bool IsAlive(Object o) => !ReferenceEquals(o, null) && !o.isDestroyed;

		public static bool operator ==(Object x, Object y)
		{
			if (ReferenceEquals(x, null)) return !IsAlive(y);
			if (ReferenceEquals(y, null)) return !IsAlive(x);
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) => !(x == y);
		public static implicit operator bool(Object exists) => IsAlive(exists);

		public override bool Equals(object other) => other is Object o ? this == o : other == null && !IsAlive(this);
		public override int GetHashCode() => instanceId;
		public override string ToString() => $"{name} ({GetType().FullName})";

		public static void Destroy(Object obj) => StandInEngine.ScheduleDestroy(obj, 0f);
		public static void Destroy(Object obj, float t) => StandInEngine.ScheduleDestroy(obj, t);
		public static void DestroyImmediate(Object obj) => StandInEngine.DestroyNow(obj);

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			// A child is handled by marking its root, unlike Unity, where DontDestroyOnLoad works
			// only on root objects and leaves a child as it is.
			go.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in StandInEngine.FindAll(type)) return o;
			return null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (Object o in StandInEngine.FindAll(typeof(T))) found.Add((T)o);
			return found.ToArray();
		}

		public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, false, null, null);
		public static Object Instantiate(Object original, Transform parent) => Cloner.Instantiate(original, parent, false, null, null);
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Cloner.Instantiate(original, parent, instantiateInWorldSpace, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Instantiate(original, null, true, position, rotation);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Instantiate(original, parent, true, position, rotation);
		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);
	}
}
