public static class TerrainChanger
{
    /// <summary>Turns a city into another kind (a political city is no core).</summary>
    public static void ChangeCity(City city, City.CityType type)
    {
        city.type = type;
        EventManager.Instance.InvokeOnCityDataChanged(city);
    }

    /// <summary>The city is razed from the map.</summary>
    public static void DeleteCity(City city) => city.PickForDeletion();
}
