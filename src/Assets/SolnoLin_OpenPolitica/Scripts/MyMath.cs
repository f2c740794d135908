using System;

public static class MyMath
{
    /// <summary>Runs <paramref name="action"/> on each cell of a square brush of side <paramref name="brushSize"/> centred on (x, z).</summary>
    public static void DoForEachTileBrush(int x, int z, int brushSize, Action<int, int> action)
    {
        // Even sizes reach one cell further up and right: size 4 at x 10 covers 9 to 12. Size 0
        // also covers one cell.
        int low = (brushSize - 1) / 2, high = brushSize / 2;
        for (int i = x - low; i <= x + high; i++)
            for (int j = z - low; j <= z + high; j++)
                action(i, j);
    }
}
