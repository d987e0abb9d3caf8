using UnityEngine;

/// <summary>
/// The pastel palette that blocks and the floor take their colours from, in order.
/// </summary>
public static class BlockColor
{
    public static readonly Color[] pastelBlockColor =
    {
        new Color(1.0f, 0.70f, 0.73f),
        new Color(1.0f, 0.87f, 0.73f),
        new Color(1.0f, 1.0f, 0.73f),
        new Color(0.73f, 1.0f, 0.79f),
        new Color(0.73f, 0.88f, 1.0f)
    };
}
