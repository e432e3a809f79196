// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, Behaviour and Transform,
// with Unity's life cycle (through Engine), Instantiate's copy of serialized fields, Destroy at the end of the frame
// and Unity's `== null` for destroyed objects.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objectName = "";

		public string name { get { return GetName(); } set { SetName(value); } }
		internal virtual string GetName() { return objectName; }
		internal virtual void SetName(string n) { objectName = n; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && IsNull(this)); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name; }

		public static void Destroy(Object obj) { Engine.Destroy(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			// Unity applies this only to a root object or to a component on one, and otherwise
			// just warns, whereas this stub marks the root of whatever hierarchy holds the target.
			go.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		public static T Instantiate<T>(T original) where T : Object { return Cloner.Instantiate(original, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return Cloner.Instantiate(original, position, rotation);
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (GameObject go in Engine.SceneObjects())
				if (go.activeInHierarchy)
				{
					if (go is T) list.Add((T)(Object)go);
					list.AddRange(go.GetComponents<T>());
				}
			return list.ToArray();
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject go in Engine.SceneObjects())
				if (go.activeInHierarchy)
				{
					if (go is T) return (T)(Object)go;
					T c = go.GetComponent<T>();
					if (c != null) return c;
				}
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool isPrefab;
		[NonSerialized] internal bool dontDestroyOnLoad;
		[NonSerialized] bool active = true;
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name) : this(name, new Type[0]) { }
		// A RectTransform among the types takes the place of the Transform, as in Unity.
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			AddInternal(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
			Engine.Register(this);
			foreach (Type t in components)
				if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
		}
		internal GameObject(string name, bool asClone)
		{
			this.name = name;
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parentInternal)
					if (!t.gameObject.active) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			// Only scripts not yet awoken get Awake here, whereas Unity also sends OnEnable on
			// activation and OnDisable on deactivation.
			if (value && activeInHierarchy) Engine.OnActivated(this);
		}

		internal void SetActiveRaw(bool value) { active = value; }

		internal Component AddInternal(Component c)
		{
			c.go = this;
			components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = AddInternal((Component)Activator.CreateInstance(type, true));
			Engine.OnComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
				if (c is T && !c.destroyed) list.Add((T)(object)c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(transform, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(Transform t, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy) return;
			foreach (Component c in t.gameObject.components)
				if (c is T && !c.destroyed) list.Add((T)(object)c);
			foreach (Transform child in t.children.ToArray())
				Collect(child, includeInactive, list);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parentInternal)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		/// <summary>
		/// A message that no script here has is silently skipped, whereas Unity's default
		/// RequireReceiver option logs an error.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed)
					Messages.Call(c, methodName, value == null ? new object[0] : new[] { value });
		}

		public static GameObject Find(string name)
		{
			// The whole name is compared, so a path such as parent/child finds nothing, whereas
			// Unity treats a slash as a path through the hierarchy.
			foreach (GameObject go in Engine.SceneObjects())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		internal override string GetName() { return go == null ? "" : go.name; }
		internal override void SetName(string n) { if (go != null) go.name = n; }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
		public bool isActiveAndEnabled { get { return isEnabled && go.activeInHierarchy; } }
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentInternal;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos;
		Vector3 localScl = Vector3.one;
		Vector3 localEuler;

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		public Vector3 localEulerAngles { get { return localEuler; } set { localEuler = value; } }
		public Vector3 lossyScale { get { return parentInternal == null ? localScl : Vector3.Scale(parentInternal.lossyScale, localScl); } }

		public Vector3 position
		{
			// Parent rotation is ignored, unlike Unity. A child at local (1,0,0) under a parent at
			// the origin turned 90° about z is at (1,0,0) here, where Unity puts it at (0,1,0).
			get { return parentInternal == null ? localPos : parentInternal.position + Vector3.Scale(parentInternal.lossyScale, localPos); }
			set { localPos = parentInternal == null ? value : Divide(value - parentInternal.position, parentInternal.lossyScale, localPos); }
		}
		public Vector3 eulerAngles
		{
			// Euler angles are added component by component, which matches Unity's quaternion
			// composition only for turns about a single axis.
			get { return parentInternal == null ? localEuler : parentInternal.eulerAngles + localEuler; }
			set { localEuler = parentInternal == null ? value : value - parentInternal.eulerAngles; }
		}
		public Quaternion rotation { get { return Quaternion.Euler(eulerAngles); } set { eulerAngles = value.eulerAngles; } }

		static Vector3 Divide(Vector3 v, Vector3 s, Vector3 keep)
		{
			return new Vector3(s.x != 0 ? v.x / s.x : keep.x, s.y != 0 ? v.y / s.y : keep.y, s.z != 0 ? v.z / s.z : keep.z);
		}

		public Transform parent { get { return parentInternal; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.parentInternal != null) t = t.parentInternal; return t; } }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position, scale = lossyScale, euler = eulerAngles;
			bool wasActive = go.activeInHierarchy;
			if (parentInternal != null) parentInternal.children.Remove(this);
			parentInternal = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				eulerAngles = euler;
				localScl = p == null ? scale : Divide(scale, p.lossyScale, localScl);
			}
			if (!wasActive && go.activeInHierarchy) Engine.OnActivated(go);
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				Transform found = null;
				foreach (Transform c in t.children)
					if (c.name == part && !c.destroyed) { found = c; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}
		public Transform FindChild(string n) { return Find(n); }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
	}
}
