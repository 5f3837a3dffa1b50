// Stand-in for UnityEngine.GameObject: a named, taggable, activatable holder of components with a (Rect)Transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool dontDestroyOnLoad;
		RectTransform rectTransform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			// Every object gets a RectTransform, unlike Unity, where only UI objects have one, so
			// GetComponent<RectTransform>() finds one on any object here.
			rectTransform = new RectTransform();
			rectTransform.Attach(this);
			components.Add(rectTransform);
			StandInEngine.Register(this);
		}
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform => rectTransform;
		public GameObject gameObject => this;
		/// <summary>
		/// Any string is stored as the tag, unlike Unity, which throws when the tag is not defined
		/// in the project.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is stored, unlike Unity, which accepts only layers 0 to 31.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf => activeSelfFlag;
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = rectTransform; t != null; t = t.parentTransform)
					if (!t.gameObject.activeSelfFlag) return false;
				return !isDestroyed;
			}
		}

		public void SetActive(bool value)
		{
			if (isDestroyed || activeSelfFlag == value) return;
			activeSelfFlag = value;
			StandInEngine.RefreshHierarchy(this);
		}

		public bool CompareTag(string tag) => this.tag == tag;

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform) || componentType == typeof(RectTransform)) return rectTransform;
			foreach (object a in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				RequireComponent req = (RequireComponent)a;
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && GetComponent(t) == null) AddComponent(t);
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.Attach(this);
			components.Add(c);
			StandInEngine.RefreshComponent(c);
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.isDestroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
				if (!c.isDestroyed && c is T t) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			List<Component> all = new List<Component>();
			Collect(typeof(T), includeInactive, all, true);
			return all.Count > 0 ? (T)(object)all[0] : default;
		}
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<Component> all = new List<Component>();
			Collect(typeof(T), includeInactive, all, false);
			T[] result = new T[all.Count];
			for (int i = 0; i < all.Count; i++) result[i] = (T)(object)all[i];
			return result;
		}

		void Collect(Type type, bool includeInactive, List<Component> into, bool firstOnly)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in components)
				if (!c.isDestroyed && type.IsInstanceOfType(c)) { into.Add(c); if (firstOnly) return; }
			foreach (Transform child in rectTransform.children)
			{
				child.gameObject.Collect(type, includeInactive, into, firstOnly);
				if (firstOnly && into.Count > 0) return;
			}
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = rectTransform; t != null; t = t.parentTransform)
				if (t.gameObject.activeInHierarchy)
					foreach (Component c in t.gameObject.components)
						if (!c.isDestroyed && c is T found) return found;
			return default;
		}
	}
}
