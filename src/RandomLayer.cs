/*
 * Builds an endless horizontal run of block instances. Each frame the layer destroys blocks that
 * can be removed, spawns one new block when the last block's right edge nears the right side of
 * the view, then slides every block left by deltaTime times currentSpeed. Each new block goes
 * after the last one with a random gap in [min, max], and its prefab is chosen either uniformly or
 * by cumulative probability. Optional bridge colliders fill each gap and follow BridgesEnabled.
 * Awake creates the list, so it must run before Start or any AddBlock.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomLayer : ScrollingLayer
{
	public ScrollingBlock[] blocks;
	public float minSpaceBetweenBlocks;
	public float maxSpaceBetweenBlocks;
	public bool useStartingSpace;
	public bool addBlocks = true;
	public bool useProbabilities;
	public bool createBridges;
	public bool firstBlockOffScreen;

	public ScrollingBlock startBlock;
	public ScrollingBlock endBlock;

	/// <summary>
	/// Live instances in spawn order, so the last entry is the rightmost block and the next spawn
	/// is measured from it.
	/// </summary>
	protected List<ScrollingBlock> scrollingBlocks;
	/// <summary>
	/// Gap for the next block, redrawn after every spawn; it also sets the width of the bridge
	/// built after that spawn.
	/// </summary>
	protected float nextBlockDistance;

	private GameObject ambientFX;

	private bool bridgesEnabled;
	public bool BridgesEnabled
	{
		get
		{
			return bridgesEnabled;
		}
		set
		{
			bridgesEnabled = value;
			foreach(ScrollingBlock block in scrollingBlocks)
			{
				foreach (BoxCollider2D bridge in block.Bridges)
				{
					// When disabling, bridges on a block whose bridge the player's feet touch stay
					// enabled so the player is not dropped; enabling sets every bridge.
					if (!value)
					{
						bool stepping = false;
						foreach(Collider2D platform in GameManager.Instance.player.Feet.PlatformsColliding)
						{
							// Precondition: each colliding platform must be a BoxCollider2D, or
							// this cast throws.
							BoxCollider2D platformCollider = (BoxCollider2D)platform;
							if (block.Bridges.Contains(platformCollider))
							{
								stepping = true;
								break;
							}
						}

						if (stepping)
							continue;
					}
					
					bridge.enabled = value;
				}
			}
		}
	}

	private void Awake()
	{
		scrollingBlocks = new List<ScrollingBlock>();
	}

	protected override void Start()
	{
		base.Start();

		if (startBlock != null)
		{
			var added = AddBlock(startBlock);
			// Keeps the start block's own x but moves it to the layer's height, replacing the y
			// that AddBlock computed.
			added.transform.position = new Vector3(startBlock.transform.position.x, transform.position.y, added.transform.position.z);
		}
	}

	public void SetSpaceBetweenBlocks(float min, float max)
	{
		minSpaceBetweenBlocks = min;
		maxSpaceBetweenBlocks = max;
		// The gap is redrawn now, so the new range already applies to the very next block.
		nextBlockDistance = Random.Range(minSpaceBetweenBlocks, maxSpaceBetweenBlocks);
	}

	public void RemoveInvisibleBlocks()
	{
		// Walks backwards so RemoveAt does not shift entries still to be checked.
		for (int i = scrollingBlocks.Count - 1; i >= 0; i--)
		{
			if (!scrollingBlocks[i].IsVisible())
			{
				scrollingBlocks[i].OnLayerDestroying();
				Destroy(scrollingBlocks[i].gameObject);
				scrollingBlocks.RemoveAt(i);
			}
		}
	}

	public void ClearBlocks(float delay = 0f)
	{
		foreach (ScrollingBlock block in scrollingBlocks)
		{
			block.OnLayerDestroying();
			Destroy(block.gameObject);
		}
		scrollingBlocks.Clear();
	}

	bool NeedToAddBlock()
	{
		if (!addBlocks)
		{
			return false;
		}

		if (scrollingBlocks.Count == 0)
		{
			return true;
		}
		
		var scrollingBlock = scrollingBlocks[scrollingBlocks.Count - 1];
		var blockMax = scrollingBlock.Bounds.max;

		// 1.1 in viewport space lies a tenth of a screen width past the right border, so new
		// blocks are placed before the current last one fully enters the view.
		return Camera.main.WorldToViewportPoint(blockMax).x < 1.1f;
	}

	protected virtual ScrollingBlock AddBlock(ScrollingBlock blockPrefab)
	{
		Vector3 newBlockPosition = transform.position;
		// First block only: adds the world x of the point just past the right edge of the view to
		// the layer's x.
		if (firstBlockOffScreen && scrollingBlocks.Count == 0)
		{
			var viewportPoint = Camera.main.ViewportToWorldPoint(new Vector3(1.1f, 0.5f, Camera.main.nearClipPlane));
			newBlockPosition += new Vector3(viewportPoint.x, 0, 0);
		}

		if (scrollingBlocks.Count > 0)
		{
			var lastBlock = scrollingBlocks[scrollingBlocks.Count - 1];
			// Example: last block ending at x=20 with a gap of 3 puts the new block at x=23; the
			// prefab's z is added to the layer's z.
			newBlockPosition = new Vector3(lastBlock.Bounds.max.x + nextBlockDistance, transform.position.y, transform.position.z + blockPrefab.transform.position.z);
		}
		else if (useStartingSpace)
		{
			// Leaves a minimum-gap margin before the first block, on top of any off-screen shift.
			newBlockPosition = new Vector3(newBlockPosition.x + minSpaceBetweenBlocks, newBlockPosition.y, newBlockPosition.z);
		}
		
		// The prefab's own y is used as a height offset from the layer; offset shifts x only when
		// shouldUseOffset is set.
		newBlockPosition.Set(newBlockPosition.x + (blockPrefab.shouldUseOffset ? blockPrefab.offset : 0), newBlockPosition.y + blockPrefab.transform.position.y, newBlockPosition.z);

		var newBlock = Instantiate(blockPrefab, newBlockPosition, Quaternion.identity);
		newBlock.transform.parent = transform;
		scrollingBlocks.Add(newBlock);

		// Drawn before the bridge is built, so the bridge spans exactly the gap the next block
		// will leave.
		nextBlockDistance = Random.Range(minSpaceBetweenBlocks, maxSpaceBetweenBlocks);

		if (createBridges)
		{
			var newBridge = new GameObject("Bridge");
			newBridge.tag = "Bridge";
			var collider = newBridge.AddComponent<BoxCollider2D>();

			// Bridges need the prefab to be a PlatformBlock; the cast throws for any other block
			// type.
			var prevBlockCollider = ((PlatformBlock)newBlock).LastPlatformCollider;
			// Centred halfway into the gap after the block's right edge; e.g. a right edge at 10
			// and a gap of 4 give x=12 and width 4, with the height taken from the block's last
			// platform collider.
			collider.offset = new Vector2(newBlock.Bounds.center.x + newBlock.Bounds.extents.x + nextBlockDistance / 2f, prevBlockCollider.offset.y + transform.position.y);
			collider.size = new Vector2(nextBlockDistance, prevBlockCollider.size.y);
			newBridge.transform.parent = newBlock.transform;
			newBlock.Bridges.Add(collider);
		}

		// New bridges take the current BridgesEnabled state.
		foreach (BoxCollider2D bridge in newBlock.Bridges)
		{
			bridge.enabled = bridgesEnabled;
		}

		if(blockPrefab.shouldUseOffset)
			Debug.Log(blockPrefab.name + " " + newBlockPosition.ToString());

		return newBlock;
	}

	private void AddBlock()
	{
		var block = GetRandomScrollingBlock();

		AddBlock(block);
	}

	private ScrollingBlock GetRandomScrollingBlock()
	{
		if (this.useProbabilities)
		{
			// Roulette pick: each probability is subtracted until the draw fits one; with 0.5,
			// 0.3, 0.2 and a draw of 0.7, 0.2 remains after the first, which fits 0.3, so the
			// second is picked. If the draw exceeds the sum, the last prefab is used.
			float rnd = Random.Range(0f, 1f);
			ScrollingBlock selectedBlock = this.blocks[this.blocks.Length - 1];
			foreach (ScrollingBlock b in this.blocks)
			{
				if (rnd <= b.probability)
				{
					selectedBlock = b;
					break;
				}
				rnd -= b.probability;
			}
			return selectedBlock;
		}

		// The integer Range excludes its maximum, so every index is valid; an empty array throws.
		return blocks[Random.Range(0, blocks.Length)];
	}

	protected override void Update()
	{
		base.Update();

		// Removal comes before the spawn check so NeedToAddBlock measures from a block that is
		// still live.
		for (int i = scrollingBlocks.Count - 1; i >= 0; i--)
		{
			if (scrollingBlocks[i].CanBeRemoved())
			{
				scrollingBlocks[i].OnLayerDestroying();
				Destroy(scrollingBlocks[i].gameObject);
				scrollingBlocks.RemoveAt(i);
			}
		}

		if (NeedToAddBlock())
		{
			AddBlock();
		}

		foreach (ScrollingBlock block in scrollingBlocks)
		{
			// Moves in local space, so height tweens on the layer carry its blocks along.
			block.transform.localPosition = new Vector3(block.transform.localPosition.x - deltaTime * currentSpeed, block.transform.localPosition.y, block.transform.localPosition.z);
		}
	}

	protected float GetObstacleDensity()
	{
		// Density steps up with distance, from 0.6 below 50 to 1 from 1000 on.
		float distance = GameManager.Instance.Distance;
		if (distance < 50)
			return 0.6f;
		if (distance < 300)
			return 0.7f;
		if (distance < 750)
			return 0.8f;
		if (distance < 1000)
			return 0.9f;
		return 1f;
	}
}
