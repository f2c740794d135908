/// <summary>What the history log calls a nation: its name.</summary>
public static class MapController
{
    /// <summary>
    /// Null when Events.GetN returns no nation for the id.
    /// </summary>
    public static string CountryRiskString(int nationId) => Events.GetN(nationId)?.name;
}
