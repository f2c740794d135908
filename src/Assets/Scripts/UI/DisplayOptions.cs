using UnityEngine;

/// <summary>
/// The display options of the bottom bar: each takes its setting, and those the map
/// shows draw it again. Crossings and terrain also set their toggles, which the bar does not load itself.
/// </summary>
public class DisplayOptions : MySingleton<DisplayOptions>
{
    /// <summary>
    /// The toggle is set without notify so that it does not call this method again.
    /// </summary>
    public void display_crossingsToggle(bool on) { Settings.displayCrossings = on; BottomCanvas.instance?.do_crossings.SetIsOnWithoutNotify(on); Redraw(); }
    public void display_terrainToggle(bool on) { Settings.displayTerrain = on; BottomCanvas.instance?.do_terrain.SetIsOnWithoutNotify(on); Redraw(); }
    public void display_gold(bool on) { Settings.displayGold = on; Redraw(); }
    public void display_puppet_colors(bool on) { Settings.displayPuppetColors = on; Redraw(); }
    public void display_faint_boarders(bool on) { Settings.displayFaintBorders = on; Redraw(); }
    /// <summary>
    /// These two settings are not drawn on the map, so they skip the redraw.
    /// </summary>
    public void display_spritepopups(bool on) => Settings.displaySpritePopups = on;
    public void display_hideBottomRowCharts(bool on) => Settings.autoHideBottomRow = on;

    /// <summary>
    /// With no map grid yet, only the setting is stored and nothing is drawn.
    /// </summary>
    static void Redraw()
    {
        if (Map.grid != null) Map.instance.UpdateWholeMap();
    }
}
