/*
 * A random layer that spawns PlatformBlocks and fills each with pickups and obstacles unless the
 * tutorial or a recovery is active. It also searches its blocks for free slots. Block spawning
 * turns off and back on every 200 meters of run distance, with an end block added on stopping and
 * a start block on resuming.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlatformLayer : RandomLayer 
{
  public bool hasPickups = true;
  public bool hasObstacles = true;
  public List<Transform> portalObstacles;
  public List<int> obstaclesToExcludeIdx;

  // these flags are used to allow for blocks to be added
  // or removed only at certain distances where we're sure
  // the player isn't in range. This way we avoid jumping
  // towards a non-yet-existent platform
  private bool shouldCheckForStop;
  private bool shouldCheckForStart;
  private float distanceToStopAdding;
  private float distanceToStartAdding;

  /// <summary>
  /// Pickups are off during the tutorial, and obstacles are also off while GameManager is
  /// recovering; that case is passed as zero density.
  /// </summary>
  protected override ScrollingBlock AddBlock(ScrollingBlock blockPrefab)
  {
    bool addPickups = hasPickups && !(TutorialManager.Instance.isOnTutorial);
    bool addObstacles = hasObstacles && !(TutorialManager.Instance.isOnTutorial) && !GameManager.Instance.isRecovering;

    return AddBlock(blockPrefab, addPickups, addObstacles ? GetObstacleDensity() : 0);
  }

  public ScrollingBlock AddBlock(ScrollingBlock blockPrefab, bool hasPickups, float obstacleDensity)
  {
    // Block prefabs must carry PlatformBlock. platLayer is assigned before building because
    // obstacle placement compares it with the portal platform.
    PlatformBlock block = (PlatformBlock) base.AddBlock(blockPrefab);
    block.platLayer = this;

    // place pickups and obstacles in the newly created platform block
    block.BuildObstaclesAndPickups(hasPickups, obstacleDensity, obstaclesToExcludeIdx);

    return block;
  }

  public PlatformBlock.ItemSlot GetSlotForSpecialItem()
  {
    // Keeps the candidate with the smallest x, where x is an offset within the slot's own block.
    PlatformBlock.ItemSlot closestItemSlot = null;
    foreach (PlatformBlock block in scrollingBlocks)
    {
      PlatformBlock.ItemSlot itemSlot = block.GetSlotForSpecialItem();
      if (itemSlot != null)
      {
        if (closestItemSlot == null || itemSlot.x < closestItemSlot.x)
        {
          closestItemSlot = itemSlot;
        }
      }
    }

    return closestItemSlot;
  }

  public PlatformBlock.ItemSlot GetSlotForObstacle()
  {
    PlatformBlock.ItemSlot closestItemSlot = null;
    // GetPositionForObstacle runs on every block, and each call removes a free position and clears
    // items around it, even on blocks whose slot is not chosen.
    foreach (PlatformBlock block in scrollingBlocks)
    {
      PlatformBlock.ItemSlot itemSlot = block.GetPositionForObstacle();
      if (itemSlot != null)
      {
        if (closestItemSlot == null || itemSlot.x < closestItemSlot.x)
        {
          closestItemSlot = itemSlot;
        }
      }
    }

    return closestItemSlot;
  }

  protected override void Update()
  {
    base.Update();
    CheckForStart();
    CheckForStop();
  }

  private void CheckForStart()
  {
    if (!shouldCheckForStart)
      return;

    // Once the target distance is reached, a start block is placed at the start prefab's x and the
    // layer's y, spawning resumes, and a stop is scheduled. For example, starting at 450 schedules
    // the stop at 650.
    if (GameManager.Instance.Distance >= distanceToStartAdding)
    {
      // start platforms from the ground up when starting a new game
      if (startBlock != null)
      {
        ScrollingBlock block = AddBlock(startBlock);
        block.transform.position = new Vector3(startBlock.transform.position.x, transform.position.y, block.transform.position.z);
      }

      addBlocks = true;
      shouldCheckForStart = false;
      StopAddingBlocksIn(200);
    }
  }

  private void CheckForStop()
  {
    if (!shouldCheckForStop)
      return;

    if (GameManager.Instance.Distance >= distanceToStopAdding)
    {
      // add one more block to substitute the blocks just removed
      if (endBlock != null)
      {
        // The end block goes nextBlockDistance past the last block's right bound, in the layer's
        // local space.
        ScrollingBlock lastBlock = scrollingBlocks[scrollingBlocks.Count - 1];
        ScrollingBlock block = AddBlock(endBlock);
        block.transform.localPosition = new Vector3(lastBlock.Bounds.max.x + nextBlockDistance, 0, 0);
      }

      addBlocks = false;
      shouldCheckForStop = false;
      StartAddingBlocksIn(200);
    }
  }

  /// <summary>
  /// Targets are absolute (current distance plus meters) and are checked on every Update.
  /// </summary>
  public void StartAddingBlocksIn(float meters)
  {
    distanceToStartAdding = GameManager.Instance.Distance + meters;
    shouldCheckForStart = true;
  }

  public void StopAddingBlocksIn(float meters)
  {
    distanceToStopAdding = GameManager.Instance.Distance + meters;
    shouldCheckForStop = true;
  }

  /// <summary>
  /// Does nothing for this layer.
  /// </summary>
  public override void ContinueRun()
  {
  }

  public bool SIAlreadyPresent()
  {
    foreach (PlatformBlock p in scrollingBlocks) {
      if (p.SIAlreadyPresent()) return true;
    }

    return false;
  }
}
