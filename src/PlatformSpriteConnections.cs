/*
 * Holds editor-set spacing between pairs of platform prefabs. GetConnection scans linearly for the
 * ordered pair, so a reversed pair does not match, and it returns null when none is found.
 */
using UnityEngine;

public class PlatformSpriteConnections : MonoBehaviour 
{
  [System.Serializable]
  public class PlatformSpriteConnection 
  {
    public Transform sprite1;
    public Transform sprite2;
    public float distance;
  }

  public PlatformSpriteConnection[] platformSpriteRelativePositions;

  public PlatformSpriteConnection GetConnection(Transform sprite1, Transform sprite2)
  {
    foreach (PlatformSpriteConnection connection in platformSpriteRelativePositions)
    {
      if (connection.sprite1 == sprite1 && connection.sprite2 == sprite2)
      {
        return connection;
      }
    }

    return null;
  }
}
