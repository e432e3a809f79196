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

		public static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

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
	}
}
