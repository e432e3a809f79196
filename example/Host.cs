// The console host's part of Unity: it loads the scenes it builds, runs 60 frames a second of game time
// and delivers keys, taps, swipes and clicks; it prints what the screen shows.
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
				if (b.isActiveAndEnabled && b.interactable && Matches(b.transform, name))
				{
					b.onClick.Invoke();
					Frames(1);
					return true;
				}
			return false;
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
				if (t.isActiveAndEnabled && t.text.Trim().Length > 0 && t.name != "Label")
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
				if (b.isActiveAndEnabled && b.interactable)
				{
					Transform label = b.transform.Find("Label");
					string text = label != null && label.gameObject.activeSelf ? label.GetComponent<Text>().text : b.name;
					buttons.Append(" [" + b.name + (text != b.name ? " \"" + text + "\"" : "") + "]");
				}
			if (buttons.Length > 0) sb.AppendLine("  buttons:" + buttons);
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
