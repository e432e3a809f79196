/*
 * Base block for the scrolling layers: its bounds come from its renderer, visibility and removal
 * are judged along x against the main camera, and the layers fill its bridge list.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScrollingBlock : MonoBehaviour
{
	public PlatformLayer platLayer;
	public bool shouldUseOffset = false;
	public float offset;
	public float probability = 1;
	private List<BoxCollider2D> bridges = new List<BoxCollider2D>();

	public virtual Bounds Bounds
	{
		get
		{
			return GetComponent<Renderer>().bounds;
		}
	}

	public List<BoxCollider2D> Bridges
	{
		get
		{
			return bridges;
		}
	}

	public virtual bool CanBeRemoved()
	{
		return Camera.main.WorldToScreenPoint(Bounds.max).x < 0;
	}

	public virtual void OnLayerDestroying()
	{
	}

	public bool IsVisible()
	{
		return !(Camera.main.WorldToViewportPoint(Bounds.min).x > 1 || Camera.main.WorldToViewportPoint(Bounds.max).x < 0) ; 
	}
}
