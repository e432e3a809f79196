using UnityEngine;

/// <summary>
/// Item of Helheim that throws the player back up out of the land of the dead
/// </summary>
public class JumpOutOfDead : Pickup
{
    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if (TagIsPlayer(other))
        {
            Player p = GetPlayer(other);
            
            p.OnPickupJumpOutOfDeadObject();

            Destroy(gameObject);
        }
    }
}
