using UnityEngine;

/// <summary>
/// Scythe (foice) item script: the player dives down to Helheim, the land of the dead
/// </summary>
public class Scythe : Pickup
{
    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if (TagIsPlayer(other))
        {
            Player p = GetPlayer(other);
            
            p.OnPickupFoice(transform);

            Destroy(gameObject);
        }
    }
}
