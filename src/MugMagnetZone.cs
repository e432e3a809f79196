using UnityEngine;

/// <summary>
/// Trigger zone around the player, active while the mug magnet lasts (Player.OnPickupMugMagnet).
/// The pickups it touches fly to the player: Pickup does the flying, this only marks the zone
/// </summary>
public class MugMagnetZone : MonoBehaviour
{
}
