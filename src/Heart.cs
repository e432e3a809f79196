using UnityEngine;

/// <summary>
/// Heart item script to check for the collision of the heart with the player on the screen to collect points
/// </summary>
public class Heart : Pickup
{
    public float power = .2f;

    /// <summary>
    /// Non-player colliders go to Pickup's handler. The heart is destroyed only after the player is
    /// credited.
    /// </summary>
    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if (TagIsPlayer(other))
        {
            Player p = GetPlayer(other);
            
            p.OnPickupHeart(transform, power);

            Destroy(gameObject);
        }
        else
            base.OnTriggerEnter2D(other);
    }
}
