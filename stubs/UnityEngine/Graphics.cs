// Stand-in for the Unity engine (UnityEngine): graphics and sound are records, not output. Renderers know their bounds
// and whether the camera sees them, animators remember what they play and send the events the host gives them, audio
// sources whether they play.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture2D : Object
	{
		public Texture2D(int width, int height) { }
	}

	public class Sprite : Object
	{
		public Rect rect { get; private set; }
		public Texture2D texture { get; private set; }
		public float pixelsPerUnit { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit };
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Material() { }
		public Material(Material source) { color = source.color; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
		public Material sharedMaterial;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public bool isVisible
		{
			get
			{
				Camera cam = Camera.main;
				if (!enabled || !gameObject.activeInHierarchy || cam == null) return false;
				return bounds.Intersects(cam.ViewBounds());
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;

		public override Bounds bounds
		{
			get
			{
				if (sprite == null) return base.bounds;
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Math.Abs(sprite.rect.width / sprite.pixelsPerUnit * s.x),
					Math.Abs(sprite.rect.height / sprite.pixelsPerUnit * s.y), 0));
			}
		}
	}

	public class SkinnedMeshRenderer : Renderer { }

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		[NonSerialized] static Camera cached;

		public static Camera main
		{
			get
			{
				if (cached != null && cached.gameObject.activeInHierarchy && cached.tag == "MainCamera") return cached;
				cached = null;
				foreach (GameObject go in Engine.SceneObjects())
					if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() != null)
						return cached = go.GetComponent<Camera>();
				return null;
			}
		}

		float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

		internal Bounds ViewBounds()
		{
			return new Bounds(transform.position, new Vector3(HalfWidth * 2f, orthographicSize * 2f, 0));
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / (2f * HalfWidth) + 0.5f, (p.y - c.y) / (2f * orthographicSize) + 0.5f, p.z - c.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (v.x - 0.5f) * 2f * HalfWidth, c.y + (v.y - 0.5f) * 2f * orthographicSize, c.z + v.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
		}
	}

	public class ScriptableObject : Object { }

	public class StateMachineBehaviour : ScriptableObject { }

	public class Animator : Behaviour
	{
		[NonSerialized] readonly Dictionary<Type, StateMachineBehaviour> behaviours = new Dictionary<Type, StateMachineBehaviour>();

		// What the animator plays now (the console host shows it).
		public string currentState { get; private set; }

		// Animation events are the clips' data in Unity: the host gives a state its event, which is sent to this object
		// as Unity sends one, once the state has played that long (in real time, as the end screen plays while paused).
		[NonSerialized] readonly Dictionary<string, KeyValuePair<float, string>> events = new Dictionary<string, KeyValuePair<float, string>>();
		[NonSerialized] static readonly List<(Animator animator, string state, float started)> playing = new List<(Animator, string, float)>();

		public void AddEvent(string stateName, float time, string function) { events[stateName] = new KeyValuePair<float, string>(time, function); }

		public void Play(string stateName)
		{
			currentState = stateName;
			if (events.ContainsKey(stateName)) playing.Add((this, stateName, Time.realtimeSinceStartup));
		}
		public void Play(string stateName, int layer, float normalizedTime) { Play(stateName); }

		// Each frame: the events of the states that have played long enough.
		internal static void SendEvents()
		{
			foreach (var p in playing.ToArray())
				if (p.animator.destroyed || p.animator.currentState != p.state) playing.Remove(p);
				else if (Time.realtimeSinceStartup - p.started >= p.animator.events[p.state].Key)
				{
					playing.Remove(p);
					p.animator.gameObject.SendMessage(p.animator.events[p.state].Value);
				}
		}
		public void StopPlayback() { }
		public void SetBool(string name, bool value) { } // no state of the animator reads it here

		// The controller asset's behaviour of that type: one for this animator.
		public T GetBehaviour<T>() where T : StateMachineBehaviour, new()
		{
			StateMachineBehaviour b;
			if (!behaviours.TryGetValue(typeof(T), out b)) behaviours[typeof(T)] = b = new T();
			return (T)b;
		}
	}

	public class Animation : Behaviour
	{
		public string currentClip { get; private set; }
		public void Play(string animation) { currentClip = animation; }
	}

	public class ParticleSystem : Component
	{
		public void Play() { }
		public void Stop() { }
	}

	public class AudioSource : Behaviour
	{
		public bool mute;
		[NonSerialized] bool playing, paused;
		public bool isPlaying { get { return playing && !paused; } }
		public void Play() { playing = true; paused = false; }
		public void Stop() { playing = false; paused = false; }
		public void Pause() { paused = true; }
		public void UnPause() { paused = false; }
	}
}
