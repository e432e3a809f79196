// Stand-in for the LeanTween asset-store library (Dented Pixel): value and move tweens that advance
// once a frame. The engine calls LeanTween.Update() each frame after the scripts' Update.
using UnityEngine;

public static class LeanTween
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static int lastId;

	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
	{
		LTDescr d = Add(gameObject, LTDescr.Kind.Value, new Vector3(from, 0, 0), new Vector3(to, 0, 0), time);
		d.onUpdateFloat = callOnUpdate;
		return d;
	}

	public static LTDescr value(GameObject gameObject, Action<Vector3> callOnUpdate, Vector3 from, Vector3 to, float time)
	{
		LTDescr d = Add(gameObject, LTDescr.Kind.ValueVector3, from, to, time);
		d.onUpdateVector3 = callOnUpdate;
		return d;
	}

	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		return Add(gameObject, LTDescr.Kind.Move, Vector3.zero, to, time);
	}

	public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
	{
		return Add(gameObject, LTDescr.Kind.MoveLocal, Vector3.zero, to, time);
	}

	public static LTDescr moveX(GameObject gameObject, float to, float time)
	{
		return Add(gameObject, LTDescr.Kind.MoveX, Vector3.zero, new Vector3(to, 0, 0), time);
	}

	// Cancelled tweens stop where they are, without their on-complete.
	public static void cancel(GameObject gameObject)
	{
		tweens.RemoveAll(t => ReferenceEquals(t.gameObject, gameObject));
	}

	public static void cancel(GameObject gameObject, int id)
	{
		tweens.RemoveAll(t => t.id == id && ReferenceEquals(t.gameObject, gameObject));
	}

	public static void cancelAll()
	{
		tweens.Clear();
	}

	// Engine hook: advance every tween by this frame's time.
	internal static void Update()
	{
		foreach (LTDescr t in tweens.ToArray())
		{
			if (!tweens.Contains(t))
				continue; // cancelled by a callback this frame
			if (t.gameObject == null)
			{
				tweens.Remove(t);
				continue;
			}

			float dt = t.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
			if (t.delay > 0f)
			{
				t.delay -= dt;
				if (t.delay > 0f)
					continue;
				dt = -t.delay;
				t.delay = 0f;
			}
			if (!t.started)
				t.Begin();

			t.passed += dt;
			if (t.passed < t.time)
			{
				t.Apply(t.passed / t.time);
				continue;
			}

			tweens.Remove(t);
			t.Apply(1f);
			if (t.onComplete != null)
				t.onComplete();
		}
	}

	static LTDescr Add(GameObject gameObject, LTDescr.Kind kind, Vector3 from, Vector3 to, float time)
	{
		LTDescr d = new LTDescr { id = ++lastId, gameObject = gameObject, kind = kind, from = from, to = to, time = time };
		tweens.Add(d);
		return d;
	}
}
