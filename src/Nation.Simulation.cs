using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// The nation's members that the simulation (Events, NationLogic, OpinionManager) calls. Facts that
/// NationBase or Nation already hold are forwarded to them rather than kept twice.
/// </summary>
public partial class Nation {

    // ---- other names for facts the nation already holds ----
    public string data_displayName { get => name; set => name = value; }
    public bool isDead => destroyed;
    public int cash { get => gold; set => gold = value; }

    public Nation liege {
        // A liegeId of -1 means none. An id that GetN cannot find also reads as no liege.
        get => liegeId < 0 ? null : Events.GetN(liegeId);
        set => liegeId = value == null ? -1 : value.id;
    }

    /// <summary>The puppets, read from and written to puppetIds.</summary>
    public IList<Nation> puppets => new NationIds(() => puppetIds ??= new List<int>());
    /// <summary>
    /// A new NationIds view on every read. Changes through it write to puppetIds.
    /// </summary>
    public IList<Nation> vassals => puppets;

    /// <summary>Who annexed this nation: its killer.</summary>
    public Nation annexor {
        // The same field as the killer: annexing a nation records its killer.
        get => killerId < 0 ? null : Events.GetN(killerId);
        set => killerId = value == null ? -1 : value.id;
    }

    public bool atWar {
        get => IsAtWar();
        // Setting false clears only this nation's own list of wars. Setting true does nothing.
        set { if (!value) wars.Clear(); }
    }

    public List<int> neighbourIds => neighbours.Select(n => n.id).ToList();
    public bool isIndependent => liege == null;
    public City capitalCity => capital?.city;
    public List<City> borderCities => cities.Where(c => c.isBorder).ToList();
    public IEnumerable<War> attackingWars => wars.Where(w => w.attackers.Contains(id));
    /// <summary>
    /// These are indices in activeWars, and they hold only until that list changes.
    /// </summary>
    public IEnumerable<int> attackingWarIds => Enumerable.Range(0, Events.activeWars.Count).Where(i => Events.activeWars[i].attackers.Contains(id));

    // ---- strength ----
    /// <summary>The soldiers the nation can field: its land weighed by its combat efficiency.</summary>
    public int armySize => tiles.Count * combatEfficiency / 50;
    /// <summary>
    /// For example, 100 tiles at combat efficiency 75 give 150 soldiers, and 4 cities make power
    /// 154. The integer division drops remainders: 10 tiles at 49 give 9.
    /// </summary>
    public float power => armySize + cities.Count;
    public int powerScore => Mathf.RoundToInt(power);
    public bool IsStrongerThan(Nation other) => power > other.power;
    /// <summary>
    /// Ties count, so nations of equal top power are all strongest. Dead nations are ignored.
    /// </summary>
    public bool isStrongest => Events.activeNations.All(n => n == this || n.destroyed || n.power <= power);
    public bool isDominant => isStrongest && IsLiege();
    /// <summary>
    /// This climbs to the top liege, so chains of lieges must not loop.
    /// </summary>
    public Nation strongestOverlord => liege == null ? null : liege.strongestOverlord ?? liege;
    /// <summary>This nation rules <paramref name="other"/>, directly or through its puppets.</summary>
    public bool IsSuperiorTo(Nation other) => other.liege != null && (other.liege == this || IsSuperiorTo(other.liege));
    public bool isAlone => neighbours.Count == 0;
    /// <summary>
    /// With no GameManager every nation counts as a bot.
    /// </summary>
    public bool isBot => this != GameManager.instance?.playerNation;

    // ---- the AI's character, drawn when the nation is made ----
    public Personality personality = new Personality();
    public Trait persInitAggro = new Trait(), persDistFear = new Trait(), persDistIn = new Trait(), persInNonlover = new Trait(),
        persLossLike = new Trait(), persLossDislike = new Trait(), persLootCaptured = new Trait(), persMilitaryDescent = new Trait();
    public Mentality mentality = new Mentality();
    public Chances ud = new Chances();
    /// <summary>
    /// Drawn once per nation: x from -10 to 0, y from 0 to 10.
    /// </summary>
    public Vector2 luckDistByPersonality = new Vector2(-Random.Range(0f, 10f), Random.Range(0f, 10f));
    public float loyalistPeopleImportance = Random.Range(-1f, 1f);
    public float exertPower => puppets.Sum(p => p.power);
    public Empire empire = new Empire();

    /// <summary>
    /// Made on first read and kept.
    /// </summary>
    Player _player;
    /// <summary>Who plays the nation: the player or a bot.</summary>
    public Player player => _player ??= new Player(this);

    public int luck {
        get => player.luck;
        set => player.luck = value;
    }
    public bool revolt;
    public float revoltPercentage;
    public float checkFullUnificationTimer;
    public bool debug;
    public List<Nation> debuffInIntegration = new List<Nation>();

    // ---- opinions: OpinionManager holds them ----
    public Action<Nation, float> opinionUpdated;
    /// <summary>
    /// A new view on every read. The values live in OpinionManager.opinions.
    /// </summary>
    public Opinions opinions => new Opinions(this);
    /// <summary>How loyal this nation is to another: its opinion of it.</summary>
    public Opinions allegiance => opinions;

    public void UpdateOpinion(Nation target, float change) {
        // This nation's row is made first so UpdateOpinion finds it. TryAdd leaves an existing row
        // as it is.
        OpinionManager.opinions.TryAdd(this, new Dictionary<Nation, float>());
        OpinionManager.UpdateOpinion(this, target, change);
    }

    /// <summary>A change of opinion that wears off after <paramref name="seconds"/>.</summary>
    public void AddTemporaryPressure(Nation target, float change, int seconds, int fadeSeconds, Vector2 range) {
        float before = opinions[target];
        // Only the clamped change is applied. With before 5, change +10 and range (-10, 8), the
        // opinion becomes 8.
        UpdateOpinion(target, Mathf.Clamp(before + change, range.x, range.y) - before);
        // What OpinionManager actually stored is measured, so only that part is undone later: 3 in
        // that example.
        float applied = opinions[target] - before;
        // The whole change is taken back at once after seconds plus fadeSeconds, even if the
        // opinion changed meanwhile.
        GameManager.instance.DelayAction(() => UpdateOpinion(target, -applied), seconds + fadeSeconds);
    }

    // ---- the AI's view of others ----
    /// <summary>The neighbours it could attack, weakest first.</summary>
    public IEnumerable<Nation> IterateReachable() =>
        neighbours.Where(n => n != this && !n.destroyed).OrderBy(n => n.power);

    /// <summary>Nations it is not allied to that could join it, the best liked first.</summary>
    public IEnumerable<Nation> IterateBestPerceivedUnallied() =>
        Events.activeNations.Where(n => n != this && !n.destroyed && !IsAlliedTo(n) && !IsWarEnemyOf(n) && !IsPuppetOrMasterTo(n))
            .OrderByDescending(n => opinions[n]);

    /// <summary>A war to join on the side of an ally that is at war, or null.</summary>
    public WarAction SupportAlly() {
        if (alliance == null) return null;
        // The first suitable war found is joined, so the order of alliance.nations decides.
        foreach (Nation ally in alliance.nations)
            if (ally != null && ally != this && !ally.destroyed)
                foreach (War war in ally.wars)
                    if (war.EnemyOf(ally) is Nation enemy && enemy != this && !enemy.destroyed && !IsWarEnemyOf(enemy))
                        return new WarAction(this, enemy);
        return null;
    }

    // ---- puppets ----
    /// <summary>The puppet is about to break away.</summary>
    public bool WillSoonDisband(Nation puppet) => puppet.revolt || puppet.allegiance[this] < 0;

    /// <summary>Sets the puppet free.</summary>
    public void Disband(Nation puppet) {
        // The puppet is removed first. Its liege is cleared only if it still points here, so one
        // already taken by another liege keeps it.
        puppets.Remove(puppet);
        if (puppet.liege == this) puppet.liege = null;
        // The release is logged even when the nation was not a puppet here.
        HistoryLogManager.instance?.AddEvent(HistoryLogItem.HistoryLogType.ReleasedPuppet, id, puppet.id);
    }

    /// <summary>The nation loses a city to <paramref name="city"/>'s new owner: it becomes the city's rightful owner.</summary>
    public void LoseCityDialogue(City city) {
        // The loser stays the city's rightful owner, which coveredCities reads.
        city.rightfulOwner = this;
        Logger.Log($"{city.name} now belongs to {name}.", Logger.Category.GameEvents);
    }

    // ---- the record of a nation's deeds, kept for achievements ----
    public bool isAnnexed;
    public List<Nation> annexedNations = new List<Nation>();
    public float annexedPowerScore;
    public List<City> annexedCities = new List<City>();
    public int annexedKlout;
    public List<City> cities_pastEyesOnly = new List<City>();
    public string leader = "";
    public string imageName = "flag_default";
    public string adj = "";
    public List<string> famousRulers = new List<string>();
    public bool isGenocidal;
    public bool isArtificial;
    public bool dieing;
    public bool officiallyDying;
    public bool officiallyKilled;
    public bool autoResign = true;
    public bool iscash = true;
    public bool cashShortage;
    public int art;
    public int vassalsMatchingNumCities;
    public int vassalsGiven;
    public bool removingPuppet;
    public float officialLongestFirstPeak;
    public float slowestWarDays;
    public float fastestWarDays;
    public float closestVictoryPercent;
    public float puppetStartedDuration;
    public float puppetTotalDuration;
    public int liegeWarDefenseCallCounter;
    public List<List<Nation>> defeatedVassals = new List<List<Nation>>();
    public List<Nation> defeatedPuppets = new List<Nation>();
    public List<Nation> proposeUnionAllianceUnion = new List<Nation>();
    public List<Nation> allianceHistory = new List<Nation>();
    public Dictionary<int, Nation> liegesHaveJoinedAllianceStats = new Dictionary<int, Nation>();
    public Dictionary<int, int> ceaseFireDict = new Dictionary<int, int>();
    public List<GameplaySettings.TreasureTrove> treasureTroves = new List<GameplaySettings.TreasureTrove>();
    public Dictionary<int, float>[] longestWarTime = { new Dictionary<int, float>() };
    public int[] longestConcurrentWars = new int[0];
    /// <summary>Gold and art gained in each of the last ten half-years, newest first.</summary>
    public int[] cashRecord = new int[10];
    /// <summary>
    /// Laid out like cashRecord: ten half-years, newest first.
    /// </summary>
    public int[] artRecord = new int[10];

    // ---- the nation's name object on the map ----
    public bool isNationObjectForDisplayOnly;
    public bool displayNationObjectOrAlliance;
    public Alliance myAlliance;
    public Nation friendNationRepresentingAlliance;
    public Nation displayReference;
    public TextMeshProUGUI nameUI;
    public string data_flagName;
    public bool getsSpecialSplit;

    /// <summary>Makes this the display copy of <paramref name="staticNationRef"/> (or a fresh nation with the id).</summary>
    public void Init(int id, bool playable, Nation staticNationRef = null) {
        // Without staticNationRef, only the id and aiDisabled change.
        this.id = id;
        aiDisabled = !playable;
        if (staticNationRef == null) return;
        name = staticNationRef.name;
        color = staticNationRef.color;
        // The flag texture is shared with the reference, not copied.
        flag = staticNationRef.flag;
        if (nameUI != null) nameUI.text = name;
    }
}

/// <summary>A list of nations kept as their ids.</summary>
public class NationIds : IList<Nation> {
    readonly Func<List<int>> ids;

    public NationIds(Func<List<int>> ids) {
        this.ids = ids;
    }

    /// <summary>
    /// ids() is called on each access, so a list created later by the lazy ??= is the one used.
    /// </summary>
    public Nation this[int index] { get => Events.GetN(ids()[index]); set => ids()[index] = value.id; }
    public int Count => ids().Count;
    public bool IsReadOnly => false;
    public void Add(Nation item) => ids().Add(item.id);
    public void Clear() => ids().Clear();
    /// <summary>
    /// A null item gives false instead of throwing.
    /// </summary>
    public bool Contains(Nation item) => item != null && ids().Contains(item.id);
    public void CopyTo(Nation[] array, int arrayIndex) => ids().Select(Events.GetN).ToList().CopyTo(array, arrayIndex);
    /// <summary>
    /// A snapshot, so changing the ids while enumerating does not break the loop.
    /// </summary>
    public IEnumerator<Nation> GetEnumerator() => ids().Select(Events.GetN).ToList().GetEnumerator();
    public int IndexOf(Nation item) => item == null ? -1 : ids().IndexOf(item.id);
    public void Insert(int index, Nation item) => ids().Insert(index, item.id);
    public bool Remove(Nation item) => item != null && ids().Remove(item.id);
    public void RemoveAt(int index) => ids().RemoveAt(index);
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

/// <summary>One nation's opinions of the others, as OpinionManager holds them; no opinion yet reads 0.</summary>
public class Opinions {
    readonly Nation nation;

    public Opinions(Nation nation) {
        this.nation = nation;
    }

    /// <summary>
    /// A missing row or entry reads 0 rather than failing.
    /// </summary>
    public float this[Nation other] =>
        OpinionManager.opinions.TryGetValue(nation, out var row) && row.TryGetValue(other, out float value) ? value : 0f;
}

/// <summary>How strongly a bot leans to a kind of deed, 0 to 1.</summary>
public class Trait {
    public float meanuess = Random.Range(0f, 1f);
}

/// <summary>A bot's ambitions.</summary>
public class Personality {
    public float exertPower = Random.Range(0f, 10f);
    public float conquestUrge = Random.Range(0f, 1f);
    public float peace = Random.Range(0f, 8f);
}

public class Mentality {
    public float warMentality = Random.Range(0f, 1f);
}

public class Empire {
    /// <summary>Puppets leave an alliance with their liege's enemies by themselves.</summary>
    public bool puppetsAutoBreakAlly;
}
