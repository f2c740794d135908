using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A square of MAX_POS x MAX_POS cells, indexed from 0. smallestX is the world coordinate of cell 0.
/// Cells that were never set read as the default (null for tiles).
/// </summary>
public class SimpleGrid<T>
{
    public readonly int smallestX;
    public readonly int MAX_POS;
    public Dictionary<Vector2Int, T> grid = new Dictionary<Vector2Int, T>();
    public Dictionary<Vector2Int, T> borderGrid = new Dictionary<Vector2Int, T>();

    public SimpleGrid(int smallest, int largest)
    {
        smallestX = smallest;
        // Cell count per side: a grid from -50 to 50 has MAX_POS 100.
        MAX_POS = largest - smallest;
    }

    public T this[float x, float y]
    {
        // The (int) casts truncate toward zero, so 2.9 reads cell 2 and -0.5 reads cell 0.
        get => grid.TryGetValue(new Vector2Int((int)x, (int)y), out T value) ? value : default;
        set
        {
            var key = new Vector2Int((int)x, (int)y);
            grid[key] = value;
            // Cells on the outer ring are also copied into borderGrid, and nothing here ever
            // removes them.
            if (key.x == 0 || key.y == 0 || key.x == MAX_POS - 1 || key.y == MAX_POS - 1) borderGrid[key] = value;
        }
    }

    public IEnumerable<T> allTheList => grid.Values;
}
