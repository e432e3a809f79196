using UnityEngine;

/// <summary>
/// Thor's hammer item script: throws the player up to Asgard (or back out of Helheim)
/// </summary>
public class ThorHammer : Pickup
{
    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if (TagIsPlayer(other))
        {
            Player p = GetPlayer(other);
            
            p.OnPickupThorHammer(transform);

            Destroy(gameObject);
        }
    }
}
