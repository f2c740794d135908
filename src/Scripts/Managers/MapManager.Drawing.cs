using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// What god mode and the city labels ask of the map screen: the map's tiles and cameras (Map holds them),
// the brush under the cursor, the highlighted mask, and the clicks on the map.
public partial class MapManager
{
    /// <summary>How the map's cells are shaped.</summary>
    public enum LandForm { Square, Circle, Hexagon }

    public LandForm landForm = LandForm.Square;
    public MapManager owner => this;
    public Camera worldCam => Camera.main;
    public Camera mainCam => Camera.main;
    public Camera mainCamera => Camera.main;
    public Map mapRenderer => Map.instance;
    public bool displayStructures => Settings.displayCityNames;
    /// <summary>Borders between nations are drawn (god mode hides them while painting).</summary>
    public bool displayBorders = true;
    public NationsMask nationsMask = new NationsMask();
    public CursorBrush cursorBrush = new CursorBrush();
    [SerializeField] public GameObject cursor;
    [SerializeField] public Material waterMaterial;
    [SerializeField] public Texture2D[] waterNoiseTexture;

    /// <summary>A tap landed on the map (Inputs.ActionForTap).</summary>
    public static event Action onLeftClick;
    /// <summary>
    /// With no subscribers, a tap does nothing.
    /// </summary>
    public static void InvokeLeftClick() => onLeftClick?.Invoke();
    /// <summary>A click landed off the UI (Inputs tells of those).</summary>
    public static event Action onRightClick { add => Inputs.onNonUIClick += value; remove => Inputs.onNonUIClick -= value; }

    /// <summary>The label a city shows on the map (its name, gold and icons; a press opens its popup).</summary>
    [SerializeField] public CityLogic cityLabelPrefab;
    [SerializeField] public Transform cityLabelParent;
    public readonly Dictionary<City, CityLogic> cityLabels = new Dictionary<City, CityLogic>();

    /// <summary>Each new city gets its label over its tile; a razed city's label is hidden.</summary>
    public void LateUpdate()
    {
        foreach (City city in Events.allCities)
        {
            // A city that already has an entry is skipped, so each city gets one label for as long
            // as its entry stays in the dictionary.
            if (cityLabels.ContainsKey(city)) continue;
            CityLogic label = Instantiate(cityLabelPrefab, cityLabelParent);
            label.gameObject.SetActive(true);
            label.transform.position = new Vector3(city.tile.x, city.tile.y, 0);
            label.mainCamera = Camera.main;
            label.Initialize(city);
            // The label hears of its own city's destruction; the dictionary entry stays, so no new
            // label is made for a razed city.
            city.onCityDestroyed += label.CityDestroyed;
            cityLabels[city] = label;
        }
    }

    public LandTile GetTileAt(Vector2 worldPosition) => Map.instance.GetTileAt(worldPosition);

    public void EnableBordersDisplay() => SetBorders(true);
    public void DisableBordersDisplay() => SetBorders(false);

    void SetBorders(bool shown)
    {
        displayBorders = shown;
        // Borders can change on any tile, so the whole map is marked for the next redraw.
        Map.instance.UpdateWholeMap();
    }

    /// <summary>The map's charts (its colours by nation) are drawn anew.</summary>
    public void DisplayCurrentCharts() => Map.instance.UpdateWholeMap();
    public void UpdateNationsBorders() => Map.instance.UpdateWholeMap();
    /// <summary>
    /// Whatever the priority, every call marks the whole map for redraw.
    /// </summary>
    public void UpdateBorderSystem(Map.UpdatePriority priority) => Map.instance.UpdateWholeMap();
}

/// <summary>The highlight over a nation's land: its tiles show, the rest does not.</summary>
public class NationsMask
{
    public List<LandTile> masked = new List<LandTile>();

    public IEnumerator DrawMask(List<LandTile> landTiles, List<LandTile> waterTiles, List<LandTile> uniqueTiles)
    {
        // The old highlight comes off first, so tiles that leave the mask lose it.
        foreach (LandTile tile in masked) tile.UnHighlight();
        // Distinct makes a tile listed in more than one of the three lists count once.
        masked = landTiles.Concat(waterTiles).Concat(uniqueTiles).Distinct().ToList();
        // When run as a coroutine, the new highlight waits one frame after the old one comes off.
        yield return null;
        foreach (LandTile tile in masked) tile.Highlight();
    }
}

/// <summary>The brush under the cursor: the tiles within its size around the tile the pointer is on.</summary>
public class CursorBrush
{
    public int brushSize = 1;

    public List<LandTile> tilesUnderBrush
    {
        get
        {
            LandTile center = GameplayController.instance.hovered;
            // With no hovered tile, the brush is empty.
            if (center == null) return new List<LandTile>();
            // A square of side 2 × brushSize − 1 around the hovered tile: size 1 gives only that
            // tile, size 2 a 3 × 3 block; size 0 or less gives none.
            return Map.grid.allTheList.Where(t => Mathf.Abs(t.x - center.x) < brushSize && Mathf.Abs(t.y - center.y) < brushSize).ToList();
        }
    }
}
