using UnityEngine;
using System.Collections.Generic;

// Places what the platform blocks carry: the pickups' and obstacles' positioning, the special items
// that show up on the bottom platforms as the run goes on, and the portal to the land of the dead
public class ItemManager : MonoBehaviour
{
	public static ItemManager Instance { get; private set; }

	[System.Serializable]
	public class ItemPositioning
	{
		public float highHeight = 2.0f;			// height of the high pickups over the platform
		public float lowHeight = 0.8f;			// height of the low pickups (and special items)
		public float spacing = 0.8f;			// distance between two item slots
		public float pickupMarginLeft = 1.0f;
		public float pickupMarginRight = 1.0f;
		public int pickupSeriesCount = 4;		// pickups in a row at the same height
		public int pickupSeriesSpacingSlots = 2;	// slots to skip between two series
	}

	[System.Serializable]
	public class ObstaclePositioning
	{
		public float height = 0.5f;			// height of the obstacles' base over the platform block
		public int spacingSlots = 4;			// free slots between two obstacles
		public int marginSlotsLeft = 2;
		public int marginSlotsRight = 2;
	}

	[System.Serializable]
	public class SpecialItem
	{
		public Transform prefab;
		public float minDistance;			// meters run before it can appear
		public float chance = 1f;			// weight against the other special items
	}

	public Transform pickupPrefab;
	public Transform[] obstaclePrefabs;
	public ItemPositioning itemPositioning = new ItemPositioning();
	public ObstaclePositioning obstaclePositioning = new ObstaclePositioning();

	public SpecialItem heart;
	public SpecialItem[] trophies;			// sword, purple cup, golden cup, Odin's helmet
	public SpecialItem[] specialItems;		// mug magnet, treasure chest, Thor's hammer, scythe, shields, mead barrel, beer barrel...
	public float specialItemSpacing = 40f;		// meters between two tries to place a special item

	public bool placePortal;
	public PlatformLayer portalPlatform;
	public Transform portalPrefab;
	public float portalSpacing = 500f;		// meters between two portals

	private Player player;
	private float nextSpecialItemDistance;
	private float nextPortalDistance;

	public ItemManager()
	{
		Instance = this;
	}

	// Called when the run starts
	public void SetPlayer(Player p)
	{
		player = p;
		portalPlatform = GameManager.Instance.bottomPlatformsLayer;
		nextSpecialItemDistance = GameManager.Instance.Distance + specialItemSpacing;
		nextPortalDistance = GameManager.Instance.Distance + portalSpacing;
	}

	void Update()
	{
		// nothing until the run starts (the distance stands still on the tutorial and while the viking is dead)
		if (player == null)
			return;

		float distance = GameManager.Instance.Distance;

		if (!placePortal && distance >= nextPortalDistance) {
			placePortal = true;
		}

		if (distance >= nextSpecialItemDistance) {
			nextSpecialItemDistance = distance + specialItemSpacing;
			if (!player.IsOnClouds) {
				PlaceRandomSpecialItem(distance);
			}
		}
	}

	// Called by the platform block that got the portal
	public void PlacedPortal()
	{
		placePortal = false;
		nextPortalDistance = GameManager.Instance.Distance + portalSpacing;
	}

	private PlatformLayer GetBottomLayer()
	{
		if (GameManager.Instance.player.CurrentLevel == Player.Level.Dead)
			return GameManager.Instance.bottomDeadPlatformsLayer;
		return GameManager.Instance.bottomPlatformsLayer;
	}

	private void PlaceRandomSpecialItem(float distance)
	{
		PlatformLayer layer = GetBottomLayer();
		PlatformBlock.ItemSlot itemSlot = layer.GetSlotForSpecialItem();
		if (itemSlot == null || layer.SIAlreadyPresent())
			return;

		SpecialItem item = ChooseSpecialItem(distance);
		if (item != null) {
			itemSlot.platformBlock.PlaceSpecialItem(item.prefab, itemSlot);
		}
	}

	private SpecialItem ChooseSpecialItem(float distance)
	{
		List<SpecialItem> candidates = new List<SpecialItem>();
		candidates.Add(heart);
		candidates.AddRange(trophies);
		candidates.AddRange(specialItems);
		candidates.RemoveAll(item => item.minDistance > distance);

		float total = 0;
		foreach (SpecialItem item in candidates) {
			total += item.chance;
		}

		float rnd = Random.Range(0f, total);
		foreach (SpecialItem item in candidates) {
			if (rnd <= item.chance)
				return item;
			rnd -= item.chance;
		}
		return null;
	}

	// Places a special item on the closest free slot of the bottom platforms
	public bool PlaceSpecialItem(Transform prefab)
	{
		PlatformBlock.ItemSlot itemSlot = GetBottomLayer().GetSlotForSpecialItem();
		if (itemSlot == null)
			return false;

		return itemSlot.platformBlock.PlaceSpecialItem(prefab, itemSlot);
	}

	// Places an obstacle on the given slot, or on the closest free slot ahead on the bottom platforms
	public Transform PlaceObstacle(Transform prefab, PlatformBlock.ItemSlot itemSlot)
	{
		if (itemSlot == null) {
			itemSlot = GetBottomLayer().GetSlotForSpecialItem();
			if (itemSlot == null)
				return null;
		}

		return itemSlot.platformBlock.PlaceObstacle(itemSlot, prefab);
	}
}
