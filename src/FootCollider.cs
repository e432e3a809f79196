using UnityEngine;
using System.Collections.Generic;

// The viking's feet: knows the platforms he stands on and tells the player which one
public class FootCollider : MonoBehaviour
{
	private Player player;
	private Collider2D feetCollider;
	private List<Collider2D> platformsColliding = new List<Collider2D>();
	private bool isFallingThrough;	// the feet are off while the viking drops through an upper platform
	private float fallThroughY;		// bottom of the platform he drops through

	public bool isColliding
	{
		get { return platformsColliding.Count > 0; }
	}

	public IEnumerable<Collider2D> PlatformsColliding
	{
		get { return platformsColliding; }
	}

	void Awake()
	{
		player = GetComponentInParent<Player>();
		feetCollider = GetComponent<Collider2D>();
	}

	public void ClearPlatformsColliding()
	{
		platformsColliding.Clear();
		player.CurrPlatform = null;
	}

	// Turns the feet off (to drop through an upper platform) or back on, after a delay
	public void ToggleFeetCollider(bool val, float delay)
	{
		CancelInvoke("EnableFeet");
		CancelInvoke("DisableFeet");
		Invoke(val ? "EnableFeet" : "DisableFeet", delay);
	}

	private void DisableFeet()
	{
		fallThroughY = player.CurrPlatform != null
			? player.CurrPlatform.GetComponent<BoxCollider2D>().bounds.min.y
			: transform.position.y;
		feetCollider.enabled = false;
		ClearPlatformsColliding();
		isFallingThrough = true;
	}

	private void EnableFeet()
	{
		isFallingThrough = false;
		feetCollider.enabled = true;
	}

	void Update()
	{
		// once under the platform he dropped through the feet can land again
		if (isFallingThrough && transform.position.y < fallThroughY) {
			EnableFeet();
		}
	}

	void OnCollisionEnter2D(Collision2D collision)
	{
		if (!platformsColliding.Contains(collision.collider)) {
			platformsColliding.Add(collision.collider);
		}
		player.CurrPlatform = collision.collider.gameObject;
		// landed from a megajump (to Asgard, out of Helheim): no jump under way, he runs again
		if (player.CurrentState == Player.State.Jump && player.jumpState == Player.JumpState.None)
			player.StartRunning();
	}

	void OnCollisionExit2D(Collision2D collision)
	{
		platformsColliding.Remove(collision.collider);
		player.CurrPlatform = platformsColliding.Count > 0 ? platformsColliding[platformsColliding.Count - 1].gameObject : null;
	}
}
