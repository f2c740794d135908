/// <summary>The per-instance names of the display and popup settings, each forwarded to static Settings.</summary>
public partial class SettingsInstance
{
    /// <summary>
    /// No instance holds its own value: each property here reads and writes a static member of
    /// Settings, so setting one through any SettingsInstance changes what every other instance, and
    /// any code reading Settings directly, sees.
    /// </summary>
    public bool display_crossings { get => Settings.displayCrossings; set => Settings.displayCrossings = value; }
    public bool display_terrain { get => Settings.displayTerrain; set => Settings.displayTerrain = value; }
    public bool display_icons { get => Settings.displayIcons; set => Settings.displayIcons = value; }
    public bool display_gold { get => Settings.displayGold; set => Settings.displayGold = value; }
    public bool display_spritePopups { get => Settings.displaySpritePopups; set => Settings.displaySpritePopups = value; }
    public bool display_puppet_colors { get => Settings.displayPuppetColors; set => Settings.displayPuppetColors = value; }
    public bool display_faint_borders { get => Settings.displayFaintBorders; set => Settings.displayFaintBorders = value; }
    /// <summary>
    /// Its name differs from the setting it forwards to, Settings.autoHideBottomRow; search for
    /// that name when tracing where the value is used.
    /// </summary>
    public bool hideBottomRowCharts { get => Settings.autoHideBottomRow; set => Settings.autoHideBottomRow = value; }
    /// <summary>
    /// The popup properties follow the same one-to-one forwarding, one Settings flag each.
    /// </summary>
    public bool popup_Wars { get => Settings.popupWars; set => Settings.popupWars = value; }
    public bool popup_PeaceDeals { get => Settings.popupPeaceDeals; set => Settings.popupPeaceDeals = value; }
    public bool popup_Defeats { get => Settings.popupDefeats; set => Settings.popupDefeats = value; }
    public bool popup_Alliances { get => Settings.popupAlliances; set => Settings.popupAlliances = value; }
    public bool popup_Puppets { get => Settings.popupPuppets; set => Settings.popupPuppets = value; }
    public bool popup_Revolts { get => Settings.popupRevolts; set => Settings.popupRevolts = value; }
    /// <summary>
    /// Forwards to Settings.popupCities, whose name does not mention spawns.
    /// </summary>
    public bool popup_CitySpawns { get => Settings.popupCities; set => Settings.popupCities = value; }
    public bool popup_Donations { get => Settings.popupDonations; set => Settings.popupDonations = value; }
}
