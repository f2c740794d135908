using UnityEngine;

/// <summary>Input for the world tests: terrain images in LandTile's colour code, and nations.</summary>
public static class World
{
    // LandTile.SetType reads the red channel; the crossing is a pale pink.
    public static readonly Color32 Land = new Color32(0, 200, 0, 255), Forest = new Color32(47, 0, 0, 255),
        Hills = new Color32(95, 0, 0, 255), Desert = new Color32(143, 0, 0, 255), Tundra = new Color32(191, 0, 0, 255),
        Water = new Color32(239, 0, 0, 255), Crossing = Color.Lerp(new Color(1f, 0.75294117647f, 0.79607843137f, 1f), Color.white, 0.42f),
        Nothing = new Color32(255, 255, 255, 255);

    /// <summary>A terrain image of <paramref name="rows"/>, top row first, one character a pixel.</summary>
    public static Texture2D Image(string name, params string[] rows)
    {
        // The width comes from the first row alone, so every row should be that long.
        var texture = new Texture2D(rows[0].Length, rows.Length) { name = name };
        // Texture y grows upward, so row 0 is written at the top: with 3 rows, row 0 goes to y =
        // 2.
        for (int r = 0; r < rows.Length; r++)
            for (int x = 0; x < rows[r].Length; x++)
                texture.SetPixel(x, rows.Length - 1 - r, rows[r][x] switch
                {
                    'L' => Land, 'F' => Forest, 'H' => Hills, 'D' => Desert, 'T' => Tundra, 'W' => Water, 'C' => Crossing, _ => Nothing,
                });
        return texture;
    }

    /// <summary>A living nation in the world's registries.</summary>
    public static Nation Nation(string name, Color color)
    {
        // The id is the registry count before the add, so ids run 0, 1, 2 in creation order while
        // nothing is removed.
        var nation = new Nation { id = Events.allNations.Count, name = name, color = color };
        Events.allNations.Add(nation);
        // Added to both lists, which makes it a living nation as the summary says.
        Events.activeNations.Add(nation);
        return nation;
    }

    /// <summary>Hands the tiles in columns [fromX, toX] to the nation, as a conquest does.</summary>
    public static void Give(Nation nation, int fromX, int toX)
    {
        // Tiles that are not land in those columns keep their owner.
        foreach (LandTile tile in Map.grid.allTheList)
            if (tile.x >= fromX && tile.x <= toX && tile.isLand)
                tile.UpdateOwner(nation, true, false, true, false, false);
    }
}

/// <summary>Worlds made the way the game makes them: a map, then Events.GenerateNations.</summary>
public static class Worlds
{
    /// <summary>The game scene with an all-land map of the size, and that many nations spawned on it.</summary>
    public static Nation[] Generate(int nations, int width = 20, int height = 10, int extraCities = 0)
    {
        Play.Start("SampleScene");
        // Height rows of width 'L's; the defaults give 20 by 10, all land.
        Map.instance.CreateMapFromTexture(World.Image("Land", System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Repeat(new string('L', width), height))));
        // The counts are set before GenerateNations, which spawns the nations from them.
        Settings.randomNationsToSpawn = nations;
        Settings.randomCitiesToSpawn = extraCities;
        Events.instance.GenerateNations();
        Play.Frames(1);
        return Events.activeNations.ToArray();
    }
}
