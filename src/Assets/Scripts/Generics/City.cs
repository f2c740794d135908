using System.Linq;
using System;
using System.Collections.Generic;


public partial class City
{
    public Nation nation;
    public Nation rightfulNation;
    /// <summary>
    /// The setter fires the rightfulness event. SetRightfulOwner fires it a second time, and Init
    /// writes the field directly, so it fires nothing.
    /// </summary>
    public Nation rightfulOwner
    {
        get => rightfulNation;
        set
        {
            rightfulNation = value;
            EventManager.Instance.InvokeOnCityRightfulnessChanged(this);
        }
    }
    public LandTile tile;
    public string name;
    public float revoltProgress;
    public CityType type = CityType.Political;

    public enum CityType
    {
        Political, Economic, Militaristic
    }

    private Action cityDestroyed;
    public event Action onCityDestroyed
    {
        add => cityDestroyed += value;
        remove => cityDestroyed -= value;
    }

    /// <summary>
    /// A core is a city tile whose type is anything but Political.
    /// </summary>
    public bool isCore()
    {
        return isCity() && type != CityType.Political;
    }

    public bool isCity()
    {
        // Depends on the tile's name being exactly "City".
        return tile.name == "City";
    }

    public void OnOwnerChanged()
    {
        // The rightfulness event goes out only for Political cities with a rightful owner. The
        // revolt and data events always go out.
        if (type == City.CityType.Political && this.rightfulOwner != null)
        {
            EventManager.Instance.InvokeOnCityRightfulnessChanged(this);
        }

        EventManager.Instance.InvokeOnCityRevolt(this);
        EventManager.Instance.InvokeOnCityDataChanged(this);
    }

    public void DestroyCity()
    {
        cityDestroyed?.Invoke();
    }

    public void SetRightfulOwner(Nation n)
    {
        this.rightfulOwner = n;
        EventManager.Instance.InvokeOnCityRightfulnessChanged(this);
    }

    public override string ToString()
    {
        return $"{name}";
    }

    public bool isCapital;
    public bool safe;
    public int landValue;
    /// <summary>The city's own tile first, then the tiles around it that it counts.</summary>
    public List<LandTile> tilesWithin;
    public List<string> buildings = new List<string>();

    /// <summary>What the tiles within the city that its nation holds are worth, by their terrain.</summary>
    public void UpdateLandValue()
    {
        // Only tiles held by the city's own nation count. E.g. two grassland and one forest tile
        // held gives 2 + 2 + 1 = 5.
        landValue = 0;
        foreach (LandTile t in tilesWithin)
            if (t.owner == nation) landValue += LandValue(t.type);
    }

    /// <summary>
    /// Terrains without an entry fall back to BASE_LAND_VALUE.
    /// </summary>
    static int LandValue(Terrain terrain) => terrain switch
    {
        Terrain.Forest => Constants.FOREST_LAND_VALUE,
        Terrain.Grassland => Constants.GRASSLAND_LAND_VALUE,
        Terrain.Hills => Constants.HILL_LAND_VALUE,
        Terrain.Desert => Constants.DESERT_LAND_VALUE,
        Terrain.Tundra => Constants.TUNDRA_LAND_VALUE,
        Terrain.CrossingTile => Constants.CROSSING_LAND_VALUE,
        _ => Constants.BASE_LAND_VALUE,
    };

    /// <summary>Garrisons the city's tiles at full strength.</summary>
    public void AddStartingUnits()
    {
        foreach (LandTile t in tilesWithin) t.health = 2;
    }

    // Other names for the city's facts
    public string cityName => name;
    /// <summary>
    /// −1 stands for no nation. Setting it looks the nation up by id.
    /// </summary>
    public int ownerId { get => nation == null ? -1 : nation.id; set => nation = Events.GetN(value); }
    public UnityEngine.Vector2Int pos => tile.position;
    /// <summary>The soldiers of its nation's army that stand in this city.</summary>
    public int army => nation == null ? 0 : nation.armySize / Math.Max(1, nation.cities.Count);

    public bool revolting;
    public bool revoltLoss;
    /// <summary>Cities of other nations whose land touches this city's.</summary>
    public List<City> borders = new List<City>();
    public bool isBorder;

    /// <summary>A city on <paramref name="t"/>: its rightful owner is the nation of that id.</summary>
    public void Init(LandTile t, string name, int rightfulOwnerId = 0, int revoltProgress = 0)
    {
        tile = t;
        this.name = name;
        nation = t.owner;
        // Starts with only the city's own tile, so land value covers just that tile until more are
        // added.
        tilesWithin = new List<LandTile> { t };
        // With no id given, the rightful owner is looked up by id 0.
        rightfulNation = Events.GetN(rightfulOwnerId);
        this.revoltProgress = revoltProgress;
        UpdateLandValue();
    }

    /// <summary>Places the marker over the city: it becomes the city's icon.</summary>
    public BriveTor.UI.FullCityIcon SetMarkerAt(UnityEngine.GameObject marker)
    {
        var icon = marker.GetComponent<BriveTor.UI.FullCityIcon>();
        // Reuses an icon already on the marker rather than adding a second one.
        if (icon == null) icon = marker.AddComponent<BriveTor.UI.FullCityIcon>();
        icon.city = this;
        // Tile coordinates are used directly as world units, at z 0.
        marker.transform.position = new UnityEngine.Vector3(tile.x, tile.y, 0);
        return icon;
    }

    public City() { }

    /// <summary>A city as god mode's city panel describes it: its id, place, name, size, age, seed and level; the name is what a new city takes.</summary>
    public City(string id, string position, string name, string population, string age, int seed, int level)
    {
        this.name = name;
    }

    // Other names for the city's facts, as the map's city labels and god mode read them
    public Nation GetNation() => nation;
    public LandTile GetTile() => tile;
    public Nation owner { get => nation; set => nation = value; }
    /// <summary>A settlement is a city, or a core: a capital.</summary>
    public enum SettlementType { City, Core }
    /// <summary>
    /// A capital reports Core, every other city City.
    /// </summary>
    public SettlementType settlementType => isCapital ? SettlementType.Core : SettlementType.City;
    /// <summary>Seconds until the city trains its next soldier.</summary>
    public float trainTime;
    /// <summary>The city's share of its nation's gold.</summary>
    public float gold => nation == null ? 0 : (float)nation.gold / Math.Max(1, nation.cities.Count);
    /// <summary>The city sleeps while its nation's AI is off.</summary>
    public bool sleeping => nation == null || nation.aiDisabled;
    /// <summary>
    /// Luck is split by sign: luck 3 gives increase 3 and reduction 0; luck −2 gives 0 and 2. Both
    /// are 0 with no nation.
    /// </summary>
    public int luckIncrease => nation == null ? 0 : Math.Max(0, nation.luck);
    public int luckReduction => nation == null ? 0 : Math.Max(0, -nation.luck);
    public LandMass landMass => LandMass.Of(tile);
    public CityCulture culture => new CityCulture(this);
}

/// <summary>Who lives in a city: for each nation, the tiles within the city it holds.</summary>
public class CityCulture
{
    readonly City city;

    public CityCulture(City city)
    {
        this.city = city;
    }

    /// <summary>
    /// Unowned tiles are left out and the dictionary is rebuilt on every read. E.g. tiles of A, A,
    /// B and none give {A: 2, B: 1}.
    /// </summary>
    public Dictionary<Nation, int> population => city.tilesWithin.Where(t => t.owner != null).GroupBy(t => t.owner).ToDictionary(g => g.Key, g => g.Count());
}
