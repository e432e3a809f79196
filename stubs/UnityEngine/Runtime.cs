// Stand-in for the Unity engine (UnityEngine): time, input, application, screen, PlayerPrefs (in memory), Debug,
// Resources and the attributes that the scripts name.
// Host-only members (Unity has no such API): Input.SetKey/SetMouseButton/SetMousePosition, Resources.Register,
// Application.quitRequested.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		internal const float FrameTime = 1f / 60f;
		static float scale = 1f;
		public static float timeScale { get { return scale; } set { scale = value; } }
		/// <summary>
		/// Always 1/60 s times timeScale; Unity measures the real frame time.
		/// </summary>
		public static float deltaTime { get { return FrameTime * scale; } }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float unscaledDeltaTime { get { return FrameTime; } }
		public static float fixedDeltaTime { get; set; }
		public static float time { get; private set; }
		/// <summary>
		/// Advances by a fixed 1/60 s a frame, not by wall-clock time as in Unity.
		/// </summary>
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }

		internal static void Reset()
		{
			scale = 1f;
			fixedDeltaTime = 0.02f;
			time = realtimeSinceStartup = 0f;
			frameCount = 0;
		}

		internal static void Advance()
		{
			frameCount++;
			time += deltaTime;
			realtimeSinceStartup += FrameTime;
		}
	}

	public enum KeyCode
	{
		None, Space, Escape, UpArrow, DownArrow, RightArrow,
		G, H, K, N
	}

	public enum TouchPhase { Ended }

	public struct Touch
	{
		public TouchPhase phase;
	}

	public static class Input
	{
		static HashSet<KeyCode> keys = new HashSet<KeyCode>(), prevKeys = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>();
		static bool[] buttons = new bool[3], prevButtons = new bool[3], nextButtons = new bool[3];

		public static Vector3 mousePosition { get; private set; }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static Touch GetTouch(int index) { return touches[index]; }

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !prevKeys.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !keys.Contains(key) && prevKeys.Contains(key); }
		public static bool GetMouseButton(int button) { return buttons[button]; }
		public static bool GetMouseButtonDown(int button) { return buttons[button] && !prevButtons[button]; }
		public static bool GetMouseButtonUp(int button) { return !buttons[button] && prevButtons[button]; }

		// Host: what is held from the next frame on.
		public static void SetKey(KeyCode key, bool held) { if (held) nextKeys.Add(key); else nextKeys.Remove(key); }
		public static void SetMouseButton(int button, bool held) { nextButtons[button] = held; }
		public static void SetMousePosition(Vector3 position) { mousePosition = position; }

		internal static void BeginFrame()
		{
			prevKeys = keys;
			keys = new HashSet<KeyCode>(nextKeys);
			prevButtons = buttons;
			buttons = (bool[])nextButtons.Clone();
		}

		internal static void Reset()
		{
			keys.Clear(); prevKeys.Clear(); nextKeys.Clear();
			buttons = new bool[3]; prevButtons = new bool[3]; nextButtons = new bool[3];
			mousePosition = Vector3.zero;
		}
	}

	public static class Application
	{
		/// <summary>
		/// Only stored: unlike Unity, it changes no frame rate here, and frame time stays 1/60 s.
		/// </summary>
		public static int targetFrameRate { get; set; }
		public static int loadedLevel { get { return Engine.loadedLevel; } }
		public static string loadedLevelName { get { return Engine.loadedLevelName; } }
		public static bool quitRequested { get; internal set; }
		public static void LoadLevel(string name) { Engine.RequestLoad(name); }
		public static void LoadLevel(int index) { Engine.RequestLoad(index); }
		/// <summary>
		/// Returns nothing and loads as LoadLevel does; Unity returns an AsyncOperation and loads
		/// in the background.
		/// </summary>
		public static void LoadLevelAsync(string name) { Engine.RequestLoad(name); }
		/// <summary>
		/// Only sets quitRequested; Unity closes the player.
		/// </summary>
		public static void Quit() { quitRequested = true; }
	}

	public struct Resolution
	{
		public int refreshRate;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720 and 60 Hz; Unity reports the actual screen.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static Resolution currentResolution { get { return new Resolution { refreshRate = 60 }; } }
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; }
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return prefs.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static void SetString(string key, string value) { prefs[key] = value; }
		public static void DeleteAll() { prefs.Clear(); }
		/// <summary>
		/// Empty here; Unity writes the prefs to disk.
		/// </summary>
		public static void Save() { }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static Object Load(string path) { Object o; return assets.TryGetValue(path, out o) ? o : null; }

		// Host: an asset under a Resources path (a GameObject becomes a prefab).
		public static void Register(string path, Object asset)
		{
			if (asset is GameObject) Engine.MakePrefab((GameObject)asset);
			assets[path] = asset;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}
}

namespace UnityEngine.Assertions
{
	// Named by a `using` in StoreInGame; nothing in it is called.
	public static class Assert { }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	// Named by a `using` in PauseMenu; nothing in it is called.
	public class GameCenterPlatform { }
}
