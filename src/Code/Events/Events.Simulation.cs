using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static EventUtils;

/// <summary>
/// Spawning the nations, the clock, and the war, gold, city, alliance and death steps that the rest of
/// Events calls.
/// </summary>
public partial class Events
{
    /// <summary>The war the last war step worked on.</summary>
    public War war_global;
    /// <summary>Seconds a city needs to raise a soldier.</summary>
    public float soldierTime;
    public List<int> idsToSetToUnclickableAfterWarPossibility = new List<int>();
    public List<List<int>> warPossibilities = new List<List<int>>();
    public bool lastWarRebelsAreDefenders;
    /// <summary>What happened, as the nations were told it.</summary>
    public List<string> speedrunLogHistory = new List<string>();
    public List<int> speedrunLongestConcurrentWarsExistsEarlierDict = new List<int>();
    /// <summary>
    /// Nine records, all made up front so that none is null.
    /// </summary>
    public ArchetypeRecord[] ArchetypeAchievements = Enumerable.Range(0, 9).Select(_ => new ArchetypeRecord()).ToArray();

    public float currentTimeDouble => inGameTime;
    /// <summary>The last nation standing, or else the largest.</summary>
    public Nation lastWorldNation => activeNations.OrderByDescending(n => n.tiles.Count).FirstOrDefault();
    public int speedrunLastNationId => lastWorldNation?.id ?? -1;
    /// <summary>
    /// Never null; Distinct because one enemy can face this nation in several wars.
    /// </summary>
    public List<Nation> enemyNations => lastWorldNation == null ? new List<Nation>() : lastWorldNation.wars.Select(w => w.EnemyOf(lastWorldNation)).Where(n => n != null).Distinct().ToList();

    float yearTimer;

    // ========================
    // THE WORLD'S NATIONS
    // ========================

    /// <summary>
    /// Spawns Settings.randomNationsToSpawn nations (one for each hundred land tiles, at least two, when it is -1)
    /// on free land: each gets a name, a colour, a capital and the land nearest to it, then
    /// Settings.randomCitiesToSpawn more cities are founded. A bot plays each. False when no nation could spawn.
    /// </summary>
    public bool GenerateNations()
    {
        if (Map.grid == null) return false;
        List<LandTile> free = Map.grid.allTheList.Where(t => t.isLand && t.isOwnable && t.owner == null).ToList();
        // Any negative setting spawns one nation per hundred free tiles, at least two: 450 tiles
        // give 4, 150 give 2.
        int count = Settings.randomNationsToSpawn >= 0 ? Settings.randomNationsToSpawn : Mathf.Max(2, free.Count / 100);
        // There are never more nations than free tiles: 1 free tile gives 1 nation.
        count = Mathf.Min(count, free.Count);
        if (count == 0) return false;

        var spawned = new List<Nation>();
        for (int i = 0; i < count; i++)
        {
            // The first capital is a random tile; each later one is the free tile farthest from
            // its nearest capital, so capitals spread out.
            LandTile capital = free.OrderByDescending(t => spawned.Count == 0 ? Random.value : spawned.Min(n => (n.capital.position - t.position).sqrMagnitude)).First();
            // A capital leaves the free list so it is not picked again or handed out below.
            free.Remove(capital);
            spawned.Add(SpawnNation(capital));
        }
        // All remaining free land goes to the nearest capital.
        foreach (LandTile tile in free)
            tile.UpdateOwner(spawned.OrderBy(n => (n.capital.position - tile.position).sqrMagnitude).First(), true, false, true, false, false);

        // Extra cities are founded before WakeNations, so they get their own areas.
        for (int i = 0; i < Settings.randomCitiesToSpawn; i++)
        {
            LandTile site = Map.grid.allTheList.Where(t => t.owner != null && t.city == null).ToList().GetRandom();
            TileManager.Instance.AddCity(site);
            site.city.name = RandomNamesV2.Instance.GenerateAnyCityName();
        }
        WakeNations(spawned);
        return true;
    }

    /// <summary>A new nation on a free tile: a name, a colour and a capital there.</summary>
    public Nation SpawnNation(LandTile capital)
    {
        // The id is the index in allNations. A saturation of at least 0.5 and a value of at least
        // 0.6 keep colours away from grey and black.
        var nation = new Nation
        {
            id = allNations.Count,
            name = RandomNamesV2.Instance.GenerateAnyNationName(out _),
            color = Color.HSVToRGB(Random.value, Random.Range(0.5f, 0.9f), Random.Range(0.6f, 0.95f)),
            startYear = Timeline.year,
            pos = capital.position,
            originalPos = capital.position,
        };
        allNations.Add(nation);
        activeNations.Add(nation);
        OpinionManager.opinions[nation] = new Dictionary<Nation, float>();
        capital.UpdateOwner(nation, true, false, true, false, false);
        TileManager.Instance.AddCity(capital);
        capital.city.name = RandomNamesV2.Instance.GenerateAnyCityName();
        nation.RandomizeCE();
        return nation;
    }

    /// <summary>The nations' cities take their land, their tiles are garrisoned and a bot plays each; then the map is drawn anew.</summary>
    public void WakeNations(IEnumerable<Nation> nations)
    {
        foreach (Nation nation in nations)
        {
            // City areas are rebuilt from scratch for every nation that is woken.
            AssignCityAreas(nation);
            nation.AddStartingUnits();
            var logic = new GameObject(nation.name, typeof(NationLogic));
            logic.transform.SetParent(nationLogicParent, false);
            logic.GetComponent<NationLogic>().Initialize(nation);
        }
        // The neighbours and the map are updated once, after every nation is set up.
        UpdateNeighbours();
        AssignCityNeighbors();
        Map.instance.UpdateWholeMap();
    }

    /// <summary>Each of the nation's tiles belongs to its nearest city.</summary>
    static void AssignCityAreas(Nation nation)
    {
        // Each area starts with its city's own tile; tiles that have a city are not handed out
        // again.
        foreach (City city in nation.cities) city.tilesWithin = new List<LandTile> { city.tile };
        foreach (LandTile tile in nation.tiles)
            if (tile.city == null)
                nation.cities.OrderBy(c => (c.tile.position - tile.position).sqrMagnitude).First().tilesWithin.Add(tile);
        foreach (City city in nation.cities) city.UpdateLandValue();
    }

    /// <summary>Nations whose land touches.</summary>
    public static void UpdateNeighbours()
    {
        foreach (Nation nation in allNations)
            nation.neighbours = nation.destroyed ? new List<Nation>()
                : Map.instance.FindNeighbouringLandTilesWithoutOwner(nation).Select(t => t.owner).Where(n => n != null && n != nation).Distinct().ToList();
    }

    /// <summary>A city borders the cities of other nations whose land touches its own.</summary>
    public void AssignCityNeighbors()
    {
        foreach (City city in allCities)
        {
            // Only other nations' cities count as borders. The cost grows with cities squared
            // times their areas.
            city.borders = allCities.Where(other => other.nation != city.nation && other.tilesWithin.Any(t =>
                city.tilesWithin.Any(own => Map.IsNeighbour(own, t)))).ToList();
            city.isBorder = city.borders.Count > 0;
        }
    }

    // ========================
    // THE CLOCK
    // ========================

    /// <summary>
    /// The clock runs a year every GameplaySettings.secondsPerYear and ended wars leave the nations' lists; each year
    /// truces may end, puppets count their years and the neighbours are counted anew.
    /// </summary>
    public void Update()
    {
        // Ended wars are cleared every frame, before the clock moves.
        DropEndedWars();
        inGameTime += Time.deltaTime;
        // The year is fractional: with 2 seconds per year, a 0.5 second frame adds 0.25.
        Timeline.year += Time.deltaTime / GameplaySettings.secondsPerYear;
        yearTimer += Time.deltaTime;
        if (yearTimer < GameplaySettings.secondsPerYear) return;
        // The timer is set to 0, not reduced, so time past a full year is dropped and the yearly
        // step runs at most once per frame.
        yearTimer = 0;
        foreach (Nation nation in activeNations)
        {
            nation.truces.RemoveAll(t => t.endYear <= Timeline.year);
            // The puppet duration is counted in seconds, secondsPerYear for each year.
            if (nation.liege != null) nation.puppetTotalDuration += GameplaySettings.secondsPerYear;
        }
        UpdateNeighbours();
    }

    // ========================
    // WARS
    // ========================

    /// <summary>Two different living nations that are not allied, not puppet and master, not at war with each other and (unless by hand) not under a truce.</summary>
    public bool NationsCanFight(Nation a, Nation b, bool manualAttack)
    {
        if (a == null || b == null || a == b || a.destroyed || b.destroyed) return false;
        // Each relation is checked both ways, as it may not hold both ways.
        if (a.IsAlliedTo(b) || b.IsAlliedTo(a) || a.IsPuppetOrMasterTo(b) || a.IsSuperiorTo(b) || b.IsSuperiorTo(a)) return false;
        if (a.IsWarEnemyOf(b)) return false;
        return manualAttack || !a.HasTruceWith(b, out _);
    }

    /// <summary>A war of <paramref name="attacker"/> on <paramref name="target"/>, kept in activeWars and by both.</summary>
    public War CreateWarObject(Nation attacker, Nation target)
    {
        var war = new War
        {
            attackers = new List<int>(), attackersLeft = new List<int>(),
            defenders = new List<int>(), defendersLeft = new List<int>(),
            startTime = Timeline.year, aInitArea = attacker.tiles.Count, dIntiArea = target.tiles.Count,
        };
        activeWars.Add(war);
        // The attacker is added first and the target first among defenders; AssignWar reads them
        // as attackers[0] and defenders[0].
        AddToSide(war, attacker, false);
        AddToSide(war, target, true);
        HistoryLogManager.instance?.AddEvent(HistoryLogItem.HistoryLogType.DeclaredWar, attacker.name, target.id);
        return war;
    }

    /// <summary>The nation joins the attackers of <paramref name="war"/>.</summary>
    public void JoinWar(Nation nation, War war, bool againstLeader, bool toDeath, bool manualAttack)
    {
        AddToSide(war, nation, false);
    }

    /// <summary>The target's allies, liege and puppets defend it; the attacker's puppets join the attack.</summary>
    public void AssignWar(War war)
    {
        Nation attacker = Events.GetN(war.attackers[0]), target = Events.GetN(war.defenders[0]);
        // A copy, so target.puppets is not changed.
        var defenders = new List<Nation>(target.puppets);
        if (target.liege != null) defenders.Add(target.liege);
        if (target.alliance != null) defenders.AddRange(target.alliance.nations);
        foreach (Nation n in defenders)
            if (n != null && !n.destroyed && !n.IsAlliedTo(attacker) && !war.attackers.Contains(n.id) && !n.IsSuperiorTo(attacker))
                AddToSide(war, n, true);
        foreach (Nation puppet in attacker.puppets)
            if (!puppet.destroyed && !war.defenders.Contains(puppet.id))
                AddToSide(war, puppet, false);
    }

    public static void AddToSide(War war, Nation nation, bool defending)
    {
        List<int> side = defending ? war.defenders : war.attackers;
        // A nation is added to a side only once, so totalWars grows once for each side it joins.
        if (side.Contains(nation.id)) return;
        side.Add(nation.id);
        (defending ? war.defendersLeft : war.attackersLeft).Add(nation.id);
        nation.wars.Add(war);
        nation.totalWars++;
    }

    /// <summary>The nation leaves the war: it stops fighting, and a war with a side left empty ends.</summary>
    public void SetCivilWarPeaceValues(Nation nation)
    {
        // war_global must already be set; the nation is taken off both sides.
        war_global.attackersLeft.Remove(nation.id);
        war_global.defendersLeft.Remove(nation.id);
        nation.wars.Remove(war_global);
        if (!war_global.atWar) activeWars.Remove(war_global);
    }

    /// <summary>Wars with a side gone are over for everyone.</summary>
    public void DropEndedWars()
    {
        foreach (Nation nation in allNations)
            nation.wars.RemoveAll(w => w.attackers.Count == 0 ? w.target == null || w.target.destroyed : !activeWars.Contains(w));
    }

    // ========================
    // GOLD, CITIES AND ALLIANCES
    // ========================

    /// <summary><paramref name="a"/> pays <paramref name="b"/>'s debt, or all its gold.</summary>
    public void DoDonation(Nation a, Nation b, bool all)
    {
        // With a gold of 50 paying a debt of 30, 30 is given; when b is not in debt, or a has
        // nothing, nothing is given.
        int gift = all ? a.gold : Mathf.Min(a.gold, -b.gold);
        if (gift <= 0) return;
        a.gold -= gift;
        b.gold += gift;
        AddToEventLog(b, $"<b>{a.name}</b> donated {gift} gold to <b>{b.name}</b>", TextType.Donation);
    }

    /// <summary>The city and the land around it pass from <paramref name="b"/> to <paramref name="a"/>.</summary>
    public void SeizeTerritory(Nation a, Nation b, City city)
    {
        // The city leaves b's list before a new capital is chosen, so it cannot be picked again.
        b.cities.Remove(city);
        if (!b.cities_pastEyesOnly.Contains(city)) b.cities_pastEyesOnly.Add(city);
        city.nation = a;
        a.cities.Add(city);
        foreach (LandTile tile in city.tilesWithin)
            if (tile.owner == b) tile.UpdateOwner(a, true, false, true, false, false);
        if (b.capital == city.tile)
            b.capital = (b.cities.FirstOrDefault(c => c.isCapital) ?? b.cities.FirstOrDefault())?.tile;
        city.UpdateLandValue();
        city.OnOwnerChanged();
    }

    /// <summary>The nation leaves its alliance.</summary>
    public void ManualBreakAlly(Nation nation)
    {
        if (nation.alliance == null) return;
        nation.alliance.RemoveFromAlliance(nation);
        // The history entry uses the alliance's name, so the alliance is cleared only afterwards.
        HistoryLogManager.instance?.AddEvent(HistoryLogItem.HistoryLogType.LeftAlliance, nation.id, nation.alliance.name);
        nation.alliance = null;
    }

    public void UpdatePowerStats(Nation nation)
    {
        nation.UpdateTerritorialRank(true);
        nation.UpdateEconomyRank(true);
    }

    /// <summary>Tells <paramref name="n"/> what happened; the player's nation shows it.</summary>
    public void AddToEventLog(Nation n, string s, TextType type)
    {
        // Every message is kept; only those for the player's nation are logged.
        speedrunLogHistory.Add(s);
        if (n == GameManager.instance?.playerNation)
            Logger.Log($"({type}) {s}", Logger.Category.GameEvents);
    }

    // ========================
    // DEATH
    // ========================

    /// <summary>The nation is dead: its life ends this year, its killer is kept, and its land and cities go to the killer or lie free.</summary>
    public void RecordDeath(Nation nation, Nation killer)
    {
        nation.destroyed = true;
        nation.endYear = Timeline.year;
        // The last life is the current one; its end year and killer are set, with -1 meaning no
        // killer.
        nation.lives[^1].e = (int)Timeline.year;
        nation.lives[^1].k = killer?.id ?? -1;
        if (killer != null)
        {
            nation.killerId = killer.id;
            (killer.killedIds ??= new List<int>()).AddDistinct(nation.id);
            HistoryLogManager.instance?.AddEvent(HistoryLogItem.HistoryLogType.ConqueredBy, nation.id, killer.id);
            if (nation.originId == killer.id) HistoryLogManager.instance?.AddEvent(HistoryLogItem.HistoryLogType.NationUnited, killer.id);   // a nation that takes back its revolt is whole again
        }
        // A copy, because SeizeTerritory removes the city from nation.cities.
        foreach (City city in nation.cities.ToList())
            if (killer != null) SeizeTerritory(killer, nation, city);
            else
            {
                allCities.Remove(city);
                city.tile.city = null;
                city.DestroyCity();
            }
        // A copy, so changing owners during the loop does not disturb it.
        foreach (LandTile tile in nation.tiles.ToList())
            if (killer != null) tile.UpdateOwner(killer, true, false, true, false, false);
            else
            {
                tile.previousOwner = nation;
                // The owner is cleared directly and previousOwner is kept; the tile is only queued
                // for a map update.
                tile.owner = null;
                Map.instance.AddToUpdateTiles(tile);
            }
        // Both lists are emptied so the dead nation holds nothing, including tiles set free above.
        nation.tiles.Clear();
        nation.cities.Clear();
    }

    public string GetRandomLeader(Nation nation) => RandomNamesV2.Instance.GenerateName(RandomNameCulture.Human);
}

/// <summary>A record of one nation's deeds, beaten by a later game.</summary>
public class ArchetypeRecord
{
    public string nation;
    public int achievement;
    public bool sessionBeatsRecord;
    public System.DateTime date;
}
