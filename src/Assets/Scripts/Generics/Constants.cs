/*
 * Holds the game's fixed settings as static readonly fields, grouped by use. The groups cover save
 * and content folders under Unity's persistent data path, time rates, alliance and union
 * thresholds, land values by terrain, colour palettes for terrain and for relations between
 * nations, terrain groupings and flag image sizes. Because they are readonly rather than const,
 * they are set when the class is first used, and that is when the folder paths read
 * Application.persistentDataPath.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Constants
{
    public static readonly bool SCENARIO_NAMES_TO_KEYS = false;

    public static readonly float MAP_CELL_SIZE = 1.5f;
    /// <summary>
    /// Two strengths of translucent black: the same colour at 15% and at 45% alpha.
    /// </summary>
    public static readonly Color UI_TRANSPARENT_BLACK_1 = new Color(0, 0, 0, 0.15f);
    public static readonly Color UI_TRANSPARENT_BLACK_2 = new Color(0, 0, 0, 0.45f);
    public static readonly int DEFAULT_ALLIANCE_SIZE = 366;
    public static readonly float MONTHS_PER_SECOND = 0.9f;
    /// <summary>
    /// Days advance at 28.5 per month, so at 0.9 months per second, one second of game time is
    /// 25.65 days.
    /// </summary>
    public static readonly float DAYS_PER_SECOND = MONTHS_PER_SECOND * 28.5f;
    public static readonly string FULL_VERSION_PRODUCT_ID = "YOUR_FULL_VERSION_PRODUCT_ID";
    public static readonly string PATH_CHARS = "!@#%&{}` '~$,.+";
    public static readonly string NUMBER_CHARS = "1234567890";
    /// <summary>
    /// DataCollection.GetNameLocalized treats a filename containing this text as a localization
    /// key. For workshop items it also appends this text after the name, localized when the name
    /// was.
    /// </summary>
    public static readonly string WORKSHOPITEM_SIZE_TEXT = "W";
    public static readonly string WORKSHOPITEM_SCENARIO_TEXT = "W:";
    public static readonly int MIN_LAND_COUNT_IN_MAP = 10;
    public static readonly Vector2 UI_REFERENCE_RESOLUTION = new Vector2(1920, 1080);
    /// <summary>
    /// The four thresholds rise in order: 30, 50, 75, 95.
    /// </summary>
    public static readonly float ALLIANCE_BREAK_POINT = 30f;
    public static readonly float UNION_BREAK_POINT = 50f;
    public static readonly float UNION_THREASHOLD = 75f;
    public static readonly float UNIFICATION_THREASHOLD = 95f;
    /// <summary>
    /// Each content kind has its own folder under the persistent data path, and a second workshop
    /// delivery path is kept beside the current one.
    /// </summary>
    public static readonly string SAVE_PATH = Application.persistentDataPath + "/Saves";
    public static readonly string SCENARIO_PATH = Application.persistentDataPath + "/Scenarios";
    public static readonly string MAP_PATH = Application.persistentDataPath + "/Worldmaps";
    public static readonly string FLAGGROUP_PATH = Application.persistentDataPath + "/Flags";
    public static readonly string WORKSHOP_DELIVERY_PATH = Application.persistentDataPath + "/Workshopdelivery";
    public static readonly string WORKSHOP_DELIVERY_PATH_OLD = Application.persistentDataPath + "/pdxws_ios/mods/workshop_delivery";
    public static readonly string FLAGPACK_NAMES_FILENAME = "flag_names.txt";

    /// <summary>
    /// City.LandValue maps terrain to these values: grassland and hills count 2, the other listed
    /// terrains 1, and any unlisted terrain the base value of 1. A city whose nation holds one
    /// grassland and two forest tiles within it is worth 4.
    /// </summary>
    public static readonly int BASE_LAND_VALUE = 1;
    public static readonly int FOREST_LAND_VALUE = 1;
    public static readonly int GRASSLAND_LAND_VALUE = 2;
    public static readonly int HILL_LAND_VALUE = 2;
    public static readonly int DESERT_LAND_VALUE = 1;
    public static readonly int TUNDRA_LAND_VALUE = 1;
    public static readonly int CROSSING_LAND_VALUE = 1;

    public static readonly Color GOLD_TEXT_COLOR = new Color(0.69f, 0.47f, 0.01f);
    public static readonly float COLOR_THRESHOLD_HALF = 0.003921568627450980f;
    public static readonly float COLOR_THRESHOLD_QUARTER = 0.001960784313725490f;

    /// <summary>
    /// Three terrain palettes follow, FILE_COLOR_*, MAP_COLOR_* and BT_*. Some entries are equal
    /// across them, such as the land yellow (1, 1, 0) and the crossing colour.
    /// </summary>
    public static readonly Color FILE_COLOR_LAND = new Color(1f, 1f, 0f);
    public static readonly Color FILE_COLOR_FOREST = new Color(0.9765f, 0.9294f, 0.3333f);
    public static readonly Color FILE_COLOR_HILL = new Color(0.7294f, 0.1176f, 0.3490f);
    public static readonly Color FILE_COLOR_GRASSLAND = new Color(0.5333f, 0f, 0.8509f);
    public static readonly Color FILE_COLOR_DESERT = new Color(0.1137f, 0.9843f, 0.3019f);
    public static readonly Color FILE_COLOR_TUNDRA = new Color(0.2862f, 0.905882f, 0.8f);
    public static readonly Color FILE_COLOR_MOUNTAIN = new Color(0.9765f, 0.5490f, 0.5450f);
    public static readonly Color FILE_COLOR_unused = new Color(0.1f, 0.2f, 0.95f);
    public static readonly Color FILE_COLOR_CROSSING = new Color(0.3509f, 0.0941f, 0.4980f);
    public static readonly Color FILE_COLOR_unused2 = new Color(0.3450f, 0.05f, 0.4980f);
    public static readonly Color FILE_COLOR_WATER = new Color(0.227f, 0.204f, 0.682f);

    public static readonly Color MAP_COLOR_LAND = new Color(1f, 1f, 0f);
    public static readonly Color MAP_COLOR_GRASSLAND = new Color(0.1803f, 0.8f, 0.4431f);
    public static readonly Color MAP_COLOR_DESERT = new Color(0.9490f, 0.9058f, 0.5529f);
    public static readonly Color MAP_COLOR_FOREST = new Color(0.0729f, 0.48627f, 0.13333f);
    public static readonly Color MAP_COLOR_HILL = new Color(0.5843f, 0.2509f, 0.0745f);
    public static readonly Color MAP_COLOR_TUNDRA = new Color(0.0823f, 0.4823f, 0.5921f);
    public static readonly Color MAP_COLOR_MOUNTAIN = new Color(0.35f, 0.35f, 0.35f);
    public static readonly Color MAP_COLOR_CROSSING = new Color(0.3509f, 0.0941f, 0.4980f);
    public static readonly Color MAP_COLOR_WATER = new Color(0.227f, 0.204f, 0.682f);
    public static readonly Color MAP_COLOR_WATER_LIGHT = new Color(0.2688f, 0.532f, 0.8039f);

    public static readonly Color BT_LAND_COLOR = new Color(1f, 1f, 0f);
    public static readonly Color BT_FOREST_COLOR = new Color(0.0941f, 0.4627f, 0f);
    public static readonly Color BT_HILL_COLOR = new Color(0.5137f, 0.3843f, 0.4803f);
    public static readonly Color BT_GRASSLAND_COLOR = new Color(0.2039f, 0.6627f, 0.5059f);
    public static readonly Color BT_DESERT_COLOR = new Color(0.9765f, 0.9490f, 0.5098f);
    public static readonly Color BT_TUNDRA_COLOR = new Color(0.1843f, 0.6549f, 0.6627f);
    public static readonly Color BT_MOUNTAIN_COLOR = new Color(0.2667f, 0.2039f, 0.2784f);
    public static readonly Color BT_CROSSING_COLOR_PAINTER = new Color(0.3509f, 0.0941f, 0.4980f);

    /// <summary>
    /// Relation colours come in pairs, a _C and a _B colour for each relation, with the _B one
    /// darker. Their channels are written on a 0–255 scale.
    /// </summary>
    public static readonly Color HOME_C = new Color(0f, 255f, 0f);
    public static readonly Color HOME_B = new Color(0f, 60f, 0f);
    public static readonly Color ALLY_C = new Color(100f, 208f, 31f);
    public static readonly Color ALLY_B = new Color(28f, 48f, 6f);
    public static readonly Color FRIEND_C = new Color(191f, 130f, 0f);
    public static readonly Color FRIEND_B = new Color(43f, 30f, 0f);
    public static readonly Color ENEMY_C = new Color(230f, 0f, 0f);
    public static readonly Color ENEMY_B = new Color(52f, 0f, 0f);
    public static readonly Color NEUTRAL_C = new Color(69f, 69f, 69f);
    public static readonly Color NEUTRAL_B = new Color(20f, 20f, 20f);
    public static readonly Color NEUTRAL_B2 = new Color(40f, 40f, 40f);
    public static readonly Color REVOLT_C = new Color(75f, 72f, 114f);
    public static readonly Color REVOLT_B = new Color(13f, 13f, 13f);
    public static readonly Color ORIGIN_C = new Color(0f, 0f, 0f);
    public static readonly Color ORIGIN_B = new Color(0f, 0f, 0f);
    public static readonly Color LIEGE_C = new Color(255f, 170f, 0f);
    public static readonly Color LIEGE_B = new Color(51f, 34f, 0f);
    public static readonly Color PUPPET_C = new Color(127f, 61f, 0f);
    public static readonly Color PUPPET_B = new Color(25f, 12f, 0f);

    /// <summary>
    /// UNCLAIMABLE is the water list plus OUTSIDE, and the editor's non-land list adds CROSSING to
    /// that.
    /// </summary>
    public static readonly List<Terrain> LANDTYPES_TERRAIN = new List<Terrain> { Terrain.LAND, Terrain.DESERT, Terrain.GRASSLAND, Terrain.FOREST, Terrain.HILL, Terrain.TUNDRA, Terrain.MOUNTAIN };
    public static readonly List<Terrain> LANDTYPES_WATER = new List<Terrain> { Terrain.WATER, Terrain.ICE };
    public static readonly List<Terrain> LANDTYPES_EDITOR_NON_LAND = new List<Terrain> { Terrain.WATER, Terrain.ICE, Terrain.CROSSING, Terrain.OUTSIDE };
    public static readonly List<Terrain> LANDTYPES_UNCLAIMABLE = new List<Terrain> { Terrain.WATER, Terrain.ICE, Terrain.OUTSIDE };
    /// <summary>
    /// DataCollection.CopyFlag crops flags to 31 by 15 and scales them up four times, to 124 by 60.
    /// </summary>
    public static readonly int FLAG_WIDTH = 31;
    public static readonly int FLAG_HEIGHT = 15;
    public static readonly int FLAGS_IN_FILE_COLUMN = 2;
    public static readonly Color EMPTY_FLAG_COLOR = new Color(0.9333f, 0.9333f, 0.9333f, 1f);
}
