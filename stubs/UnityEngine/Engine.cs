// Stand-in for the Unity engine: the player loop that Unity runs and the console host drives.
// Host-only members (Unity has no such API): RegisterScene, StartGame, Step, MakePrefab.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Engine
	{
		class Invocation { public MonoBehaviour target; public string method; public float due; public float repeat; }
		class SceneEntry { public int index; public string name; public Action build; }

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly List<SceneEntry> scenes = new List<SceneEntry>();
		static SceneEntry pendingLoad;
		static bool building;

		internal static int loadedLevel;
		internal static string loadedLevelName = "";

		// Host: register the builder of a scene, as Unity's build settings list scenes by index and name.
		public static void RegisterScene(int index, string name, Action build)
		{
			scenes.RemoveAll(s => s.index == index);
			scenes.Add(new SceneEntry { index = index, name = name, build = build });
		}

		// Host: a fresh start of the game, as when the player launches it: everything goes, then the first scene loads.
		public static void StartGame(int firstScene)
		{
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null) DestroyNow(go);
			objects.Clear();
			invokes.Clear();
			coroutines.Clear();
			pendingDestroy.Clear();
			pendingLoad = null;
			Time.Reset();
			Application.quitRequested = false;
			Input.Reset();
			Load(scenes.Find(s => s.index == firstScene));
		}

		// Host: one frame of 1/60 s.
		public static void Step()
		{
			Time.Advance();
			Input.BeginFrame();
			Physics2D.Step();

			GameObject[] snapshot = objects.ToArray();
			foreach (GameObject go in snapshot)
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.awoken && !mb.started && !mb.destroyed && mb.enabled && go.activeInHierarchy)
					{
						mb.started = true;
						Call(mb, "Start");
					}
				}
			CallAll(snapshot, "Update");
			Animator.SendEvents();
			RunInvokes();
			RunCoroutines();
			LeanTween.Update();
			iTween.Update();
			CallAll(objects.ToArray(), "LateUpdate");

			foreach (Object o in pendingDestroy.ToArray())
				DestroyNow(o);
			pendingDestroy.Clear();

			if (pendingLoad != null)
			{
				SceneEntry s = pendingLoad;
				pendingLoad = null;
				foreach (GameObject go in objects.ToArray())
					if (go.transform.parent == null && !go.dontDestroyOnLoad) DestroyNow(go);
				Load(s);
			}
		}

		// Host: takes a built hierarchy out of the scene; it is then an asset that Instantiate copies.
		public static GameObject MakePrefab(GameObject go)
		{
			foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
			{
				t.gameObject.isPrefab = true;
				objects.Remove(t.gameObject);
			}
			return go;
		}

		static void Load(SceneEntry s)
		{
			loadedLevel = s.index;
			loadedLevelName = s.name;
			building = true;
			try { s.build(); }
			finally { building = false; }
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && go.activeInHierarchy) OnActivated(go);
		}

		/// <summary>
		/// A name or index that is not registered leaves no load pending, so the request is
		/// silently dropped, whereas Unity logs an error that the scene cannot be loaded.
		/// </summary>
		internal static void RequestLoad(string name) { pendingLoad = scenes.Find(s => s.name == name); }
		internal static void RequestLoad(int index) { pendingLoad = scenes.Find(s => s.index == index); }

		internal static GameObject[] SceneObjects() { return objects.ToArray(); }

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static void OnComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !building && !c.go.isPrefab && c.go.activeInHierarchy && objects.Contains(c.go))
				Awake(mb);
		}

		// Awake the scripts of a hierarchy that has just become active.
		internal static void OnActivated(GameObject root)
		{
			if (building || root.isPrefab) return;
			foreach (Transform t in root.GetComponentsInChildren<Transform>(false))
				foreach (Component c in t.gameObject.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.awoken && !mb.destroyed && t.gameObject.activeInHierarchy) Awake(mb);
				}
		}

		/// <summary>
		/// Only Awake is sent here, whereas Unity sends OnEnable to an enabled script right after
		/// its Awake.
		/// </summary>
		static void Awake(MonoBehaviour mb)
		{
			mb.awoken = true;
			Call(mb, "Awake");
		}

		static void CallAll(GameObject[] snapshot, string message)
		{
			foreach (GameObject go in snapshot)
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.started && !mb.destroyed && mb.enabled && go.activeInHierarchy)
						Call(mb, message);
				}
		}

		internal static object Call(Component c, string message, params object[] args)
		{
			try
			{
				return Messages.Call(c, message, args);
			}
			catch (Exception e)
			{
				// Unity logs an exception of a script and goes on with the frame.
				Debug.LogError(e.GetType().Name + " in " + c.GetType().Name + "." + message + ": " + e.Message + "\n" + e.StackTrace);
				return null;
			}
		}

		internal static void Destroy(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
		}

		internal static bool IsPendingDestroy(GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.parentInternal)
				if (pendingDestroy.Contains(t.gameObject)) return true;
			return false;
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go == null)
			{
				Component c = (Component)obj;
				if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) Call(c, "OnDestroy");
				c.destroyed = true;
				// This stub removes any component, a Transform included, whereas Unity refuses to
				// destroy a Transform and logs an error.
				c.go.components.Remove(c);
				return;
			}
			Transform[] all = go.GetComponentsInChildren<Transform>(true);
			foreach (Transform t in all)
				foreach (Component c in t.gameObject.components.ToArray())
					if (c is MonoBehaviour && ((MonoBehaviour)c).awoken && !c.destroyed) Call(c, "OnDestroy");
			if (go.transform.parentInternal != null) go.transform.parentInternal.children.Remove(go.transform);
			foreach (Transform t in all)
			{
				foreach (Component c in t.gameObject.components) c.destroyed = true;
				t.gameObject.destroyed = true;
				objects.Remove(t.gameObject);
			}
		}

		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
		{
			invokes.Add(new Invocation { target = mb, method = method, due = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour mb, string method)
		{
			invokes.RemoveAll(i => i.target == (object)mb && i.method == method);
		}

		static void RunInvokes()
		{
			foreach (Invocation inv in invokes.ToArray())
			{
				if (!invokes.Contains(inv)) continue;
				if (inv.target.destroyed) { invokes.Remove(inv); continue; }
				if (inv.due > Time.time) continue;
				if (inv.repeat < 0f) invokes.Remove(inv);
				else inv.due += Math.Max(inv.repeat, Time.deltaTime);
				Call(inv.target, inv.method);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine co = new Coroutine { owner = owner, methodName = name };
			co.stack.Push(routine);
			Advance(co);
			if (!co.done) coroutines.Add(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (co.owner == (object)owner && match(co))
				{
					co.done = true;
					coroutines.Remove(co);
				}
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) { coroutines.Remove(co); continue; }
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
				{
					co.done = true;
					coroutines.Remove(co);
					continue;
				}
				if (co.waitFor != null && !co.waitFor.done) continue;
				if (co.resumeTime > Time.time || co.resumeFrame > Time.frameCount) continue;
				co.waitFor = null;
				Advance(co);
				if (co.done) coroutines.Remove(co);
			}
		}

		static void Advance(Coroutine co)
		{
			while (co.stack.Count > 0)
			{
				IEnumerator top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogError(e.GetType().Name + " in coroutine of " + co.owner.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
					co.done = true;
					return;
				}
				if (co.done) return;
				if (!moved) { co.stack.Pop(); continue; }
				object y = top.Current;
				WaitForSeconds ws = y as WaitForSeconds;
				co.resumeFrame = Time.frameCount + 1;
				if (ws != null) { co.resumeTime = Time.time + ws.seconds; return; }
				IEnumerator nested = y as IEnumerator;
				if (nested != null) { co.stack.Push(nested); continue; }
				Coroutine other = y as Coroutine;
				if (other != null) { co.waitFor = other; co.resumeTime = 0f; return; }
				co.resumeTime = 0f; // null and the rest: the next frame
				return;
			}
			co.done = true;
		}
	}
}
