/// <summary>The older name of the map: what it calls a nation in the history log.</summary>
public static class MapController
{
    public static string CountryRiskString(int nationId) => Events.GetN(nationId)?.name;
}
