using UnityEngine;

/// <summary>
/// Trophy item script (helmet, sword, golden cup, purple cup): fills the heart bar and gives the power of its type
/// </summary>
public class Trophy : Pickup
{
    public float heartPower = .2f;
    public Pickup.EPICKUP type;

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if (TagIsPlayer(other))
        {
            Player p = GetPlayer(other);
            
            p.OnPickupTrophy(transform, heartPower, type);
        }
    }
}
