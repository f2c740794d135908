using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The nation's members that the in-game screens (nation panel, admin actions, diplomacy, map labels) read
/// and call. Facts the nation already holds are forwarded to them; its deeds go through Events.
/// </summary>
public partial class Nation {

    // ---- other names for facts the nation already holds ----
    public bool active => !destroyed;
    public bool isActive => !destroyed;
    public bool isDestroyed => destroyed;
    public Nation me => this;
    public Nation owner => liege;
    /// <summary>The nation's saved description, which a revolt can be made from.</summary>
    public NationBase definition => this;
    public int historicalNationId => id;
    public string demonym => name;
    public string SelectedTransliteratedName => name;
    public string providersString => name;
    public int landArea => tiles.Count;
    public float effectiveness => combatEfficiency / 50f;
    public bool debuffIsCrushing => player.isCrushing;
    public bool isOverlord => IsLiege();
    public bool isUnclaimed => tiles.Count == 0;
    public bool isReleasable => !destroyed && liege == null;
    public float allocatedProportion => GoldFromTrade();
    public int proportionOfIntegratedPuppets => puppetIntegration;
    public List<City> isKingpinOf = new List<City>();
    public bool preventRenamingInGame;

    /// <summary>
    /// A killerId below 0 means no killer. Otherwise this is a one-item list, and that item is null
    /// when GetN cannot find the id.
    /// </summary>
    public List<Nation> killedBy => killerId < 0 ? new List<Nation>() : new List<Nation> { Events.GetN(killerId) };
    /// <summary>
    /// The killer's colour as six hex digits with no '#', so pure red gives "FF0000". It is empty
    /// when there is no killer.
    /// </summary>
    public string killedByString => killerId < 0 ? "" : ColorUtility.ToHtmlStringRGB(Events.GetN(killerId).color);
    /// <summary>
    /// This is null, not empty, when there is no origin, unlike killedByString.
    /// </summary>
    public string originString => originId < 0 ? null : ColorUtility.ToHtmlStringRGB(Events.GetN(originId).color);
    /// <summary>
    /// A null killedIds reads as no kills. Ids that GetN cannot find become null entries.
    /// </summary>
    public List<Nation> kills => (killedIds ?? new List<int>()).Select(Events.GetN).ToList();
    /// <summary>
    /// The first read stores an empty list in revoltIds, so anything added through this list is
    /// kept.
    /// </summary>
    public List<int> revolts => revoltIds ??= new List<int>();
    /// <summary>
    /// A fresh list on every read, without this nation, null members or dead members. Editing it
    /// does not change the alliance.
    /// </summary>
    public List<Nation> allies => alliance == null ? new List<Nation>() : alliance.nations.Where(n => n != null && n != this && !n.destroyed).ToList();
    public List<Nation> nationsAlliedWith => allies;
    /// <summary>
    /// The ids are made distinct before the lookup, so a nation fought in two wars appears once.
    /// </summary>
    public List<Nation> enemies => GetWarEnemies().Distinct().Select(Events.GetN).ToList();
    public List<Nation> providers => player.loyalties.IterateAll().Select(l => l.provider).ToList();

    /// <summary>The share, in percent, of the nation's cities that its puppets once held.</summary>
    public int proportionOfSeizedPuppets => cities.Count == 0 ? 0 :
        cities.Count(c => puppets.Any(p => p != null && p.cities_pastEyesOnly.Contains(c))) * 100 / cities.Count;

    public bool IsAlignedWith(Nation other) => other != null && IsAlliedTo(other);
    public bool IsAtWarWith(Nation other) => other != null && IsWarEnemyOf(other);
    public City GetCapital() => capital?.city;
    public void Paint(Color newColor) => UpdateColor(newColor);
    public bool IsEmpty() => tiles.Count == 0;

    /// <summary>The alliance's unity is low: under a half (level 1) or a quarter (level 2) of its most.</summary>
    public bool countAllianceUnityWarnings(int level) => alliance != null && alliance.unity < Const.MAX_ALLIANCE_UNITY * (3 - level) / 4f;

    /// <summary>The alliance's unity is high: three quarters (level 1) or all (level 2) of its most.</summary>
    public bool countAllianceUnityIncentive(int level) => alliance != null && alliance.unity >= Const.MAX_ALLIANCE_UNITY * (2 + level) / 4f;

    /// <summary>
    /// A center chosen in god mode. It is ignored once the tile changes hands.
    /// </summary>
    LandTile centerSet;

    /// <summary>The nation's tile nearest the middle of its land, unless god mode set one.</summary>
    public LandTile center {
        set => centerSet = value;
        get {
            // A chosen center holds only while this nation still owns that tile; otherwise it is
            // worked out again.
            if (centerSet != null && centerSet.owner == this) return centerSet;
            // With no land the capital tile is used, and it may be null.
            if (tiles.Count == 0) return capital;
            Vector2 middle = new Vector2((float)tiles.Average(t => t.x), (float)tiles.Average(t => t.y));
            // OrderBy keeps the tiles' order on ties, so of two tiles equally near the middle the
            // earlier one in tiles wins.
            return tiles.OrderBy(t => ((Vector2)t.position - middle).sqrMagnitude).First();
        }
    }

    /// <summary>The nation with the most land (among the living unless <paramref name="includeDead"/>).</summary>
    public static Nation GetHighestProvinceCount(bool includeDead) =>
        (includeDead ? Events.allNations : Events.activeNations).OrderByDescending(n => n.tiles.Count).FirstOrDefault();

    // ---- what the screens follow ----
    public UnityEvent onDiplomacyChanges = new UnityEvent();
    public UnityEvent<Nation> onRevolt = new UnityEvent<Nation>();
    public event Action<string> OnUpdateResource;
    public event Action allegianceChanged, OnLosePrimaryCity, OnTransferCity, OnSurrender, OnConquest, OnConquer,
        OnPuppetIntegrated, OnPuppetGifted, OnPuppetSeized;

    /// <summary>Tells the screens that one of the nation's resources changed.</summary>
    public void UpdateResource(string resource) => OnUpdateResource?.Invoke(resource);

    /// <summary>The map and the screens show the nation's changed name, colour or land.</summary>
    public void UpdateAfterChange() {
        // The map is repainted before the screens hear of the "color" change, so they read the new
        // look.
        Map.instance.UpdateNationTilesOnMap(this);
        UpdateResource("color");
    }

    /// <summary>The nation is free of its liege.</summary>
    public void RemoveLiege() {
        // Disband clears liege only when it still points to the liege. allegianceChanged fires
        // even with no liege.
        liege?.Disband(this);
        allegianceChanged?.Invoke();
    }

    // ---- wars started by hand ----
    public void StartWar(Nation target) {
        // The screens are told whether or not TryWar began a war.
        Events.instance.TryWar(this, target, true);
        onDiplomacyChanges.Invoke();
    }

    /// <summary>A war to the death: no side may sue for peace.</summary>
    public void StartWarWithoutPeace(Nation target) {
        Events.instance.TryWar(this, target, true, true);
        onDiplomacyChanges.Invoke();
    }

    // ---- death, rising and revolts ----
    /// <summary>The nation dies, its land left free; when <paramref name="riseAgain"/> it rises at once in a new life from its old capital.</summary>
    public void DieRiseAndFightAgain(bool riseAgain) {
        // The capital is read before DestroyNation, so the nation rises where it stood. It rises
        // against whoever then owns that tile, which may be no one.
        LandTile home = capital;
        Events.instance.DestroyNation(this);
        if (riseAgain && home != null)
            Events.instance.Rise(this, home, home.owner);
    }

    /// <summary>Up to <paramref name="count"/> dead nations that could rise again on <paramref name="nation"/>'s land: those whose first capital it holds, the latest dead first.</summary>
    public static List<Nation> GenerateRevoltNationCandidates(Nation nation, int count) =>
        Events.allNations.Where(n => n.destroyed && n != nation && Map.grid[n.originalPos.x, n.originalPos.y]?.owner == nation)
            .OrderByDescending(n => n.endYear).Take(count).ToList();

    /// <summary>
    /// <paramref name="candidate"/> rises against this nation from its first capital, then <paramref name="onRevolted"/> is told.
    /// A candidate that cannot rise here asks the player through <paramref name="chooseNation"/> which nation to make instead.
    /// </summary>
    public void StartRevolting(Nation candidate, Action<Nation> onRevolted, Action<Nation> chooseNation) {
        // originPos must lie inside Map.grid. An empty cell gives a null tile, which fails the
        // check below.
        LandTile home = Map.grid[candidate.originalPos.x, candidate.originalPos.y];
        // A living candidate, or one whose first capital this nation no longer holds, goes to
        // chooseNation, and onRevolted is not called.
        if (!candidate.destroyed || home?.owner != this) {
            chooseNation(this);
            return;
        }
        Events.instance.Rise(candidate, home, this);
        onRevolted(candidate);
    }

    /// <summary>A new nation (named after <paramref name="template"/>, or at random) breaks away with the land of this nation's city farthest from its capital.</summary>
    public Nation CreateNewNation(NationBase template, Color newColor) {
        // Squared distance orders the cities the same as distance without square roots. The
        // capital's own city is never chosen.
        City city = cities.Where(c => c.tile != capital).OrderByDescending(c => (c.tile.position - capital.position).sqrMagnitude).FirstOrDefault();
        // With no other city, the farthest plain tile that is not the capital is taken.
        LandTile home = city?.tile ?? tiles.Where(t => t != capital).OrderByDescending(t => (t.position - capital.position).sqrMagnitude).FirstOrDefault();
        // A nation holding only its capital tile yields null, and nothing breaks away.
        if (home == null) return null;
        string newName = template?.name ?? RandomNamesV2.Instance.GenerateAnyNationName(out _);
        return Events.instance.Revolt(this, newName, newColor, home);
    }

    /// <summary>The nation's people turn on it: a new nation of a random colour breaks away.</summary>
    public void ChangeIdeology() => CreateNewNation(null, Color.HSVToRGB(UnityEngine.Random.value, 0.7f, 0.85f));
}

/// <summary>
/// What the screens read of the player through Player.current, the player's nation. While the player only watches
/// (no nation) the player has no gold and answers to no one.
/// </summary>
public static class PlayerFacts {
    /// <summary>
    /// While the player only watches, the receiver is null. Every member here allows for that.
    /// </summary>
    extension(Nation player) {
        public int realCurrency => player?.gold ?? 0;
        // A watching player counts as released.
        public bool isReleased => player == null || player.liege == null;
        /// <summary>The nation at the top of the player's chain of lieges; none for an independent one.</summary>
        public Nation hegemony => player?.strongestOverlord;
    }

    /// <summary>At the player's word <paramref name="other"/> leaves its alliance.</summary>
    public static void StopBeingAlly(this Nation player, Nation other) {
        // Only other leaves, and only other's screens are told.
        Events.instance.ManualBreakAlly(other);
        other.onDiplomacyChanges.Invoke();
    }
}
