/*
 * Tracks stacked blocks oldest first; while a game runs it deactivates the oldest past a cap and
 * freezes blocks below the newest few, offKinematicAll lets them all fall, and deactivateAll hides
 * them and clears the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockManager : Singleton<BlockManager>
{
    //InGame Fixed
    [SerializeField] private int maxStackedBlockCount;
    [SerializeField] private int maxKinematicBlockCount;

    private List<Block> stackedBlocks = new List<Block>();


    protected BlockManager()
    {
    }


    public void add(Block block)
    {
        stackedBlocks.Add(block);

        // Blocks added before the game starts are kept but never trimmed or frozen.
        if (false != Singleton<GameManager>.Instance.GameStarted)
        {
            if (maxStackedBlockCount < stackedBlocks.Count)
            {
                stackedBlocks[0].Active = false;
                stackedBlocks.RemoveAt(0);
            }

            if (maxKinematicBlockCount < stackedBlocks.Count)
            {
                // Freezes the block just below the newest maxKinematicBlockCount: with a cap of 3
                // and 5 blocks after trimming, index 1 becomes kinematic.
                int index = stackedBlocks.Count - maxKinematicBlockCount - 1;
                stackedBlocks[index].IsKinematic = true;
            }
        }
    }

    public void offKinematicAll()
    {
        // Every block kept falls, the oldest at index 0 included.
        for (int i = 0; i < stackedBlocks.Count; ++i)
        {
            stackedBlocks[i].IsKinematic = false;
        }
    }

    public void deactivateAll()
    {
        for (int i = 0; i < stackedBlocks.Count; ++i)
        {
            stackedBlocks[i].Active = false;
        }

        stackedBlocks.Clear();
    }
}
