using UnityEngine;

/// <summary>
/// Obstacle on the platforms: the viking trips over it, or dies if it is deadly, unless he smashes it
/// </summary>
public class Obstacle : Item
{
	public bool isDeadly;

	// The viking tripped over it: it takes the bump
	public void OnTrip()
	{
		if (!AudioManager.Instance.muteSfx)
			AudioManager.Instance.bumpOnObject.Play();
	}

	// Removes it (the Exploder calls it once the explosion pieces are made)
	public void DestroyObstacle()
	{
		Destroy(gameObject);
	}
}
