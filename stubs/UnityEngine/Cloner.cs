// Stand-in for the Unity engine: Instantiate copies a hierarchy as Unity's serialization does: public and [SerializeField]
// fields of scripts (all state of engine components), with references inside the copied hierarchy pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Cloner
	{
		internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
		{
			GameObject src = original as GameObject ?? ((Component)(Object)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = CloneHierarchy(src, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
			clone.name = src.name + "(Clone)";
			clone.transform.localPosition = position ?? src.transform.position;
			clone.transform.localEulerAngles = rotation.HasValue ? rotation.Value.eulerAngles : src.transform.eulerAngles;
			foreach (Transform t in clone.GetComponentsInChildren<Transform>(true))
				Engine.Register(t.gameObject);
			if (clone.activeInHierarchy) Engine.OnActivated(clone);
			return (T)map[original];
		}

		static GameObject CloneHierarchy(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(src.name, true);
			g.tag = src.tag;
			g.layer = src.layer;
			if (!src.activeSelf) g.SetActiveRaw(false);
			map[src] = g;
			foreach (Component c in src.components)
				if (!c.destroyed) map[c] = g.AddInternal((Component)Activator.CreateInstance(c.GetType(), true));
			foreach (Transform child in src.transform.children)
			{
				GameObject cg = CloneHierarchy(child.gameObject, map);
				cg.transform.parentInternal = g.transform;
				g.transform.children.Add(cg.transform);
			}
			return g;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f, t)) f.SetValue(dst, CloneValue(f.GetValue(src), map));
		}

		static bool Serialized(FieldInfo f, Type declaring)
		{
			if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || f.IsLiteral) return false;
			if (declaring.Assembly == typeof(Object).Assembly) return true;
			return (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && SerializableType(f.FieldType);
		}

		static bool SerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return SerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object CloneValue(object v, Dictionary<Object, Object> map)
		{
			// In this stub a null field stays null in the copy, while Unity's serializer gives a
			// null array, list or serializable-class field an empty or default instance.
			if (v == null) return null;
			Object o = v as Object;
			if (!ReferenceEquals(o, null))
			{
				Object copy;
				return map.TryGetValue(o, out copy) ? copy : o;
			}
			Type vt = v.GetType();
			if (vt.IsValueType || v is string || v is Delegate) return v;
			Array a = v as Array;
			if (a != null)
			{
				Array na = Array.CreateInstance(vt.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map), i);
				return na;
			}
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList nl = (IList)Activator.CreateInstance(vt);
				foreach (object e in (IList)v) nl.Add(CloneValue(e, map));
				return nl;
			}
			// In this stub nested serializable objects are copied with no depth limit, while Unity
			// stops at a depth of ten, so here a chain of such objects that leads back to itself
			// never ends.
			if (vt.IsDefined(typeof(SerializableAttribute), false) && vt.Assembly != typeof(object).Assembly)
			{
				object n = Activator.CreateInstance(vt, true);
				CopyFields(v, n, map);
				return n;
			}
			return v;
		}
	}
}
