/*
 * Makes the parent platform's BoxCollider2D one-way. It starts as a trigger, turns solid when the
 * foot collider enters while the player is not moving upward, and becomes a trigger again when the
 * foot leaves.
 */
using UnityEngine;

public class PlatformTrigger : MonoBehaviour 
{
  private Player player;
  private BoxCollider2D feetCollider;
  private BoxCollider2D parentCollider;

  void Start()
  {
    player = GameManager.Instance.player;
    feetCollider = player.Feet.GetComponent<BoxCollider2D>();
    parentCollider = transform.parent.GetComponent<BoxCollider2D>();

    if (parentCollider != null) {
      parentCollider.isTrigger = true;
    }
  }

  void OnTriggerEnter2D(Collider2D col)
  {
    if (col.tag.Equals("FootCollider")) {
      // Zero vertical velocity also counts, so a standing player is caught too.
      if (player.GetVelocity().y <= 0) {
        parentCollider.isTrigger = false;
      }
    }
  }

  void OnTriggerExit2D(Collider2D col)
  {
    if (parentCollider.isTrigger)
      return;

    if (col.tag.Equals("FootCollider")) {
      parentCollider.isTrigger = true;
    }
  }
}
