/*
 * Builds one scrolling platform block from a chain of platform prefabs and fills it with pickups,
 * obstacles and special items. Awake lays the platforms out side by side, can join them with
 * bridge colliders, and pools ten inactive pickups. All placement works on a row of item slots
 * spaced evenly across the block's bounds. Each slot holds an x offset from the block's left edge
 * and the item on it. BuildObstaclesAndPickups places pickups first and then obstacles, which
 * clear any pickups in the slots they span. A special item replaces whatever sits on its slot.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlatformBlock : CompoundBlock 
{
  /// <summary>
  /// A single placement spot. Its x is measured from the block's left bound, so it stays valid
  /// while the block scrolls, and item is whatever currently sits there, or null.
  /// </summary>
  public class ItemSlot
  {
    public float x;
    public Item item;
    public PlatformBlock platformBlock;
  };

  public PlatformSpriteConnections platformSpriteConnections;

  public Transform[] platformSpritesPrefabs;
  public float obstacleOffsetY;
  public float platformsStartOffset;
  public float itemMarginLeftOffset;
  public bool createBridge;

  public bool supportsObstacles = true;
  public bool supportsSpecialItems = true;

  /// <summary>
  /// Number of slots an obstacle reaches on each side of its center slot, derived from the widest
  /// obstacle prefab.
  /// </summary>
  private int obstacleSpanExtent;
  private bool hasSpecialItem = false;

  public BoxCollider2D FirstPlatformCollider { get; private set; }
  public BoxCollider2D LastPlatformCollider { get; private set; }

  /// <summary>
  /// Slot indices still open for obstacles. It stays null until CalculateObstaclePositions runs,
  /// which also marks that the calculation has been done.
  /// </summary>
  private List<int> freeObstaclePositions;
  /// <summary>
  /// Indices into ItemManager's obstacle prefabs allowed on this block. BuildObstaclesAndPickups
  /// fills it before any obstacle is placed.
  /// </summary>
  private List<int> possibleObstacleIdx;
  private List<Transform> pickups;
  /// <summary>
  /// Every obstacle instantiated on this block, searched by x when a slot is handed out again.
  /// </summary>
  private List<Transform> placedObstacles;

  /// <summary>
  /// Two rows of ItemSlot with identical x values, one per pickup height. The code here reads and
  /// writes row 0.
  /// </summary>
  ArrayList[] itemPositions;
  /// <summary>
  /// Set when the portal is placed, which makes SIAlreadyPresent return true.
  /// </summary>
  private bool _hasStatue;

  void Awake()
  {
    // initialization
    _hasStatue = false;
    hasSpecialItem = false;

    // create a platform block composed of all platform prefabs
    // that connect to one another
    BuildPlatforms();

    pickups = new List<Transform>();
    placedObstacles = new List<Transform>();

    // create all possible pickups objects and make them inactive
    // for future use when placing pickups
    Transform tmp = null;
    // The pool size caps pickups per block, because PlacePickups stops once all ten are used.
    for (int i = 0; i < 10; ++i)
    {
      tmp = Instantiate(ItemManager.Instance.pickupPrefab, Vector3.zero, Quaternion.identity);
      tmp.gameObject.SetActive(false);
      pickups.Add(tmp);
    }
  }

  private void BuildPlatforms()
  {
    Transform previousTransform = null;
    Transform lastCreatedPlatform = null;

    // Each prefab becomes a child at the block's position and is then moved along x relative to
    // the previously created platform.
    foreach (Transform platformPrefab in platformSpritesPrefabs)
    {
      Transform t = Instantiate(platformPrefab, transform.position, Quaternion.identity);
      t.parent = transform;

      if (previousTransform != null) {
        // calculate platform position according to the previous one
        PlatformSpriteConnections.PlatformSpriteConnection platformConnection = platformSpriteConnections.GetConnection(previousTransform, platformPrefab);
        // The gap comes from the connection table for this ordered prefab pair, or otherwise half
        // the previous platform's rendered width.
        float distance = platformConnection == null
        ? lastCreatedPlatform.GetComponent<Renderer>().bounds.extents.x
        : platformConnection.distance;
        t.localPosition = new Vector3(lastCreatedPlatform.localPosition.x + distance, 0, 0);
      }
      else {
        FirstPlatformCollider = t.GetComponent<Collider2D>() as BoxCollider2D;
      }

      // The start offset is added to x, and only for the first platform. The y and z values come
      // from the prefab's own position.
      float offsetY = lastCreatedPlatform == null ? platformsStartOffset : 0;
      // we always want to position the y and z axis according to the prefab
      t.localPosition = new Vector3(offsetY + t.localPosition.x, platformPrefab.position.y, platformPrefab.position.z);
      
      if (createBridge && lastCreatedPlatform != null) {
        BuildBridge(
          lastCreatedPlatform.GetComponent<Collider2D>() as BoxCollider2D, 
          t.GetComponent<Collider2D>() as BoxCollider2D);
      }

      previousTransform = platformPrefab;
      lastCreatedPlatform = t;
    }

    // Needs at least one prefab, since lastCreatedPlatform is otherwise null here.
    LastPlatformCollider = lastCreatedPlatform.GetComponent<Collider2D>() as BoxCollider2D;

    // Includes inactive objects, so colliders disabled under the last platform get switched on.
    BoxCollider2D[] tutorialColliders = lastCreatedPlatform.GetComponentsInChildren<BoxCollider2D>(true);
    if (tutorialColliders.Length > 0) {
      foreach(BoxCollider2D collider in tutorialColliders) {
        collider.gameObject.SetActive(true);
      }
    }
  }

  private void OnTriggerEnter2D(Collider2D other)
  {
    Debug.Log("collider: " + other.name);
  }

  private void BuildBridge(BoxCollider2D lastPlatf, BoxCollider2D currentPlatf)
  {
    GameObject bridge = new GameObject("Bridge");
    bridge.tag = "Bridge";
    BoxCollider2D bridgeCollider = bridge.AddComponent<BoxCollider2D>();

    // The bridge fills the gap between the two colliders at the previous platform's height. For
    // example, previous max.x 4 and current min.x 6 give width 2 centered at x 5.
    float bridgeWidth = currentPlatf.bounds.min.x - lastPlatf.bounds.max.x;
    float bridgeHeight = lastPlatf.bounds.size.y;

    // The new object sits at the world origin, so the offset is the gap's world center. Parenting
    // afterwards keeps that world position, and the bridge then moves with the block.
    bridgeCollider.offset = new Vector2(lastPlatf.bounds.max.x + bridgeWidth / 2, lastPlatf.bounds.min.y + bridgeHeight / 2);
    bridgeCollider.size = new Vector2(bridgeWidth, bridgeHeight);
    bridgeCollider.transform.parent = this.transform;
    Bridges.Add(bridgeCollider);
  }

  private void PlacePickups()
  {
    // Rebuilds both slot rows, so item references from an earlier call are dropped.
    CalculateItemPositions();

    // The starting height is a coin flip and alternates after each series.
    bool isHighPos = UnityEngine.Random.Range(0, 1f) > 0.5f;
    Bounds b = Bounds;
    ItemManager.ItemPositioning itemPositioning = ItemManager.Instance.itemPositioning;
    int currentItemIdx = 0;

    // Walks row 0, moving one slot per pickup and skipping ahead after pickupSeriesCount pickups.
    // With a series count of 3 and a spacing of 4 slots, pickups land on slots 0, 1, 2, 6, 7, 8
    // and so on, until the row or the ten-pickup pool runs out.
    for (int i = 0, spot = 0, itemsPlaced = 0; spot < itemPositions[0].Count && itemsPlaced < pickups.Count; ++itemsPlaced)
    {
      float chosenHeight = isHighPos ? itemPositioning.highHeight : itemPositioning.lowHeight;

      PlatformBlock.ItemSlot itemSlot = (ItemSlot) itemPositions[0][spot];
      float xPos = b.min.x + itemSlot.x;
      // Height is measured from the first platform's collider center for every slot.
      float yPos = FirstPlatformCollider.bounds.center.y + chosenHeight;

      Vector3 position = new Vector3(xPos, yPos, transform.position.z);
      Transform pickup = pickups[currentItemIdx++];
      pickup.transform.position = position;
      pickup.parent = transform;
      pickup.gameObject.SetActive(true);

      // save reference to item (pickup) placed on this position
      itemSlot.item = pickup.GetComponent<Item>();

      // generate a series of close pickups
      if (++i >= itemPositioning.pickupSeriesCount)
      {
        i = 0;
        isHighPos = !isHighPos;
        spot += itemPositioning.pickupSeriesSpacingSlots; 
      }
      else {
        spot++;
      }
    }
  }

  /// <summary>
  /// Largest half-width among the obstacle prefab renderers, or 0 when there are none.
  /// </summary>
  private float CalculateBiggestObstacleExtent()
  {
    float currentBiggest = 0;
    foreach (Transform prefab in ItemManager.Instance.obstaclePrefabs)
    {
      if (prefab.GetComponent<Renderer>().bounds.extents.x > currentBiggest)
      {
        currentBiggest = prefab.GetComponent<Renderer>().bounds.extents.x;
      }
    }
    return currentBiggest;
  }

  /// <summary>
  /// Slots start at this block's margin plus pickupMarginLeft from the left bound and repeat every
  /// spacing while short of the right margin. For example, min 0, max 10, both margins 1 and
  /// spacing 2 give offsets 1, 3, 5, 7.
  /// </summary>
  private void CalculateItemPositions()
  {
    // We have 2 vertical rows (representing the 2 different heights of pickups)
    itemPositions = new ArrayList[2];
    itemPositions[0] = new ArrayList();
    itemPositions[1] = new ArrayList();

    ItemManager.ItemPositioning itemPositioning = ItemManager.Instance.itemPositioning;
    Bounds b = Bounds;
    float marginLeft = itemMarginLeftOffset + itemPositioning.pickupMarginLeft;

    for (float x = b.min.x + marginLeft; x < b.max.x - itemPositioning.pickupMarginRight; x += itemPositioning.spacing)
    {
      itemPositions[0].Add(new ItemSlot
        { 
          x = x - b.min.x,
          platformBlock = this
        });

      itemPositions[1].Add(new ItemSlot
        { 
          x = x - b.min.x,
          platformBlock = this 
        });
    }
  }
  
  private void CalculateObstaclePositions()
  {
    // Runs once per block, and later calls keep the list as already shrunk by
    // GetPositionForObstacle.
    if (freeObstaclePositions != null) // already calculated
      return;

    // calculate item positions in case it hasn't been done before
    if (itemPositions == null)
      CalculateItemPositions();

    float biggestExtent = CalculateBiggestObstacleExtent();
    ItemManager.ItemPositioning itemPositioning = ItemManager.Instance.itemPositioning;
    ItemManager.ObstaclePositioning obstaclePositioning = ItemManager.Instance.obstaclePositioning;
    
    // The widest half-width in slots, rounded up: extent 1.5 with spacing 1 gives 2.
    obstacleSpanExtent = Mathf.CeilToInt( biggestExtent / itemPositioning.spacing );

    // Stride between candidate centers is two extents plus extra spacing. For example, 2*2+1 gives
    // 5, so margins of 2 on 20 slots yield candidates 2, 7, 12 and 17.
    int obstacleSpanSlots = obstacleSpanExtent * 2 + obstaclePositioning.spacingSlots;
    freeObstaclePositions = new List<int>();

    // determine the free positions avoiding the left and right margins
    for (int slot = obstaclePositioning.marginSlotsLeft; slot < itemPositions[0].Count - obstaclePositioning.marginSlotsRight; slot += obstacleSpanSlots) 
    {
      freeObstaclePositions.Add(slot);
    }
  }

  /// <summary>
  /// Takes a random free center out of the list, so each candidate is handed out once. The list
  /// must hold at least one entry.
  /// </summary>
  public ItemSlot GetPositionForObstacle()
  {
    int randomObstacleIdx = UnityEngine.Random.Range(0, freeObstaclePositions.Count);
    int currentSlot = freeObstaclePositions[randomObstacleIdx];

    freeObstaclePositions.RemoveAt(randomObstacleIdx);

    // we should make space at for it to fit properly
    int idxStart = Mathf.Max(0, currentSlot - obstacleSpanExtent);
    int obstacleSlot = currentSlot;
    int idxEnd = Mathf.Min(itemPositions[0].Count, currentSlot + obstacleSpanExtent);

    // make space for the obstacle
    for (int pos = idxStart; pos < idxEnd; ++pos)
    {
      ItemSlot itemSlot = (ItemSlot) itemPositions[0][pos];

      if (itemSlot.item != null) {
        Destroy(itemSlot.item.gameObject);
      }
      itemSlot.item = null;
    }

    ItemSlot chosenItemSlot = (ItemSlot) itemPositions[0][obstacleSlot];
    Transform oldStatueTr = null;
    // An obstacle already standing at this slot's world x is removed and destroyed before the slot
    // is returned.
    foreach(Transform tr in placedObstacles) {
      if (Mathf.Approximately(tr.position.x, Bounds.min.x + chosenItemSlot.x)) {
        oldStatueTr = tr;
        break;
      }
    }
    if (oldStatueTr != null) {
      placedObstacles.Remove(oldStatueTr);
      Destroy(oldStatueTr.gameObject);
    }

    return chosenItemSlot;
  }

  /// <summary>
  /// Expects a slot from GetPositionForObstacle, whose surrounding items are already cleared.
  /// </summary>
  public Transform PlaceObstacle(ItemSlot itemSlot, Transform obstaclePrefab)
  {
    Bounds b = Bounds;
    bool isMovingObstacle = obstaclePrefab.GetComponent<MovingObstacle>() != null;
    float xPos = b.min.x + itemSlot.x;
    // Adding half the prefab's rendered height puts its base at the configured obstacle height
    // above the block.
    float yPos = transform.position.y + ItemManager.Instance.obstaclePositioning.height + obstaclePrefab.GetComponent<Renderer>().bounds.extents.y;
     yPos += obstacleOffsetY;
    // Fixed corrections follow: moving obstacles sit lower, and every obstacle sits higher while
    // the player is at the Dead level.
    if(isMovingObstacle) yPos -= 0.35f;

    // Move statue up if player is dead
    if (GameManager.Instance.player.CurrentLevel == Player.Level.Dead)
    {
      yPos += 0.3f;
    }

    float zPos = transform.position.z + obstaclePrefab.transform.position.z;
    Vector3 position = new Vector3(xPos, yPos, zPos);

    Transform obstacle = Instantiate(obstaclePrefab, position, Quaternion.identity);
    obstacle.parent = transform;
    
    // Moving obstacles are not recorded in the slot, so clearing slots never destroys them, but
    // they are still tracked in placedObstacles.
    if (!isMovingObstacle)
      itemSlot.item = obstacle.GetComponent<Item>();

    placedObstacles.Add(obstacle);

    return obstacle;
  }

  private void PlaceObstacles(float obstacleDensity)
  {
    CalculateObstaclePositions();

    // Density scales the number of free centers and the result is truncated, e.g. 0.5 of 3 gives
    // 1.
    int obstacleCount = (int) (obstacleDensity * freeObstaclePositions.Count);

    //Place Portal (only in specified platform)
    if(ItemManager.Instance.placePortal 
       && platLayer.Equals(ItemManager.Instance.portalPlatform)
       && obstacleCount > 0) {

      // The portal uses one of the counted positions, and only on the layer ItemManager names as
      // the portal platform. This is why platLayer must be set before this runs.
      ItemSlot portalItemSlot = GetPositionForObstacle();
      PlaceObstacle(portalItemSlot, ItemManager.Instance.portalPrefab);
      ItemManager.Instance.PlacedPortal();
      obstacleCount--;

      _hasStatue = true;
    }

    // place obstacles that can be either pickable or used as platform(e.g. table, stones)
    for (int i = 0; i < obstacleCount; ++i)
    {
      ItemSlot itemSlot = GetPositionForObstacle();

      // get a random obstacle and position that doesn't have an obstacle
      Transform[] obstaclePrefabsArray = ItemManager.Instance.obstaclePrefabs;
      // Random pick among the allowed prefab indices, so the same prefab may repeat.
      int chosenObstacleIdx = UnityEngine.Random.Range(0, possibleObstacleIdx.Count);
      Transform obstaclePrefab = obstaclePrefabsArray[possibleObstacleIdx[chosenObstacleIdx]];

      PlaceObstacle(itemSlot, obstaclePrefab);

    }
  }

  /// <summary>
  /// Pickups go first so that obstacle placement can clear the ones it overlaps.
  /// </summary>
  public void BuildObstaclesAndPickups(bool placePickups, float obstacleDensity, List<int> obstaclesToExcludeIdx)
  {
    // only build pickups
    if (placePickups && ItemManager.Instance.pickupPrefab != null) 
    {
      PlacePickups();
    }


    // no need to place obstacles
    if (!supportsObstacles || obstacleDensity == 0) 
      return;

    // populate with obstacles if available
    Transform[] obstaclePrefabsArray = ItemManager.Instance.obstaclePrefabs;

    // Drops the prefab indices listed for exclusion, and a null list keeps all of them.
    possibleObstacleIdx = new List<int>();
    for (int i = 0; i < obstaclePrefabsArray.Length; ++i) {
      if (obstaclesToExcludeIdx == null || !obstaclesToExcludeIdx.Contains(i)) {
        possibleObstacleIdx.Add(i);
      }
    }

    if (obstaclePrefabsArray != null && obstaclePrefabsArray.Length > 0) {
      PlaceObstacles(obstacleDensity);
    }
  }

  /// <summary>
  /// Returns the first row-0 slot lying past the right screen edge that does not already hold a
  /// special item, or null. Slots holding a pickup or obstacle still qualify and get replaced.
  /// </summary>
  public ItemSlot GetSlotForSpecialItem()
  {
    if (!supportsSpecialItems)
      return null;

    // calculate item positions in case it hasn't been done before
    if (itemPositions == null)
      CalculateItemPositions();

    Bounds b = Bounds;

    for (int spot = 0; spot < itemPositions[0].Count; ++spot)
    {
      ItemSlot itemSlot = (ItemSlot) itemPositions[0][spot];

      // World point at 1.1 of the viewport width and half its height, just beyond the main
      // camera's right edge.
      Vector3 playerWorldPos = Camera.main.ViewportToWorldPoint(new Vector3(1.1f, 0.5f, Camera.main.nearClipPlane));

      if (b.min.x + itemSlot.x > playerWorldPos.x) {
        if (itemSlot.item == null || !itemSlot.item.isSpecialItem) {
          return itemSlot;
        }
      }
    }

    return null;
  }

  public bool PlaceSpecialItem(Transform prefab, ItemSlot itemSlot = null)
  {    
    // Outside the tutorial, a block takes at most one special item and only on a 50% roll. In the
    // tutorial both limits are skipped.
    if (!TutorialManager.Instance.isOnTutorial) {
      float shouldAddDrink = UnityEngine.Random.Range(0f, 1f);
      if (!supportsSpecialItems || hasSpecialItem || shouldAddDrink < 0.5f) // limit drinks
        return false;
    }
      
    if (itemSlot == null) {
      itemSlot = GetSlotForSpecialItem();
      if (itemSlot == null)
        return false;
    }
    // Set only after a slot is found, so a failed search leaves the block eligible.
    hasSpecialItem = true;

    Bounds b = Bounds;
    float xPos = b.min.x + itemSlot.x;
    // Special items always use the low pickup height above the first platform.
    float yPos = FirstPlatformCollider.bounds.center.y + ItemManager.Instance.itemPositioning.lowHeight;
    float zPos = transform.position.z + prefab.transform.position.z;
    Vector3 position = new Vector3(xPos, yPos, zPos);

    Transform specialItem = Instantiate(prefab, position, Quaternion.identity);
    specialItem.parent = transform;

    // there's an obstacle in the place of the item
    if (itemSlot.item != null) {
      // The previous occupant, whether pickup or obstacle, is destroyed so the slot refers only to
      // the new item.
      Destroy(itemSlot.item.gameObject);
    }

    itemSlot.item = specialItem.GetComponent<Item>();

    return true;
  }

  /// <summary>
  /// The block stays while any child tagged SpriteSlice or Pickup is still visible to a camera.
  /// Otherwise the base class decides.
  /// </summary>
  public override bool CanBeRemoved()
  {
    // check that all elements can be removed
    for (int i = 0; i < transform.childCount; ++i)
    {
      Transform child = transform.GetChild(i);
      if (child.tag == "SpriteSlice" || child.tag == "Pickup")
        if (child.GetComponent<Renderer>().isVisible)
          return false;
    }
    
    return base.CanBeRemoved();
  }

  public override void OnLayerDestroying()
  {
    // Children are collected first and reparented afterwards, because detaching inside the index
    // loop would shift childCount and the indices.
    List<Transform> relocatedTransforms = new List<Transform>();

    // detach all particle systems from this object's hierarchy
    // in order for them to be able to keep working after being
    // destroyed
    for (int i = 0; i < transform.childCount; ++i)
    {
      Transform transform = this.transform.GetChild(i);
      // Matches children by name prefix, and the detached ones outlive this block's destruction.
      if (transform.name.StartsWith("CFXM")) {
        relocatedTransforms.Add(transform);
      }
    }

    foreach (Transform transform in relocatedTransforms)
    {
      transform.parent = null;
    }
  }

  public void OnDestroy()
  {
    // Reports every destruction of this block to GameManager.
    GameManager.Instance.OnPlatformBlockDestroyed(this);
  }

  /// <summary>
  /// True when this block placed the portal or when row 0 holds an item named as one of the three
  /// listed clones. Item slots must already be computed.
  /// </summary>
  public bool SIAlreadyPresent()
  {
    if (_hasStatue) {
      return true;
    }

    ItemSlot itemSlot;
    for (int spot = 0; spot < itemPositions[0].Count; ++spot) {
      itemSlot = (ItemSlot) itemPositions[0][spot];
      if (itemSlot.item != null) {
        switch (itemSlot.item.name) {
          case "helmet(Clone)"      :
          case "sword(Clone)"       :
          case "mead barrel(Clone)" : return true;
          default : break;
        }
      }
    }
    return false;
  }
}
