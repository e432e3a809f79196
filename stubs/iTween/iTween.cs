// Stand-in for the iTween asset-store library (Bob Berkebile): ValueTo and ScaleTo tweens set up by a
// Hashtable, with callbacks by method name sent to the tweened GameObject. iTween's defaults: 1 s, easeOutExpo.
// The engine calls iTween.Update() each frame after the scripts' Update.
using System.Collections;
using UnityEngine;

public static class iTween
{
	public enum EaseType
	{
		linear,
		easeOutExpo
	}

	class Tween
	{
		public GameObject gameObject;
		public string name;
		public bool isScale;
		public float from, to;
		public Vector3 fromScale, toScale;
		public bool started;
		public float time, passed;
		public EaseType easeType;
		public bool ignoreTimeScale;
		public string onUpdate, onComplete;
	}

	static readonly List<Tween> tweens = new List<Tween>();

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	// Tweens a number from "from" to "to", sending each value to the "onupdate" method.
	public static void ValueTo(GameObject target, Hashtable args)
	{
		Tween t = Make(target, args);
		t.from = Convert.ToSingle(args["from"]);
		t.to = Convert.ToSingle(args["to"]);
		tweens.Add(t);
	}

	// Tweens the localScale to "scale" (from what it is when the tween starts).
	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Tween t = Make(target, args);
		t.isScale = true;
		t.toScale = (Vector3)args["scale"];
		tweens.Add(t);
	}

	public static void Stop(GameObject target)
	{
		tweens.RemoveAll(t => ReferenceEquals(t.gameObject, target));
	}

	public static void StopByName(GameObject target, string name)
	{
		tweens.RemoveAll(t => ReferenceEquals(t.gameObject, target) && t.name == name);
	}

	// Engine hook: advance every tween by this frame's time. As iTween's own component, a tween
	// pauses while its GameObject is inactive and goes with it when it is destroyed.
	internal static void Update()
	{
		foreach (Tween t in tweens.ToArray())
		{
			if (!tweens.Contains(t))
				continue; // stopped by a callback this frame
			if (t.gameObject == null)
			{
				tweens.Remove(t);
				continue;
			}
			if (!t.gameObject.activeInHierarchy)
				continue;

			if (!t.started)
			{
				t.started = true;
				if (t.isScale)
					t.fromScale = t.gameObject.transform.localScale;
			}

			t.passed += t.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
			bool done = t.passed >= t.time;
			Apply(t, done ? 1f : t.passed / t.time);
			if (!done)
				continue;

			tweens.Remove(t);
			if (t.onComplete != null)
				t.gameObject.SendMessage(t.onComplete);
		}
	}

	static Tween Make(GameObject target, Hashtable args)
	{
		Tween t = new Tween();
		t.gameObject = target;
		t.name = args["name"] as string;
		t.time = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
		t.easeType = args.Contains("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
		t.ignoreTimeScale = args.Contains("ignoretimescale") && (bool)args["ignoretimescale"];
		t.onUpdate = args["onupdate"] as string;
		t.onComplete = args["oncomplete"] as string;
		return t;
	}

	static void Apply(Tween t, float percentage)
	{
		float e = percentage >= 1f ? 1f : Ease(t.easeType, percentage);
		if (t.isScale)
		{
			t.gameObject.transform.localScale = percentage >= 1f ? t.toScale : Vector3.Lerp(t.fromScale, t.toScale, e);
		}
		else
		{
			float value = percentage >= 1f ? t.to : t.from + (t.to - t.from) * e;
			if (t.onUpdate != null)
				t.gameObject.SendMessage(t.onUpdate, value);
		}
	}

	static float Ease(EaseType type, float p)
	{
		if (type == EaseType.easeOutExpo)
			return 1f - (float)Math.Pow(2, -10 * p);
		return p;
	}
}
