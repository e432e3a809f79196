// Helpers of the console host for building scenes and prefabs in code: objects, blank placeholder sprites, UI.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace VikingsInLove.Example
{
	static class Make
	{
		// A blank placeholder: the art is not here.
		public static Sprite Blank(float width = 1f, float height = 1f)
		{
			int w = Mathf.RoundToInt(width * 100), h = Mathf.RoundToInt(height * 100);
			return UnityEngine.Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f), 100);
		}

		public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, bool active = true)
		{
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent, false);
			go.transform.localPosition = new Vector3(x, y, 0);
			go.SetActive(active);
			return go;
		}

		// A world object with a placeholder sprite of that size.
		public static SpriteRenderer Sprite(string name, Transform parent, float x, float y, float w, float h)
		{
			SpriteRenderer r = Obj(name, parent, x, y).AddComponent<SpriteRenderer>();
			r.sprite = Blank(w, h);
			return r;
		}

		public static BoxCollider2D Box(GameObject go, float w, float h, bool trigger, float ox = 0, float oy = 0)
		{
			BoxCollider2D box = go.AddComponent<BoxCollider2D>();
			box.size = new Vector2(w, h);
			box.offset = new Vector2(ox, oy);
			box.isTrigger = trigger;
			return box;
		}

		// A UI object in screen pixels.
		public static RectTransform UI(string name, Transform parent, float x = 0, float y = 0, float w = 200, float h = 60, bool active = true)
		{
			GameObject go = new GameObject(name, typeof(RectTransform));
			if (parent != null) go.transform.SetParent(parent, false);
			RectTransform rt = (RectTransform)go.transform;
			rt.localPosition = new Vector3(x, y, 0);
			rt.sizeDelta = new Vector2(w, h);
			go.SetActive(active);
			return rt;
		}

		public static Text Text(string name, Transform parent, string text = "", float x = 0, float y = 0, bool active = true)
		{
			Text t = UI(name, parent, x, y, 300, 40, active).gameObject.AddComponent<Text>();
			t.text = text;
			return t;
		}

		public static Image Image(string name, Transform parent, float x = 0, float y = 0, bool active = true)
		{
			Image i = UI(name, parent, x, y, 100, 100, active).gameObject.AddComponent<Image>();
			i.sprite = Blank();
			return i;
		}

		// A button with an image and a label; what a click does.
		public static Button Button(string name, Transform parent, UnityAction onClick, string label = null, float x = 0, float y = 0, bool active = true)
		{
			RectTransform rt = UI(name, parent, x, y, 200, 60, active);
			rt.gameObject.AddComponent<Image>().sprite = Blank();
			Button b = rt.gameObject.AddComponent<Button>();
			if (onClick != null) b.onClick.AddListener(onClick);
			if (label != null) Text("Label", rt, label);
			return b;
		}

		// ---------------------------------------------------------------- what both stores (menu and game) show

		// a store bar with its DisableStoreBar: "Button" buys it (with the bar), "Image" holds the price
		public static void StoreBar(Transform parent, string name, string id, bool isShield, int price, System.Action<GameObject> buy)
		{
			RectTransform bar = UI(name, parent);
			bar.gameObject.AddComponent<Image>();
			bar.gameObject.AddComponent<Button>().spriteState = new SpriteState { disabledSprite = Blank() };
			Button("Button", bar, buy == null ? null : (UnityAction)(() => buy(bar.gameObject)), "Buy");
			Text("Price", UI("Image", bar), price.ToString());
			DisableStoreBar d = bar.gameObject.AddComponent<DisableStoreBar>();
			d.isShield = isShield;
			typeof(DisableStoreBar).GetField("id", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(d, id);
		}

		// the five shield bars, ids 1 to 5
		public static void ShieldBars(Transform parent)
		{
			string[] shields = { "Wooden Shield", "Viking Shield", "Metal Shield", "Silver Shield", "Gold Shield" };
			for (int i = 0; i < shields.Length; i++)
				StoreBar(parent, shields[i], (i + 1).ToString(), true, 50 * (i + 1), null);
		}

		// the buttons that buy beer for money: 2500, 7500, 15000, 50000 and 100000 beers
		public static void BeerButtons(Transform parent, params UnityAction[] buy)
		{
			int[] beers = { 2500, 7500, 15000, 50000, 100000 };
			for (int i = 0; i < beers.Length; i++)
				Button(beers[i] + " Beers", parent, buy[i], beers[i] + " beers", -400 + 200 * i, 0);
		}

		// the buttons that buy lives for money: 5, 12, 25, 50, 100 and 300 lives
		public static void LivesButtons(Transform parent, params UnityAction[] buy)
		{
			int[] lives = { 5, 12, 25, 50, 100, 300 };
			for (int i = 0; i < lives.Length; i++)
				Button(lives[i] + " Lives", parent, buy[i], lives[i] + " lives", -500 + 200 * i, 0);
		}

		// a store's popup: its title, two lines and Confirm/Cancel
		public static GameObject Popup(string name, Transform parent, out Text title, out Text text1, out Text text2, UnityAction confirm, UnityAction cancel)
		{
			RectTransform popup = UI(name, parent, 0, 0, 600, 400, false);
			title = Text("Popup Title", popup, "", 0, 120);
			text1 = Text("Popup Text 1", popup, "", 0, 40);
			text2 = Text("Popup Text 2", popup, "", 0, -20);
			Button("Confirm", popup, confirm, "Yes", -120, -120);
			Button("Cancel", popup, cancel, "No", 120, -120);
			return popup.gameObject;
		}
	}
}
