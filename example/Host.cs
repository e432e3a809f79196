// The console host's part of Unity: it loads the scenes it builds, runs 60 frames a second of game time
// and delivers keys, taps, swipes and clicks; it prints what the screen shows.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace VikingsInLove.Example
{
	public static class Host
	{
		const string Help = "commands: wait SECONDS | press KEY | hold KEY SECONDS | tap | swipe right | swipe down | click NAME | show | quit\n"
			+ "keys: space, up, down, right, escape, g, h, k, n ...; NAME is a button's object name, or PARENT/NAME\n";

		public static bool Quit { get { return Application.quitRequested; } }

		// A fresh start of the game on the menu, with nothing saved.
		public static void Start()
		{
			PlayerPrefs.DeleteAll();
			Engine.RegisterScene(0, "menu", MenuScene.Build);
			Engine.RegisterScene(1, "game", GameScene.Build);
			Engine.StartGame(0);
			Frames(1);
		}

		public static void Frames(int count)
		{
			for (int i = 0; i < count && !Quit; i++) Engine.Step();
		}

		public static void Wait(float seconds) { Frames(Mathf.RoundToInt(seconds * 60f)); }

		public static void Press(KeyCode key)
		{
			Input.SetKey(key, true);
			Frames(1);
			Input.SetKey(key, false);
			Frames(1);
		}

		public static void Hold(KeyCode key, float seconds)
		{
			Input.SetKey(key, true);
			Wait(seconds);
			Input.SetKey(key, false);
			Frames(1);
		}

		// A short touch in the middle of the screen.
		public static void Tap()
		{
			Input.SetMousePosition(new Vector3(Screen.width / 2, Screen.height / 2, 0));
			Input.SetMouseButton(0, true);
			Frames(1);
			Input.SetMouseButton(0, false);
			Frames(3);
		}

		public static void SwipeRight() { Swipe(new Vector3(Screen.width * 0.3f, 0, 0)); }
		public static void SwipeDown() { Swipe(new Vector3(0, -Screen.height * 0.3f, 0)); }

		static void Swipe(Vector3 move)
		{
			Vector3 from = new Vector3(Screen.width / 2, Screen.height / 2, 0);
			Input.SetMousePosition(from);
			Input.SetMouseButton(0, true);
			Frames(1);
			Input.SetMousePosition(from + move);
			Frames(1);
			Input.SetMouseButton(0, false);
			Frames(1);
			Input.SetMousePosition(from);
			Frames(1);
		}

		// Clicks the active button of that object name (or PARENT/NAME); false when there is none to click.
		public static bool Click(string name)
		{
			foreach (Button b in Object.FindObjectsOfType<Button>())
				if (Clickable(b) && Matches(b.transform, name))
				{
					b.onClick.Invoke();
					Frames(1);
					return true;
				}
			return false;
		}

		// Active, interactable and not at zero scale: a button one can touch.
		static bool Clickable(Button b)
		{
			return b.isActiveAndEnabled && b.interactable && !ZeroScale(b.transform);
		}

		// At zero scale on an axis, counted up through its parents: it has no area on the screen.
		static bool ZeroScale(Transform t)
		{
			Vector3 scale = t.lossyScale;
			return scale.x == 0 || scale.y == 0;
		}

		static bool Matches(Transform t, string path)
		{
			string[] parts = path.Split('/');
			for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
				if (t == null || !string.Equals(t.name, parts[i].Trim(), System.StringComparison.OrdinalIgnoreCase)) return false;
			return true;
		}

		// What the screen shows: the active texts and checkboxes, what the animators play and the buttons one can click.
		public static string Show()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("== " + Application.loadedLevelName + " ==");
			foreach (Text t in Object.FindObjectsOfType<Text>())
				if (t.isActiveAndEnabled && !ZeroScale(t.transform) && t.text.Trim().Length > 0 && t.name != "Label")
					sb.AppendLine("  " + (Generic(t.name) ? t.transform.parent.name + "/" : "") + t.name + ": " + t.text.Replace("\n", " "));
			StringBuilder checks = new StringBuilder();
			foreach (Toggle t in Object.FindObjectsOfType<Toggle>())
				if (t.isActiveAndEnabled) checks.Append(t.isOn ? " [x]" : " [ ]");
			if (checks.Length > 0) sb.AppendLine("  checkboxes:" + checks);
			StringBuilder playing = new StringBuilder();
			foreach (Animator a in Object.FindObjectsOfType<Animator>())
				if (a.isActiveAndEnabled && a.currentState != null) playing.Append(" " + a.name + "=" + a.currentState + ";");
			foreach (Animation a in Object.FindObjectsOfType<Animation>())
				if (a.isActiveAndEnabled && a.currentClip != null) playing.Append(" " + a.name + "=" + a.currentClip + ";");
			if (playing.Length > 0) sb.AppendLine("  playing:" + playing);
			StringBuilder buttons = new StringBuilder();
			foreach (Button b in Object.FindObjectsOfType<Button>())
				if (Clickable(b))
				{
					Transform label = b.transform.Find("Label");
					string text = label != null && label.gameObject.activeSelf ? label.GetComponent<Text>().text : b.name;
					buttons.Append(" [" + b.name + (text != b.name ? " \"" + text + "\"" : "") + "]");
				}
			if (buttons.Length > 0) sb.AppendLine("  buttons:" + buttons);
			Player viking = GameManager.Instance != null ? GameManager.Instance.player : null;
			if (viking != null && viking.CurrentState != Player.State.Idle && viking.CurrentState != Player.State.Death
				&& viking.CurrentState != Player.State.CaughtByWomen)
				sb.AppendLine("  ahead:" + Ahead(viking));     // in a run
			return sb.ToString();
		}

		// What the camera sees to the right of the viking, nearest first, in metres in front of him: the gaps in the
		// row of platforms he runs on (the highest top under his feet) and the items (mugs, hearts, power-ups, obstacles).
		static string Ahead(Player viking)
		{
			float front = viking.GetComponent<Collider2D>().bounds.max.x, feet = viking.Feet.GetComponent<Collider2D>().bounds.min.y;
			float right = Camera.main.ViewportToWorldPoint(new Vector3(1, 0, 0)).x;
			List<KeyValuePair<float, string>> seen = new List<KeyValuePair<float, string>>();
			foreach (Item item in Object.FindObjectsOfType<Item>())
			{
				Renderer r = item.GetComponent<Renderer>();
				if (r != null && r.isVisible && r.bounds.min.x > front) seen.Add(new KeyValuePair<float, string>(r.bounds.min.x - front, item.name));
			}
			List<Bounds> platforms = new List<Bounds>();
			float top = float.MinValue;
			foreach (BoxCollider2D c in Object.FindObjectsOfType<BoxCollider2D>())
			{
				Bounds b = c.bounds;
				if (c.isActiveAndEnabled && !c.isTrigger && (c.tag == "Platform Bottom" || c.tag == "Platform Upper")
					&& b.max.x > front && b.min.x < right && b.max.y <= feet + 0.1f)
				{
					platforms.Add(b);
					top = Mathf.Max(top, b.max.y);
				}
			}
			platforms.RemoveAll(b => b.max.y < top - 0.3f);
			platforms.Sort((a, b) => a.min.x.CompareTo(b.min.x));
			float reach = front;
			foreach (Bounds b in platforms)
			{
				if (b.min.x > reach + 0.05f) seen.Add(new KeyValuePair<float, string>(reach - front, "gap"));
				reach = Mathf.Max(reach, b.max.x);
			}
			if (reach < right) seen.Add(new KeyValuePair<float, string>(reach - front, "gap"));
			seen.Sort((a, b) => a.Key.CompareTo(b.Key));
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<float, string> s in seen) sb.Append((sb.Length > 0 ? ", " : " ") + s.Value + " " + Mathf.RoundToInt(s.Key) + " m");
			return sb.ToString();
		}

		static bool Generic(string name)
		{
			return name == "Price" || name == "Cost" || name == "Button Text" || name == "Description" || name == "Progress" || name == "Text";
		}

		// Runs one typed command and gives what it prints.
		public static string Run(string line)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return "";
			string rest = line.Trim().Substring(words[0].Length).Trim();
			switch (words[0].ToLowerInvariant())
			{
				case "wait":
					Wait(Seconds(words, 1));
					return "";
				case "press":
					if (words.Length < 2) return Help;
					Press(Key(words[1]));
					return "";
				case "hold":
					if (words.Length < 3) return Help;
					Hold(Key(words[1]), Seconds(words, 2));
					return "";
				case "tap":
					Tap();
					return "";
				case "swipe":
					if (rest == "right") SwipeRight();
					else if (rest == "down") SwipeDown();
					else return Help;
					return "";
				case "click":
					return Click(rest) ? "" : "no button " + rest + " to click\n";
				case "show":
					return Show();
				case "quit":
					Application.Quit();
					return "bye\n";
				default:
					return Help;
			}
		}

		static float Seconds(string[] words, int index)
		{
			float s;
			return words.Length > index && float.TryParse(words[index], NumberStyles.Float, CultureInfo.InvariantCulture, out s) ? s : 1f;
		}

		static KeyCode Key(string name)
		{
			switch (name.ToLowerInvariant())
			{
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "right": return KeyCode.RightArrow;
			}
			KeyCode k;
			return System.Enum.TryParse(name, true, out k) ? k : KeyCode.None;
		}
	}
}
