/*
 * Shared helpers that let pickups tell whether a trigger collider belongs to the player.
 */
using UnityEngine;

public abstract class Item : MonoBehaviour
{
    public bool isSpecialItem;

    /// <summary>
    /// Checks the collider's own object, then only its direct parent; deeper ancestors are never
    /// searched.
    /// </summary>
    protected Player GetPlayer(Collider2D col)
    {
        Player player = col.GetComponent<Player>();

        if (player != null)
        {
            return player;
        }
        if (col.transform.parent == null)
        {
            return null;
        }
        player = col.transform.parent.GetComponent<Player>();
        if (player != null)
        {
            return player;
        }
        
        return null;
    }

    protected bool TagIsPlayer(Collider2D col)
    {
        return col.tag.Equals("Player") || col.tag.Equals("FootCollider");
    }
}
