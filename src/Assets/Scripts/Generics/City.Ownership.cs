/// <summary>Who holds the city and who should, by id; its core and capital state; its removal from the map.</summary>
public partial class City
{
    public City cityData => this;
    public City cityLogic => this;
    /// <summary>Its owner's id; -2 for a city no nation holds.</summary>
    public int nationId => nation?.id ?? -2;
    /// <summary>Its rightful owner's id; -1 for none.</summary>
    public int targetNationId { get => rightfulOwner?.id ?? -1; set => rightfulOwner = value < 0 ? null : Events.GetN(value); }

    /// <summary>
    /// A label change is announced through the city-data event, not drawn here.
    /// </summary>
    public void UpdateNameLabel() => EventManager.Instance.InvokeOnCityDataChanged(this);
    public bool CanBeUncored() => rightfulOwner != null;
    /// <summary>
    /// Sets the rightful owner; an id below 0 clears it.
    /// </summary>
    public void GetCored(int nationId) => targetNationId = nationId;

    /// <summary>The city and its land go to the nation of id <paramref name="nationId"/>.</summary>
    public void ChangeTeam(int nationId, bool alert) => Events.instance.SeizeTerritory(Events.GetN(nationId), nation, this);

    /// <summary>
    /// Setting needs an owner; unsetting leaves the owner's capital tile as it was.
    /// </summary>
    public void ChangeCapital(bool capital)
    {
        isCapital = capital;
        if (capital) nation.capital = tile;
        UpdateNameLabel();
    }

    /// <summary>The city is removed from the map.</summary>
    public void PickForDeletion()
    {
        // Leaves the world's list, the owner's list and its tile before the city object goes.
        Events.allCities.Remove(this);
        nation?.cities.Remove(this);
        tile.city = null;
        DestroyCity();
    }
}
