/*
 * Loops a fixed set of scene blocks. At Start the blocks are laid end to end; each frame every
 * listed block slides left, and while adding is on, any block that has scrolled off the left is
 * moved to just after the current last block. The optional first and last blocks start inactive.
 * StartAddingBlocks places the first block far to the right and StopAddingBlocks appends the last
 * block after the chain. Each of them is deactivated and dropped from the list once it scrolls
 * off.
 */
using System.Collections.Generic;
using UnityEngine;

public class RepeatLayer : ScrollingLayer
{
	public ScrollingBlock firstBlock;
	public ScrollingBlock lastBlock;
	public ScrollingBlock[] blocks;

	private List<ScrollingBlock> blockList;
	private bool addBlocks = false;

	protected override void Start()
	{
		base.Start();

		blockList = new List<ScrollingBlock>();
		foreach (ScrollingBlock block in blocks)
		{
			blockList.Add(block);
		}

		for (int i = 1; i < blockList.Count; i++)
		{
			// Each x is the previous x plus both half-widths; e.g. previous at 0 with half-width 5
			// and this half-width 3 gives 8.
			blockList[i].transform.localPosition = new Vector3(blockList[i - 1].transform.localPosition.x + blockList[i - 1].GetComponent<Renderer>().bounds.extents.x + blockList[i].GetComponent<Renderer>().bounds.extents.x, 
															   blockList[i].transform.localPosition.y, 
															   blockList[i].transform.localPosition.z);
		}

		if (firstBlock != null)
			firstBlock.gameObject.SetActive(false);

		if (lastBlock != null)
			lastBlock.gameObject.SetActive(false);

		StartAddingBlocks();
	}

	public void StartAddingBlocks()
	{
		if (addBlocks)
			return;

		if (firstBlock != null)
		{
			// 1.75 in viewport space lies three quarters of a screen width past the right edge;
			// subtracting the layer's x turns it into a local x.
			var viewportPoint = Camera.main.ViewportToWorldPoint(new Vector3(1.75f, 0.5f, Camera.main.nearClipPlane));
			firstBlock.transform.localPosition = new Vector3(viewportPoint.x - this.transform.position.x, firstBlock.transform.localPosition.y, firstBlock.transform.localPosition.z);

			blockList.Add(firstBlock);
			firstBlock.gameObject.SetActive(true);
		}

		addBlocks = true;
	}

	public void StopAddingBlocks(float delay)
	{
		// Invoke calls the parameterless overload by name once the delay has passed.
		Invoke("StopAddingBlocks", delay);
	}

	public void StopAddingBlocks()
	{
		if (!addBlocks)
			return;

		addBlocks = false;

		if (lastBlock != null)
		{
			lastBlock.gameObject.SetActive(true);
			// Placed right after the right edge of the list's current last block.
			float blockMax = (blockList[blockList.Count - 1]).GetComponent<Renderer>().bounds.max.x + lastBlock.GetComponent<Renderer>().bounds.extents.x;
			lastBlock.transform.localPosition = new Vector3(blockMax - this.transform.position.x, lastBlock.transform.localPosition.y, lastBlock.transform.localPosition.z);

			blockList.Add (lastBlock);
		}
	}

	public void ActivateTransition()
	{
		for (int i = 0; i < blockList.Count; i++)
		{
			if (!blockList[i].IsVisible())
			{
				// Includes inactive children, so every renderer object of each off-screen block is
				// switched on.
				Renderer[] renderers = blockList[i].GetComponentsInChildren<Renderer>(true);
				foreach(Renderer renderer in renderers)
					renderer.gameObject.SetActive(true);
			}
		}
	}

	protected override void Update()
	{
		base.Update();
		UpdateBlocks ();
	}

	void UpdateBlocks()
	{
		for (int i = 0; i < blockList.Count; i++)
		{
            blockList[i].transform.localPosition = new Vector3(blockList[i].transform.localPosition.x - deltaTime * currentSpeed, blockList[i].transform.localPosition.y, blockList[i].transform.localPosition.z);
		}

		if (firstBlock != null && firstBlock.gameObject.activeSelf && firstBlock.CanBeRemoved ())
		{
			firstBlock.gameObject.SetActive(false);

			blockList.Remove (firstBlock);
		}

		if (lastBlock != null && lastBlock.gameObject.activeSelf && lastBlock.CanBeRemoved())
		{
			lastBlock.gameObject.SetActive(false);

			blockList.Remove (lastBlock);
		}

		for (int i = 0; i < blockList.Count; i++)
		{
			// Removing and re-adding inside the forward loop moves later entries down one index,
			// so the block that slides into index i is checked next frame.
			if (blockList[i].CanBeRemoved () && addBlocks)
			{
				ScrollingBlock block = blockList[i];
				blockList.RemoveAt (i);

				// Example: last right edge 30 and half-width 4 put the recycled block's centre at
				// 34.
				float blockMax = (blockList[blockList.Count -1]).GetComponent<Renderer>().bounds.max.x + block.GetComponent<Renderer>().bounds.extents.x;
				block.transform.localPosition = new Vector3(blockMax - this.transform.position.x, block.transform.localPosition.y, block.transform.localPosition.z);

				blockList.Add (block);
			}
		}
	}
}
