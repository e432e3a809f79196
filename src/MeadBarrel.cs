using UnityEngine;

/// <summary>
/// Mead barrel item script: the player power runs for a while
/// </summary>
public class MeadBarrel : Pickup
{
    public float duration = 3;

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if (TagIsPlayer(other))
        {
            Player p = GetPlayer(other);
            
            p.OnPickupMeadBarrel(transform, duration);
        }
    }
}
