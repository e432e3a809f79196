// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.Events): texts, images, buttons, sliders and toggles
// as records; a button's onClick runs its listeners when the host clicks it. RectTransforms are in screen pixels.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[Serializable]
	public class UnityEvent
	{
		List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
	}
}

namespace UnityEngine
{
	public static class RectTransformUtility
	{
		/// <summary>
		/// Ignores cam and pivot, taking the position as the rect's centre in pixels; Unity maps
		/// through the camera and uses the rect's corners.
		/// </summary>
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			Vector3 p = rect.position, s = rect.lossyScale;
			float hw = Math.Abs(rect.sizeDelta.x * s.x) / 2f, hh = Math.Abs(rect.sizeDelta.y * s.y) / 2f;
			return screenPoint.x >= p.x - hw && screenPoint.x <= p.x + hw && screenPoint.y >= p.y - hh && screenPoint.y <= p.y + hh;
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public Material material = new Material();
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	[Serializable]
	public struct SpriteState
	{
		public Sprite disabledSprite;
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
		public SpriteState spriteState;
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		public bool isOn;
	}

	public class Slider : Selectable
	{
		public float value;
	}
}
