using UnityEngine;

/// <summary>
/// Base of every pickup. On its own it is the mug placed on the platforms: the player collects it on touch,
/// and the mug magnet zone makes it fly to the player. Collected special items fly to their HUD icon (GoToBar)
/// </summary>
public class Pickup : Item
{
    // the items that can show an icon on the HUD item bar
    public enum EPICKUP
    {
        NONE,
        SHIELD1,
        GOLDENCUP,
        HELMET,
        SWORD,
        PURPLECUP,
        MAGNET,
        BEERBARREL,
        MEADBARREL,
    };

    private const float MagnetFlightTime = 0.3f;   // time a pickup caught by the mug magnet takes to reach the player
    private const float BarFlightTime = 0.6f;      // time a collected item takes to reach its HUD icon

    private Transform _magnetTarget;    // the player, while the mug magnet pulls this pickup
    private Vector3 _magnetOffset;      // where the pickup was, from the player, when the magnet caught it
    private float _magnetTime;

    protected virtual void OnTriggerEnter2D(Collider2D other)
    {
        if (TagIsPlayer(other))
        {
            GetPlayer(other).OnPickupMug();
            if (!AudioManager.Instance.muteSfx)
                AudioManager.Instance.pickupMug.Play();

            Destroy(gameObject);
        }
        else if (_magnetTarget == null && other.GetComponent<MugMagnetZone>() != null)
        {
            // caught by the magnet: fly to the player until he touches it
            _magnetTarget = GetPlayer(other).transform;
            _magnetOffset = transform.position - _magnetTarget.position;
            _magnetTime = 0f;
        }
    }

    private void LateUpdate()
    {
        if (_magnetTarget == null)
            return;

        // follow the player, after the layers scrolled this frame, closing the distance in MagnetFlightTime
        _magnetTime += Time.deltaTime;
        float t = Mathf.Min(1f, _magnetTime / MagnetFlightTime);
        transform.position = _magnetTarget.position + _magnetOffset * (1f - t);
    }

    /// <summary>
    /// Called by ItemIcons: the item flies from where it is to its icon on the HUD (a screen point), shows the icon and disappears
    /// </summary>
    public void GoToBar(EPICKUP p, Vector3 iconPosition, int idx)
    {
        _magnetTarget = null;

        // leave the platform, so that it neither scrolls nor is removed with it on the way
        transform.parent = null;

        Vector3 target = Camera.main.ScreenToWorldPoint(iconPosition);
        target.z = transform.position.z;

        LeanTween.move(gameObject, target, BarFlightTime).setEase(LeanTweenType.easeInSine).setOnComplete(() =>
        {
            HUD.Instance.itemIcons.IconArrived(p, idx);
            Destroy(gameObject);
        });
    }
}
