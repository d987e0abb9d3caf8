using UnityEngine;

/// <summary>
/// Holds the newest block still where it was set. While control is on, a pointer press and drag
/// moves it sideways under the pointer, and the release drops it.
/// </summary>
public class BlockController : Singleton<BlockController>
{
    private Block block;
    private bool controlEnabled;

    protected BlockController()
    {
    }

    public bool BlockIsControlling { get; private set; }

    public void setBlockToBeControl(Block block)
    {
        this.block = block;
        block.IsKinematic = true;
    }

    public void startBlockControl()
    {
        controlEnabled = true;
    }

    public void endBlockControl()
    {
        controlEnabled = false;
        BlockIsControlling = false;
        dropBlock();
    }

    public void Update()
    {
        if (false != controlEnabled && block)
        {
            if (Input.GetMouseButtonDown(0))
            {
                BlockIsControlling = true;
            }

            if (false != BlockIsControlling)
            {
                Vector3 position = block.Position;
                position.x = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
                block.Position = position;

                if (Input.GetMouseButtonUp(0))
                {
                    BlockIsControlling = false;
                    dropBlock();
                }
            }
        }
    }

    private void dropBlock()
    {
        if (block)
        {
            block.IsKinematic = false;
            block = null;
        }
    }
}
