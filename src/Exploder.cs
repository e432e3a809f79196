/*
 * Breaks a sprite into a sliceFactor by sliceFactor grid of physics pieces, either on Start when
 * explodeOnStart is set or whenever Explode is called. Explode cuts the sprite's texture rect into
 * equal tiles and parents one new object per tile under a container at the same spot. It launches
 * every tile with the same push and a randomised mass and spin, then removes the original through
 * Obstacle if present.
 */
using UnityEngine;

public class Exploder : MonoBehaviour
{
	private static readonly float ExplosionForce = 450.0f;
	private static readonly float ExplosionTorque = 150.0f;
	/// <summary>
	/// Normalised, so ExplosionForce alone sets the size of the push.
	/// </summary>
	private static readonly Vector2 ExplosionForceDirection = new Vector2(1, 1.5f).normalized;
	private static readonly float ExplosionGravity = 0.4f;
	private static readonly float TorqueDelta = 0.5f;
	private static readonly float MassDelta = 0.2f;

	public bool explodeOnStart;
	public int sliceFactor = 3;

	void Start()
	{
		if(explodeOnStart)
		{
			Explode();
		}
	}

	public virtual void Explode()
	{
		Sprite sprite = ((SpriteRenderer) GetComponent<Renderer>()).sprite;
		GameObject explosionPieces = new GameObject (name + " explosionSprites");
		explosionPieces.transform.position = transform.position;
		explosionPieces.transform.parent = transform.parent;
		LayerMask spriteSliceLayer = LayerMask.NameToLayer("SpriteSlice");

		Rect spriteCoords = sprite.rect;
		// Example: a 96 by 96 pixel sprite with sliceFactor 3 gives nine 32 by 32 tiles.
		spriteCoords.width = spriteCoords.width / sliceFactor;
		spriteCoords.height = spriteCoords.height / sliceFactor;

		Texture2D myTexture = sprite.texture;
		Vector3 spriteCorner = GetComponent<Renderer>().bounds.min - transform.position;

		for(int i = 0; i < sliceFactor; i++) 
		{
			spriteCoords.x = sprite.rect.x;
			for(int j = 0; j < sliceFactor; j++) 
			{
				Sprite slicedSprite = Sprite. Create (
					myTexture, 
					spriteCoords,
					new Vector2(0.5f, 0.5f),
					sprite.pixelsPerUnit
				);
				GameObject gSlice = new GameObject("slice " + i + "" + j);
				gSlice.layer = spriteSliceLayer;
				gSlice.transform.parent = explosionPieces.transform;
				SpriteRenderer spriteRenderer = gSlice.AddComponent<SpriteRenderer>();
				spriteRenderer.sprite = slicedSprite;
				gSlice.transform.localScale = transform.localScale;
				// Centres each tile within the grid, measured from the original renderer's
				// bottom-left corner. Example: 1-unit-wide tiles in column 2 sit 2.5 units right
				// of that corner.
				gSlice.transform.localPosition = new Vector3((j + 0.5f) * spriteRenderer.bounds.size.x, (i + 0.5f) * spriteRenderer.bounds.size.y) + spriteCorner;
				Rigidbody2D rb2D = gSlice.AddComponent<Rigidbody2D>();
				rb2D.mass = Random.Range(1.0f - MassDelta, 1.0f + MassDelta);
				rb2D.gravityScale = ExplosionGravity;
				rb2D.AddForce(ExplosionForceDirection * ExplosionForce);
				// With these constants, mass falls between 0.8 and 1.2 and torque between 75 and
				// 225.
				float torque = Random.Range(ExplosionTorque * (1.0f - TorqueDelta), ExplosionTorque * (1.0f + TorqueDelta));
				rb2D.AddTorque(torque);
				rb2D.tag = "SpriteSlice";

				spriteCoords.x += spriteCoords.width;
			}
			spriteCoords.y += spriteCoords.height;
		}

		Obstacle o = GetComponent<Obstacle> ();
		if(o != null)
		{
			o.DestroyObstacle();
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
