/*
 * Holds a nation's live game state on top of the serializable NationBase fields: tiles, cities,
 * terrain counters, wars, truces, alliance and puppet links, gold and combat efficiency. Tiles
 * subscribe to the nationAttack and nationMove events and are kept in the listeners list. Changes
 * to that list wait in toAdd and toRemove until InsertAIPaths applies them. Alliance, puppet, war
 * and truce queries combine into GetRelationsWith, which RelationsView and Relation expose by
 * name. Income, rank and efficiency helpers derive their numbers from cities, tiles and
 * combatEfficiency.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public partial class Nation : NationBase {

    /// <summary>
    /// A fresh nation starts with one Life whose s is the current timeline year, truncated to an
    /// int.
    /// </summary>
    public Nation() {
        lives = new List<Life> { new Life { s = (int)Timeline.year } };
    }

    /// <summary>
    /// Copies the base fields into a live nation and gives the id lists their own copies; b.lives
    /// must not be null, since ConvertAll is called on it and each Life is deep-copied.
    /// </summary>
    public Nation(NationBase b) {
        id = b.id;
        name = b.name;
        destroyed = b.destroyed;
        pos = b.pos;
        gold = b.gold;
        flagId = b.flagId;
        color = b.color;
        startYear = b.startYear;
        endYear = b.endYear;
        killerId = b.killerId;
        originId = b.originId;
        revoltIds = b.revoltIds == null ? null : new(b.revoltIds);
        killedIds = b.killedIds == null ? null : new(b.killedIds);
        combatEfficiency = b.combatEfficiency;
        ceLock = b.ceLock;
        _area = b.area;
        maxArea = b.maxArea;
        aiDisabled = b.aiDisabled;
        stress = b.stress;
        totalWars = b.totalWars;
        lives = b.lives.ConvertAll(l => l.DeepCopy());
        liegeId = b.liegeId;
        puppetIds = b.puppetIds == null ? null : new(b.puppetIds);
        puppetIntegration = b.puppetIntegration;
        isUnion = b.isUnion;
        originalPos = b.originalPos;
        type = b.type;
    }

    /// <summary>
    /// Backing delegates for the two events. Tiles hook OnNationAttack into both through
    /// LandTile.SetupInitialDelegates and AddConquestCB, and leave through RemoveCB.
    /// </summary>
    private Action _nationMove;
    public event Action nationMove {
        add { _nationMove += value; }
        remove { _nationMove -= value; }
    }
    public void NationMove() {
        _nationMove?.Invoke();
    }

    private Action _nationAttack;
    public event Action nationAttack {
        add { _nationAttack += value; }
        remove { _nationAttack -= value; }
    }
    public void NationAttack() {
        _nationAttack?.Invoke();
    }

    /// <summary>
    /// Tiles that answer this nation's attacks. Queued changes reach this list only in
    /// InsertAIPaths, which applies additions before removals.
    /// </summary>
    public List<ILandTileListener> listeners = new List<ILandTileListener>();
    public List<ILandTileListener> toAdd = new List<ILandTileListener>();
    public List<ILandTileListener> toRemove = new List<ILandTileListener>();
    /// <summary>
    /// Set through InsertAIPaths and directly by conquest and truce code; CanSeekAlliance refuses a
    /// nation at war that is raising attacks with 45 or more stress.
    /// </summary>
    public bool raisingAttack;

    public void RegisterListener(ILandTileListener listener) {
        listeners.Add(listener);
    }

    public void UnregisterListener(ILandTileListener listener) {
        listeners.Remove(listener);
    }

    public void RaiseAttack() {
        // Iterates a snapshot, so handlers may change listeners while it runs; only LandTile
        // entries are called.
        foreach (var t in listeners.ToList()) {
            if (t is LandTile tile)
                tile.OnNationAttack();
        }
    }

    public LandTile capital;
    public Alliance alliance;
    public List<War> wars = new();
    public List<LandTile> tiles = new List<LandTile>();
    public List<City> cities = new List<City>();
    public List<Nation> neighbours = new List<Nation>();

    public List<Truce> truces = new List<Truce>();

    public float unityChange;
    /// <summary>
    /// Smoothed value behind goldf; gold holds the integer the rest of the game reads.
    /// </summary>
    public float _goldf;
    public float goldf {
        get => (int)_goldf;
        set {
            // Moves the smoothed value 93% of the way toward the new one: from 100, setting 200
            // stores 193, and the getter then reports 193.
            _goldf += (value - _goldf) * 0.93f;
            // gold changes, and the player's inventory texts refresh, only when the truncated new
            // value differs from gold.
            if ((int)value == gold) return;
            gold = (int)value;
            if (this == GameManager.instance.playerNation)
                if (PlayerInventory.instance != null)
                    lock (PlayerInventory.instance)
                        PlayerInventory.instance.UpdateTexts(true);
        }
    }

    public float integrationTimerMax;
    public float integrationTimer;

    public Color puppetColor;

    /// <summary>
    /// Per-terrain counters kept by AddToTileCount and RemoveFromTileCount; terrains without a
    /// counter, such as grassland or mountains, change nothing.
    /// </summary>
    public int tiles_land;
    public int tiles_forest;
    public int tiles_hills;
    public int tiles_desert;
    public int tiles_tundra;
    public int tiles_crossings;

    public void AddToTileCount(LandTile t) {
        switch (t.type) {
            case Terrain.land:
                tiles_land++;
                break;
            case Terrain.forest:
                tiles_forest++;
                break;
            case Terrain.hills:
                tiles_hills++;
                break;
            case Terrain.desert:
                tiles_desert++;
                break;
            case Terrain.tundra:
                tiles_tundra++;
                break;
            case Terrain.crossing:
                tiles_crossings++;
                break;
            default: break;
        }
    }

    public void RemoveFromTileCount(LandTile t) {
        switch (t.type) {
            case Terrain.land:
                tiles_land--;
                break;
            case Terrain.forest:
                tiles_forest--;
                break;
            case Terrain.hills:
                tiles_hills--;
                break;
            case Terrain.desert:
                tiles_desert--;
                break;
            case Terrain.tundra:
                tiles_tundra--;
                break;
            case Terrain.crossing:
                tiles_crossings--;
                break;
            default: break;
        }
    }

    public void SetOriginalPos(Vector2Int newOriginalPos) {
        originalPos = newOriginalPos;
    }

    public UnityEngine.Texture2D flag;

    public bool largeName;

    /// <summary>
    /// Unions show GetUnionColor, other nations their own colour.
    /// </summary>
    public UnityEngine.Color DisplayColor => isUnion ? GetUnionColor() : color;

    /// <summary>
    /// Copies the leader's puppetColor as it stands, so the leader must be updated first for
    /// members to pick up a new colour.
    /// </summary>
    public void UpdatePuppetColor() {
        if (alliance == null || alliance.leader == this) {
            puppetColor = color;
        } else {
            puppetColor = alliance.leader.puppetColor;
        }
    }

    /// <summary>
    /// For the leader of a unified alliance, own tiles below traversal 5 that border an unowned
    /// tile with traversal 5 or less are re-registered through UpdateCallbacks, but only if unsafe.
    /// </summary>
    public void UpdateColor(Color color) {
        Map.instance.UpdateNationTilesOnMap(this);
        this.color = color;

        if (alliance != null && alliance.leader == this && alliance.unified) {
            foreach (LandTile tile in Map.instance.FindLandTilesWithoutOwner()) {
                if (tile.traversal > 5) continue;
                if (tile.pup?.owner == this && tile.pup?.traversal < 5) tile.pup.UpdateCallbacks(this, true);
                if (tile.pdown?.owner == this && tile.pdown?.traversal < 5) tile.pdown.UpdateCallbacks(this, true);
                if (tile.pleft?.owner == this && tile.pleft?.traversal < 5) tile.pleft.UpdateCallbacks(this, true);
                if (tile.pright?.owner == this && tile.pright?.traversal < 5) tile.pright.UpdateCallbacks(this, true);
            }
        }
    }

    /// <summary>
    /// killerId -1 means not killed, so the age runs to the current year; otherwise it runs to
    /// endYear.
    /// </summary>
    public float GetAge() {
        return killerId == -1 ? Timeline.year - startYear : endYear - startYear;
    }

    public string GetGoldText() {
        return $"{gold:N0}";
    }

    /// <summary>
    /// 1500 gives 1.5k, 2,500,000 gives 2.5m and 2,000,000,000 gives 2.0b. Exactly 1000 keeps the
    /// full grouped number, since each test is strictly greater.
    /// </summary>
    public string GetGoldShort() {
        return gold > 1000 ? gold > 1000000 ? gold > 1000000000 ? $"{gold / 1000000000f:0.0}b" : $"{gold / 1000000f:0.0}m" : $"{gold / 1000f:0.0}k" : $"{gold:N0}";
    }


    public Color GetTextColor() {
        return IsDarkColor() ? Color.white : Color.black;
    }

    public bool IsDarkColor() {
        return color.Lightness() < 127;
    }

    /// <summary>
    /// Uses the contrast text colour, not the nation colour, so the result is the hex code of white
    /// or black.
    /// </summary>
    public string GetHexColor() {
        Color32 color32 = GetTextColor();
        return "#" + ColorUtility.ToHtmlStringRGB(color32);
    }

    /// <summary>
    /// Counts cities marked as capitals; a nation can hold several, and conquest code tests for
    /// counts of 1 and above 1.
    /// </summary>
    public int GetCoreCount() {
        return cities.Where(city => city.isCapital).Count();
    }

    public int GetCityCount() {
        return cities.Count;
    }

    public string GetCEString() {
        return Mathf.RoundToInt(getCE01() * 100f).ToString();
    }

    public Color GetCEColor() {
        return isUnion ? Color.white : Color.Lerp(Color.red, Color.cyan, getCE01());
    }

    /// <summary>
    /// Turns the 0–100 efficiency into a 0–1 fraction; ModifyCE keeps the value inside that range.
    /// </summary>
    public float getCE01() {
        return combatEfficiency / 100f;
    }

    public void RandomizeCE() {
        // Random efficiency from 20 to 70.
        combatEfficiency = Mathf.RoundToInt(Random.Range(.2f, .7f) * 100f);
    }

    public void ModifyCE(int amount) {
        combatEfficiency = Mathf.Clamp(combatEfficiency + amount, 0, 100);
    }

    public override string ToString() {
        lock (tiles)
            return $"{name} (id={id})\nCoreCount: {GetCoreCount()}\nTileCount: {tiles.Count}\nCityCount: {GetCityCount()}\nGoldFromCities: {GoldFromCities()}\nGoldFromLand: {GoldFromLandScaled()}";
    }

    /// <summary>
    /// Scales the cities' summed land value by 1 − 1/tiles: 300 over 4 tiles gives 225, a single
    /// tile gives 0, and no tiles returns 0 before any division.
    /// </summary>
    public int GetNewLandValue() {
        if (tiles.Count == 0)
            return 0;
        int sum = cities.Sum(city => city.landValue);
        return (int)((float)sum * (1f - (1f / tiles.Count)));
    }

    public float PositiveLandIncomeScaled() {
        return GoldFromLandScaled() - GetNewLandValue();
    }

    /// <summary>
    /// Only tiles without a city and with land value above 10 count, each adding a tenth of its
    /// value: a tile at 25 adds 2.5, one at 10 adds nothing.
    /// </summary>
    public float GoldFromLandScaled() {
        lock (tiles) {
            if (tiles == null) return 0f;
            float income = 0f;
            foreach (LandTile tile in tiles) {
                if (tile.city != null) continue;
                if (tile.landValue <= 10) continue;
                income += (tile.landValue / 10f);
            }
            return income;
        }
    }

    public float GoldFromCities() {
        float income = 0f;
        foreach (City city in cities) {
            if (city.tilesWithin == null) continue;
            // Each city with tilesWithin yields 200 + land value if it has buildings, else 100 +
            // land value as a capital, else 40. That is multiplied by Lerp(0, 2, efficiency / 50),
            // which clamps at 2 from efficiency 50. At efficiency 25, a capital with land value 20
            // yields 120.
            income += (city.buildings.Count > 0 ? 200f + city.landValue : (city.isCapital ? 100f + city.landValue : 40f)) * Mathf.Lerp(0.0f, 2f, combatEfficiency / 50f);
        }
        return income;
    }

    public float GoldFromTrade() {
        return 0f;
    }

    /// <summary>
    /// With no capital city left, a random city becomes capital and its first tile the capital
    /// tile. Otherwise, if the capital tile's city lost its capital mark, the first other capital
    /// city is demoted and that city is promoted again. Any fill in progress is cancelled when this
    /// nation is the one being settled.
    /// </summary>
    public void ReturnToOldCapitalIfPossible() {
        if (cities.Count == 0) return;
        if (GetCoreCount() == 0) {
            City chosen = cities.GetRandom();
            chosen.isCapital = true;
            capital = chosen.tilesWithin[0];
            return;
        }
        if (capital != null && capital.city != null && !capital.city.isCapital) {
            foreach (City city in cities) {
                if (city.isCapital && city.tilesWithin[0] != capital) {
                    Map.instance.fillAmount--;
                    if (GetCoreCount() == 1)
                        Events.instance.achievementData.Unlock(Achievement.COME_HOME);
                    city.isCapital = false;
                    Map.instance.GetTile(capital.position).city.isCapital = true;
                    lock (NationManager.instance)
                        if (this == NationManager.instance.settleNation)
                            Map.instance.CancelFill();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Blocked when already allied, a puppet, or linked to puppets in its alliance. Also blocked
    /// while at war with stress of 465 or more (895 unless efficiency is low), or 45 or more while
    /// raising attacks.
    /// </summary>
    public bool CanSeekAlliance() {
        return !IsAllied() && !IsPuppet() && !IsPuppetInAlliance() && !(IsAtWar() && (stress >= (LowCE() ? 465 : 895) || (raisingAttack && stress >= 45)));
    }

    public bool CanGetAlliedTo(Nation b, bool manualAlly = false) {
        if (this == b) return false;
        if (!b.CanSeekAlliance()) return false;
        if (b.IsAlliedTo(this)) return false;
        if (manualAlly) return true;
        if (b.IsWarEnemyOf(this)) return false;
        if (b.IsPuppetOrMasterTo(this)) return false;
        // Random gate that falls with distance: 0.12 / (1 + 4 × d^0.2). At distance 32, 32^0.2 = 2
        // gives 0.12 / 9 ≈ 1.3%; at distance 0 it is 12%.
        if (Random.Range(0f, 1f) >= 0.12f / (1f + (4f * Mathf.Pow(Vector2.Distance(b.pos, pos), 0.2f)))) return false;
        bool hostile = false;
        // Refused if b is at war with any of its own neighbours.
        foreach (var nb in b.neighbours) {
            if (b.IsWarEnemyOf(nb)) hostile = true;
        }
        return !hostile;
    }

    public bool IsAllied() {
        if (alliance == null) return false;
        return (alliance.leader == this || alliance.nations.Contains(this));
    }

    /// <summary>
    /// Judged only by BelongsToAllianceLimited on this nation's alliance.
    /// </summary>
    public bool IsAlliedTo(Nation b) {
        if (alliance == null) return false;
        return alliance.BelongsToAllianceLimited(b, this);
    }

    /// <summary>
    /// True when b belongs to this nation's leader's alliance and is fighting any war.
    /// </summary>
    public bool IsAlliedAndInWarWith(Nation b) {
        if (alliance == null) return false;
        if (alliance.BelongsToLeadersAlliance(b) && b.IsAtWar()) return true;
        return false;
    }

    public bool IsLiege() {
        return puppetIds != null && puppetIds.Count > 0;
    }

    /// <summary>
    /// Unions never count as puppets, whatever their liegeId.
    /// </summary>
    public bool IsPuppet() {
        return liegeId >= 0 && !isUnion;
    }

    public bool IsPuppetInAlliance() {
        if (alliance == null) return false;
        return (alliance.leader == this && alliance.nations.Any(x => x.IsLiege())) || (alliance.nations.Any(x => x != this && x.IsLiege() && x.IsPuppetOf(this)));
    }

    public bool IsPuppetOf(Nation n) {
        if (!IsPuppet()) return false;
        return Events.GetN(liegeId) == n;
    }

    /// <summary>
    /// Nothing counts before the nation manager's safety check has run. The puppets of this
    /// nation's liege, itself included, are gathered with b's puppets, plus the union puppets of
    /// both nations. The result is true when b, or any of those union puppets, is among the
    /// puppets.
    /// </summary>
    public bool IsPuppetOrMasterTo(Nation b) {
        lock (NationManager.instance)
            if (!NationManager.instance.safetyChecked) return false;

        // Shortcut for a nation without a liege facing a b with no puppet list.
        if (!IsPuppet() && b.puppetIds == null) return false;

        List<Nation> unionPuppets = new List<Nation>();
        if (isUnion)
            foreach (Nation nation in Events.allNations)
                if (nation.isUnion && nation.IsPuppetOf(this) && !unionPuppets.Contains(nation))
                    unionPuppets.Add(nation);

        List<Nation> puppets = new List<Nation>();
        if (liegeId != -1)
            foreach (int pId in Events.GetN(liegeId).puppetIds)
                if (!puppets.Contains(Events.GetN(pId))) {
                    puppets.Add(Events.GetN(pId));
                }
        lock (NationManager.instance)
            if (b.isUnion && Events.allNations.Contains(b))
                foreach (Nation nation in Events.allNations)
                    if (nation.isUnion && nation.IsPuppetOf(b) && !unionPuppets.Contains(nation))
                        unionPuppets.Add(nation);
        if (b.puppetIds != null)
            foreach (int id in b.puppetIds)
                if (!puppets.Contains(Events.GetN(id))) {
                    puppets.Add(Events.GetN(id));
                }


        if (puppets.Contains(b)) return true;
        foreach (Nation nation in unionPuppets)
            if (puppets.Contains(nation)) return true;
        return false;
    }

    public bool IsAtWar() {
        return wars.Count > 0;
    }

    /// <summary>
    /// A war counts when its target is b or when it sets the two nations against each other.
    /// </summary>
    public bool IsWarEnemyOf(Nation b) {
        foreach (War w in wars)
            if (w.target == b || w.Opposes(this, b)) return true;
        return false;
    }

    public List<int> GetWarEnemies() {
        List<int> enemies = new List<int>();
        foreach (var war in wars)
            enemies.Add(war.EnemyOf(this).id);
        return enemies;
    }

    /// <summary>
    /// Looks in both nations' lists, since a truce may be recorded on either side; truce receives
    /// the first match or stays null.
    /// </summary>
    public bool HasTruceWith(Nation b, out Truce truce) {
        truce = null;
        if (truces.Any(t => t.GetOther(this) == b)) {
            truce = truces.First(x => x.GetOther(this) == b);
            return true;
        } else if (b.truces.Any(t => t.GetOther(b) == this)) {
            truce = b.truces.First(x => x.GetOther(b) == this);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Moves efficiency a small fraction toward a value 10 points higher (ceLock) or 5 points
    /// higher, clamped to 100, then rounds to an int.
    /// </summary>
    public void IncreaseCE(bool toMax = false) {
        if (ceLock) combatEfficiency = Mathf.RoundToInt(Mathf.Lerp(combatEfficiency, Mathf.Clamp(combatEfficiency + 10, 0, 100), 0.05f));
        else combatEfficiency = Mathf.RoundToInt(Mathf.Lerp(combatEfficiency, Mathf.Clamp(combatEfficiency + 5, 0, 100), 0.034f));
    }

    public void DecreaseCE(bool toMin = false) {
        combatEfficiency = Mathf.RoundToInt(Mathf.Lerp(combatEfficiency, Mathf.Clamp(combatEfficiency - 5, 0, 100), 0.034f));
    }

    /// <summary>
    /// Below 32 is low and above 54 is high; values in between are neither.
    /// </summary>
    public bool LowCE() {
        return combatEfficiency < 32;
    }
    public bool HighCE() {
        return combatEfficiency > 54;
    }
    public void ApplySaveData() {
    }

    /// <summary>
    /// Restores every tile to the full 2 health that ConquestThisTile counts down.
    /// </summary>
    public void ClearTilesHeldAtWar() {
        lock (tiles)
            foreach (var t in tiles) {
                t.health = 2;
            }
    }

    public bool IsInUnion() {
        return alliance != null && alliance.leader != null && alliance.unified;
    }

    public bool IsPuppetOfUnion() {
        return IsPuppetInAlliance();
    }

    /// <summary>
    /// Returns the puppetColor of the first alliance member that is this nation's puppet and has a
    /// different colour; otherwise the nation's own colour.
    /// </summary>
    public Color GetUnionColor() {
        lock (this)
            if (alliance?.nations != null)
                foreach (Nation n in alliance.nations)
                    if (n.puppetIds != null && n.IsPuppetOf(this))
                        if (n.puppetColor != color)
                            return n.puppetColor;
        return color;
    }

    public string GetLoyaltyText() {
        string s = "Loyalty";
        if (isUnion) s = "Centralization";
        return s;
    }

    /// <summary>
    /// Needs the sanity check done, no wars, at least 30 tiles, and no tile holding a capital city
    /// of another nation.
    /// </summary>
    public bool CanCreateCivilWar() {
        if (!NationManager.instance.hasSanityChecked) return false;
        if (wars.Count > 0) return false;
        if (tiles.Count < 30) return false;
        if (tiles.Any(t => t.city != null && t.city.isCapital && t.city.nation != this)) return false;
        Debug.Log($"{name} is being extra patriotic.");
        return true;
    }

    /// <summary>The terrain this entry paints in god mode; Empty for a people.</summary>
    public Terrain Terrain;

    public int territorialRank;
    public int economyRank;
    public float income;

    public bool HasLargeName() {
        return largeName;
    }

    public IEnumerable<LandTile> GetTiles() {
        return tiles;
    }

    public bool IsLivingNation() {
        return !destroyed;
    }

    /// <summary>1 for the living nation with the most land.</summary>
    public void UpdateTerritorialRank(bool recount) {
        if (recount) area = tiles.Count;
        // Rank is 1 plus the number of other living active nations with strictly more area, so
        // ties share a rank: areas 50, 50 and 30 rank 1, 1 and 3.
        territorialRank = 1 + Events.activeNations.Count(n => n != this && n.IsLivingNation() && n.area > area);
    }

    /// <summary>1 for the living nation with the largest income.</summary>
    public void UpdateEconomyRank(bool recount) {
        // A recount stores this nation's city and land income before comparing; other nations are
        // compared on their stored income.
        if (recount) income = GoldFromCities() + GoldFromLandScaled();
        economyRank = 1 + Events.activeNations.Count(n => n != this && n.IsLivingNation() && n.income > income);
    }

    public void IncreaseLandCountBy1() {
        area++;
    }

    public void DecreaseLandCountBy1() {
        area--;
    }

    public void DecreaseCrossingLandCountBy1() {
        tiles_crossings--;
    }

    /// <summary>Applies the queued changes to the tiles that answer this nation's attacks.</summary>
    public void InsertAIPaths(bool raising, bool rebuild) {
        // rebuild clears listeners before the queues apply. Additions skip tiles already present
        // and removals follow, so a tile in both queues ends up removed. Both queues are emptied
        // afterwards.
        raisingAttack = raising;
        if (rebuild) listeners.Clear();
        foreach (var t in toAdd)
            if (!listeners.Contains(t)) listeners.Add(t);
        foreach (var t in toRemove)
            listeners.Remove(t);
        toAdd.Clear();
        toRemove.Clear();
    }

    /// <summary>The tile stops answering this nation's attacks and moves.</summary>
    public void RemoveCB(LandTile tile) {
        // Removing a handler that was never added does nothing in C#.
        nationAttack -= tile.OnNationAttack;
        nationMove -= tile.OnNationAttack;
        listeners.Remove(tile);
    }

    public void RemoveCB(LandTile tile, Func<LandTile, bool> when) {
        if (when(tile)) RemoveCB(tile);
    }

    /// <summary>A conquered tile answers this nation's attacks and moves.</summary>
    public void AddConquestCB(LandTile tile) {
        // Each call adds another subscription to both events, while listeners keeps a single
        // entry.
        nationAttack += tile.OnNationAttack;
        nationMove += tile.OnNationAttack;
        if (!listeners.Contains(tile)) listeners.Add(tile);
    }

    public void AddStartingUnits() {
        foreach (City city in cities) city.AddStartingUnits();
    }

    /// <summary>What this nation is to each other nation, read off the alliances, puppets, wars and truces.</summary>
    public RelationsView relations => new RelationsView(this);

    /// <summary>
    /// Checks run in this order and the first match wins, so an ally also at war reads Ally. Puppet
    /// means other is this nation's puppet; Liege means this nation is other's puppet.
    /// </summary>
    public Relation GetRelationsWith(Nation other) {
        if (other == null) return new Relation("None");
        if (IsAlliedTo(other)) return new Relation("Ally");
        if (other.IsPuppetOf(this)) return new Relation("Puppet");
        if (IsPuppetOf(other)) return new Relation("Liege");
        if (IsWarEnemyOf(other)) return new Relation("Enemy");
        if (HasTruceWith(other, out _)) return new Relation("Truce");
        return new Relation("Neutral");
    }
}

/// <summary>
/// Named relation built by Nation.GetRelationsWith; callers compare relationName against those
/// fixed strings.
/// </summary>
public class Relation {
    public readonly string relationName;

    public Relation(string relationName) {
        this.relationName = relationName;
    }

    /// <summary>At war, or only held back by a truce.</summary>
    public bool isLessThanPassive() {
        return relationName == "Enemy" || relationName == "Truce";
    }
}

/// <summary>
/// Its indexer builds a fresh Relation on every access; nothing is cached.
/// </summary>
public class RelationsView {
    readonly Nation nation;

    public RelationsView(Nation nation) {
        this.nation = nation;
    }

    public Relation this[Nation other] => nation.GetRelationsWith(other);
}
