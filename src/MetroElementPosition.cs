/*
 * Mutable one-based grid column and row that places a store tile.
 */
using UnityEngine;

// Store view layout containers
public class MetroElementPosition
{
    public int x = 1;
    public int y = 1;

    public MetroElementPosition(int X, int Y)
    {
        x = X;
        y = Y;
    }
}
