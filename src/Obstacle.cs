using UnityEngine;

/// <summary>
/// Obstacle on the platforms: the viking trips over it, or dies if it is deadly, unless he smashes it
/// </summary>
public class Obstacle : Item
{
	public bool isDeadly;
	public float tripTiltAngle = 20f;	// how much it leans after the viking trips over it

	// The viking tripped over it: it takes the bump and is knocked askew
	public void OnTrip()
	{
		if (!AudioManager.Instance.muteSfx)
			AudioManager.Instance.bumpOnObject.Play();

		transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, -tripTiltAngle);
	}

	// Removes it (the Exploder calls it once the explosion pieces are made)
	public void DestroyObstacle()
	{
		Destroy(gameObject);
	}
}
