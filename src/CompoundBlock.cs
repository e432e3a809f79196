/*
 * Reports the block's world-space bounds as the union of its child Renderer bounds, or of its
 * child BoxCollider2D bounds when it has no renderers. The union is computed on the first read and
 * cached, and later reads keep its size and only move it with the transform.
 */
using UnityEngine;

public class CompoundBlock : ScrollingBlock
{
  private Bounds bounds;
  private bool hasCalculatedBounds = false;
  private Vector3 startingBoundsPosition;

  public override Bounds Bounds
  {
    get {
      if (hasCalculatedBounds)
      {
        // Bounds is dependent on the position of the GameObject, since it's calculated
        // as the encapsulation of all Renderers contains in the rendering hierarchy
        bounds.center = startingBoundsPosition + transform.position;
        return bounds;
      }

      // On the first read, the first child's bounds seed an empty box and each later child is
      // merged in with Encapsulate.
      bounds = new Bounds();

      Renderer[] renderers = GetComponentsInChildren<Renderer>();
      if (renderers.Length > 0) {
        for (int i = 0; i < renderers.Length; ++i) {
          if (bounds.size == Vector3.zero)
            bounds = new Bounds(renderers[i].bounds.center, renderers[i].bounds.size);
          else
            bounds.Encapsulate(renderers[i].bounds);
        }
      }
      else
      {
        BoxCollider2D[] colliders = GetComponentsInChildren<BoxCollider2D>();
        for (int i = 0; i < colliders.Length; ++i)
        {
          if (bounds.size == Vector3.zero)
            bounds = new Bounds(colliders[i].bounds.center, colliders[i].bounds.size);
          else
            bounds.Encapsulate(colliders[i].bounds);
        }
      }

      // The center is stored as an offset from the transform. For example, center 12 with position
      // 10 stores 2, so a later read at position 15 returns center 17.
      startingBoundsPosition = bounds.center - transform.position;
      hasCalculatedBounds = true;

      return bounds;
    }
  }

}
