using UnityEngine;

/// <summary>
/// Mug magnet item script: when the player collects it, the mugs near him fly to him for a while
/// </summary>
public class MugMagnet : Pickup
{
    public float duration = 10f;

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if (TagIsPlayer(other))
        {
            Player p = GetPlayer(other);
            
            p.OnPickupMugMagnet(transform, duration);
        }
    }
}
