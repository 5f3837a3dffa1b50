// Stand-in for the engine's Instantiate: clones a GameObject hierarchy (or an asset) following the engine's
// serialization rules, remapping references into the cloned hierarchy to the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const int MaxDepth = 10;
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject root = original as GameObject ?? (original as Component)?.gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if (root == null)
			{
				Object asset = (Object)New(original.GetType());
				map[original] = asset;
				CopySerializedFields(original, asset, map, 0);
				asset.name = original.name + "(Clone)";
				return asset;
			}

			GameObject clone = CloneTree(root, map);
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component c && !(c is Transform)) CopySerializedFields(c, pair.Value, map, 0);
			clone.name = root.name + "(Clone)";

			Transform src = root.transform, t = clone.transform;
			if (parent != null) t.SetParentNoNotify(parent);
			if (position != null)
			{
				t.position = position.Value;
				t.rotation = rotation.Value;
			}
			else if (worldPositionStays || parent == null)
			{
				t.position = src.position;
				t.rotation = src.rotation;
				Vector3 ps = parent == null ? Vector3.one : parent.lossyScale, s = src.lossyScale;
				t.localScale = new Vector3(ps.x == 0f ? 0f : s.x / ps.x, ps.y == 0f ? 0f : s.y / ps.y, ps.z == 0f ? 0f : s.z / ps.z);
			}
			StandInEngine.RefreshHierarchy(clone);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			GameObject dst = new GameObject(src.name);
			dst.activeSelfFlag = src.activeSelfFlag;
			dst.tag = src.tag;
			dst.layer = src.layer;
			map[src] = dst;

			RectTransform st = (RectTransform)src.transform, dt = (RectTransform)dst.transform;
			map[st] = dt;
			dt.m_LocalPosition = st.m_LocalPosition;
			dt.m_LocalRotation = st.m_LocalRotation;
			dt.m_LocalScale = st.m_LocalScale;
			dt.m_AnchorMin = st.m_AnchorMin;
			dt.m_AnchorMax = st.m_AnchorMax;
			dt.m_SizeDelta = st.m_SizeDelta;
			dt.m_Pivot = st.m_Pivot;

			foreach (Component c in src.components)
			{
				if (c is Transform || c.isDestroyed) continue;
				Component nc = (Component)New(c.GetType());
				if (c is Behaviour b) ((Behaviour)nc).enabledFlag = b.enabledFlag;
				nc.Attach(dst);
				dst.components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in src.transform.children)
				if (!child.gameObject.isDestroyed) CloneTree(child.gameObject, map).transform.SetParentNoNotify(dt);
			return dst;
		}

		// A new instance as the engine makes one: the constructor (and so the field initializers) runs.
		static object New(Type type)
		{
			try { return Activator.CreateInstance(type, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(type); }
		}

		static bool IsEngineBase(Type t) =>
			t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) ||
			t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(ValueType);

		static FieldInfo[] SerializedFields(Type type)
		{
			if (fieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
			List<FieldInfo> list = new List<FieldInfo>();
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(flags))
					if (!f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializableType(f.FieldType, true))
						list.Add(f);
			return fieldCache[type] = list.ToArray();
		}

		static bool IsEngineValueType(Type t) => t.IsValueType && t.Assembly == typeof(Object).Assembly && (t.Namespace ?? "").StartsWith("UnityEngine");

		static bool IsSerializableType(Type t, bool allowCollection)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsPointer || t == typeof(object)) return false;
			if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return allowCollection && IsSerializableType(t.GetGenericArguments()[0], false);
			if (IsEngineValueType(t)) return true;
			if (t.Assembly == typeof(object).Assembly || t.IsAbstract || t.ContainsGenericParameters) return false;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		static void CopySerializedFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			foreach (FieldInfo f in SerializedFields(src.GetType()))
				f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			// A null value of a custom [Serializable] class stays null in the clone, unlike Unity,
			// which gives the clone a new default instance in its place.
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out object clone) ? clone : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || IsEngineValueType(t)) return v;
			if (depth >= MaxDepth) return null;
			if (v is Array a)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v) list.Add(CopyValue(item, map, depth + 1));
				return list;
			}
			if (!IsSerializableType(t, false)) return null;
			object inst = New(t);
			CopySerializedFields(v, inst, map, depth + 1);
			return inst;
		}
	}
}
