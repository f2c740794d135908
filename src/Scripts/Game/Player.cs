using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>Who plays a nation.</summary>
public enum Who { Local, External, Remote, Bot }

public enum LoyaltyType { Puppetry }

/// <summary>A tie that binds a nation to a <see cref="provider"/>.</summary>
public class Loyalty {
    public LoyaltyType type;
    public Nation provider;
}

/// <summary>The ties a nation has: its liege, if any.</summary>
public class Loyalties {
    readonly Nation nation;

    public Loyalties(Nation nation) {
        this.nation = nation;
    }

    public IEnumerable<Loyalty> IterateAll() {
        if (nation.liege != null) yield return new Loyalty { type = LoyaltyType.Puppetry, provider = nation.liege };
    }
}

/// <summary>
/// The one who plays a nation: the player's nation is played locally, every other one by a bot.
/// Its deeds go through Events, which holds the world's wars and alliances.
/// </summary>
public class Player {
    public readonly Nation nation;

    public Player(Nation nation) {
        this.nation = nation;
    }

    /// <summary>The player's nation (GameManager holds it); null while only watching.</summary>
    public static Nation current => GameManager.instance?.playerNation;

    public Who who => nation == GameManager.instance?.playerNation ? Who.Local : Who.Bot;
    public string name => nation.name;
    public float power => nation.power;
    public List<City> cores => nation.cities.Where(c => c.isCapital).ToList();
    public Loyalties loyalties => new Loyalties(nation);
    public List<Nation> hasEnhancedDefenseTo = new List<Nation>();
    /// <summary>While true the nation holds its armies back.</summary>
    public bool isCrushing;
    public string lastIntegrated;

    int _luck;
    public event Action<Nation> luckChanged;
    public int luck {
        get => _luck;
        set {
            _luck = Mathf.Max(value, Const.MIN_LUCK);
            luckChanged?.Invoke(nation);
        }
    }

    public float CheckLuck() => luck;

    // ---- edits made from the nation panel; the panel follows them ----
    /// <summary>The nation's armies are held to its culture: its combat efficiency stays where it is.</summary>
    public bool cultureEnforcementLocked {
        get => nation.ceLock;
        set => nation.ceLock = value;
    }

    public void ModifySelectedGold(int amount) => SetSelectedGold(nation.gold + amount);

    public void SetSelectedGold(int amount) {
        nation.gold = amount;
        nation.UpdateResource("gold");
    }

    public void ModifyLuck(int amount) {
        luck += amount;
        nation.UpdateResource("luck");
    }

    /// <summary>Moves the chance of revolt, 0 to 100 percent (a bot works its own out again each frame).</summary>
    public void ModifyRevoltChance(int amount) {
        nation.revoltPercentage = Mathf.Clamp(nation.revoltPercentage + amount, 0f, 100f);
        nation.UpdateResource("revolt");
    }

    public void RemoveLiege(Nation puppet) => puppet.RemoveLiege();

    public void Gift(Nation puppet) {
        if (puppet != null) nation.Disband(puppet);
    }

    /// <summary>The alliance is made when the other nation may be allied (Nation.CanGetAlliedTo).</summary>
    public void MakeAlliance(Nation other) {
        if (nation.CanGetAlliedTo(other)) Events.instance.DoAlliance(nation, other);
    }

    /// <summary>The alliance the nation leads becomes a union.</summary>
    public void TryUnion() {
        if (nation.alliance != null && nation.alliance.leader == nation && !nation.alliance.unified && nation.alliance.GetNationCount() > 1)
            nation.alliance.FormUnion();
    }

    /// <summary>Makes the city one of the nation's cores.</summary>
    public void TryCore(City city) {
        if (city != null) city.isCapital = true;
    }

    /// <summary>
    /// Sends <paramref name="troops"/> from <paramref name="source"/> against <paramref name="target"/>: each takes one
    /// tile of the target's nation on the border, the nearest to the target city first.
    /// </summary>
    public void TransferTroopsForcibly(City source, City target, int troops) {
        Nation enemy = target.nation;
        if (enemy == null || enemy == nation) return;
        List<LandTile> front = Map.instance.FindNeighbouringLandTilesWithoutOwner(nation)
            .Where(t => t.owner == enemy)
            .OrderBy(t => (t.position - target.tile.position).sqrMagnitude).Take(troops).ToList();
        foreach (LandTile tile in front)
            tile.AttemptToTakeTile(nation);
        if (front.Count > 0) nation.NationAttack();
    }

    /// <summary>The puppet's cities and land become the nation's.</summary>
    public void Integrate(Nation puppet) {
        if (puppet.liege != nation) return;
        while (puppet.cities.Count > 0 && !puppet.destroyed)
            Events.instance.ManualAnnex(nation, puppet);
        if (!puppet.destroyed) Events.instance.NaturalAnnex(nation, puppet);
    }
}

/// <summary>A war a nation is ready to start.</summary>
public class WarAction {
    public readonly Nation attacker, target;

    public WarAction(Nation attacker, Nation target) {
        this.attacker = attacker;
        this.target = target;
    }

    public void War() => Events.instance.TryWar(attacker, target);
}
