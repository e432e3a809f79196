// Stand-in for the LeanTween asset-store library (Dented Pixel): one tween, set up by chained calls.
using UnityEngine;

public class LTDescr
{
	internal enum Kind { Value, ValueVector3, Move, MoveLocal, MoveX }

	public int id;

	internal GameObject gameObject;
	internal Kind kind;
	internal Vector3 from;
	internal Vector3 to;
	internal float time;
	internal float passed;
	internal float delay;
	internal bool started;
	internal bool ignoreTimeScale;
	internal LeanTweenType ease = LeanTweenType.linear;
	internal Action<float> onUpdateFloat;
	internal Action<Vector3> onUpdateVector3;
	internal Action onComplete;

	public LTDescr setEase(LeanTweenType easeType)
	{
		ease = easeType;
		return this;
	}

	public LTDescr setOnComplete(Action onComplete)
	{
		this.onComplete = onComplete;
		return this;
	}

	public LTDescr setOnUpdate(Action<float> onUpdate)
	{
		onUpdateFloat = onUpdate;
		return this;
	}

	public LTDescr setDelay(float delay)
	{
		this.delay = delay;
		return this;
	}

	public LTDescr setIgnoreTimeScale(bool useUnScaledTime)
	{
		ignoreTimeScale = useUnScaledTime;
		return this;
	}

	// Moves take their start from the object when they begin (after any delay), as LeanTween does.
	internal void Begin()
	{
		started = true;
		if (kind == Kind.Move)
			from = gameObject.transform.position;
		else if (kind == Kind.MoveLocal)
			from = gameObject.transform.localPosition;
		else if (kind == Kind.MoveX)
			from = new Vector3(gameObject.transform.position.x, 0, 0);
	}

	// Sets the value for the given eased fraction of the way and reports it.
	internal void Apply(float ratio)
	{
		float e = Ease(ease, ratio);
		bool end = ratio >= 1f; // the end value exactly
		switch (kind)
		{
		case Kind.Value:
		{
			float v = end ? to.x : from.x + (to.x - from.x) * e;
			if (onUpdateFloat != null) onUpdateFloat(v);
			break;
		}
		case Kind.ValueVector3:
		{
			Vector3 v = end ? to : Vector3.Lerp(from, to, e);
			if (onUpdateVector3 != null) onUpdateVector3(v);
			if (onUpdateFloat != null) onUpdateFloat(ratio);
			break;
		}
		case Kind.Move:
		{
			Vector3 v = end ? to : Vector3.Lerp(from, to, e);
			gameObject.transform.position = v;
			if (onUpdateFloat != null) onUpdateFloat(ratio);
			break;
		}
		case Kind.MoveLocal:
		{
			Vector3 v = end ? to : Vector3.Lerp(from, to, e);
			gameObject.transform.localPosition = v;
			if (onUpdateFloat != null) onUpdateFloat(ratio);
			break;
		}
		case Kind.MoveX:
		{
			float x = end ? to.x : from.x + (to.x - from.x) * e;
			Vector3 p = gameObject.transform.position;
			gameObject.transform.position = new Vector3(x, p.y, p.z);
			if (onUpdateFloat != null) onUpdateFloat(x);
			break;
		}
		}
	}

	// Robert Penner's easing equations, as fractions of the way (0..1).
	internal static float Ease(LeanTweenType type, float t)
	{
		switch (type)
		{
		case LeanTweenType.easeOutQuad:
			return -t * (t - 2f);
		case LeanTweenType.easeInSine:
			return 1f - (float)Math.Cos(t * Math.PI / 2);
		case LeanTweenType.easeOutSine:
			return (float)Math.Sin(t * Math.PI / 2);
		case LeanTweenType.easeInCirc:
			return 1f - (float)Math.Sqrt(1f - t * t);
		default:
			return t;
		}
	}
}
