using UnityEngine;

/// <summary>
/// Shield item script: protects the player from obstacles, one hit for each level
/// </summary>
public class Shield : Pickup
{
    public int level = 1;

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if (TagIsPlayer(other))
        {
            Player p = GetPlayer(other);
            
            p.OnPickupShield(transform, level);
        }
    }
}
