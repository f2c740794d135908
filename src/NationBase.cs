/*
 * Holds the serializable part of a nation: identity, position, gold, colour, lifetime years,
 * combat efficiency, area, puppet links and life records. Nation extends it and copies these
 * fields in its constructor, and DeepCopy builds a snapshot whose lists are new instances.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable] public class NationBase {
    public int id;
    public string name;
    public bool destroyed;
    public Vector2Int pos;
    public Vector2Int originalPos;
    public int gold;
    public int flagId;
    public Color color;
    public float startYear;
    public float endYear;
    /// <summary>
    /// -1 marks a nation nobody has killed; Nation.GetAge then measures up to the current year
    /// instead of endYear.
    /// </summary>
    public int killerId = -1;
    public int originId = -1;
    public List<int> revoltIds;
    public List<int> killedIds;

    /// <summary>
    /// The default of 50 already gives the full doubling factor in Nation.GoldFromCities.
    /// </summary>
    public int combatEfficiency = 50;
    public bool ceLock;

    public int _area;
    public int area { get => _area; set => _area = value; }
    public int maxArea;

    public bool aiDisabled;
    public int stress;
    public int totalWars;

    public List<Life> lives;

    /// <summary>
    /// -1 means no liege, since IsPuppet needs a value of 0 or more.
    /// </summary>
    public int liegeId = -1;
    public List<int> puppetIds;
    public int puppetIntegration;
    public bool isUnion;

    /// <summary>
    /// lives must not be null, since ConvertAll is called on it.
    /// </summary>
    public NationBase DeepCopy() {
        return new NationBase {
            id = id, name = name, destroyed = destroyed,
            pos = pos, area = area, gold = gold,
            flagId = flagId, color = color, startYear = startYear,
            endYear = endYear, killerId = killerId, revoltIds = revoltIds == null ? null : new(revoltIds),
            killedIds = killedIds == null ? null : new(killedIds),
            combatEfficiency = combatEfficiency,
            aiDisabled = aiDisabled, stress = stress, totalWars = totalWars,
            lives = lives.ConvertAll(l => l.DeepCopy()),
            liegeId = liegeId, puppetIds = puppetIds == null ? null : new(puppetIds), puppetIntegration = puppetIntegration,
            originalPos = originalPos, originId = originId, ceLock = ceLock, maxArea = maxArea, isUnion = isUnion, type = type
        };
    }

    public NationClass type;
    /// <summary>The land a scenario generator gave the nation.</summary>
    public List<Vector2Int> landTiles;

    /// <summary>The name in the player's language.</summary>
    public void Translate() {
        name = Localization.Get(name);
    }
}
