using UnityEngine;

/// <summary>
/// Beer barrel item script to check for the collision of the barrel with the player on the screen to collect points
/// </summary>
public class BeerBarrel : Pickup
{
    public Sprite superSprite;
    public float duration = 3;
    
    /// <summary>
    /// The sprite is picked once at spawn, so changing superBeerActive later does not restyle
    /// barrels already spawned.
    /// </summary>
    private void Awake()
    {
        if(GameManager.Instance.player.superBeerActive)
               GetComponent<SpriteRenderer>().sprite = superSprite;
    }

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if (TagIsPlayer(other))
        {
            Player p = GetPlayer(other);
            
            p.OnPickupBeerBarrel(transform, duration);
        }
    }

}
