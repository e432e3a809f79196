using UnityEngine;

/// <summary>
/// Treasure chest item script: a pile of mugs and heart power for the player who collects it
/// </summary>
public class TreasureChest : Pickup
{
    public int numMugs = 20;
    public int heartPower = 1;

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if (TagIsPlayer(other))
        {
            Player p = GetPlayer(other);
            
            p.OnPickupTreasureChest(transform, numMugs, heartPower);

            Destroy(gameObject);
        }
    }
}
