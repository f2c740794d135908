/*
 * Stores every nation's opinion of other nations in a static nested dictionary and broadcasts each
 * change. UpdateOpinion writes a clamped value and raises the static updateOpinion event. The
 * instance's Awake routes that event to the opinionUpdated callbacks of both nations involved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveTor;
using BriveTor.DevTools.UndoRedoSystem;
using BriveTor.ExtensionMethods;
using UnityEngine;

public partial class OpinionManager : MySingleton<OpinionManager>
{
    public static event Action<Nation, Nation, float> updateOpinion;

    public static Dictionary<Nation, Dictionary<Nation, float>> opinions = new();
    public static void UpdateOpinion(Nation nation, Nation opinionTarget, float opinionChange)
    {
        try
        {
            // Rebuilds the inner dictionary from a list copy with the target's entry replaced by
            // the old value plus the change, clamped to Const.opinionRange. For example, old 90
            // and +20 with an upper bound of 100 store 100.
            List<KeyValuePair<Nation, float>> keys = opinions[nation].ToList();
            KeyValuePair<Nation, float> entry = keys.First(kvp => kvp.Key == opinionTarget);
            float oldValue = entry.Value;
            float newValue = Mathf.Clamp(oldValue + opinionChange, Const.opinionRange.x, Const.opinionRange.y);
            entry = new KeyValuePair<Nation, float>(opinionTarget, newValue);
            keys[keys.IndexOf(opinions[nation].ElementAt(opinions[nation].Keys.IndexOf(c => c == opinionTarget)))] = entry;
            opinions[nation] = keys.ToDictionary(pair => pair.Key, pair => pair.Value);
            // Listeners receive the requested change, not the stored value.
            updateOpinion?.Invoke(nation, opinionTarget, opinionChange);
        }
        catch (InvalidOperationException)
        {
            UndoRedo.PerformedAction();
            // Reached when First finds no entry for the target. The raw change is then stored
            // unclamped as the first value. A nation missing from the outer dictionary throws
            // KeyNotFoundException, which this catch does not handle.
            opinions[nation][opinionTarget] = opinionChange;
            updateOpinion?.Invoke(nation, opinionTarget, opinionChange);
        }
    }
    public override void Awake()
    {
        updateOpinion += OnUpdateOpinion;
    }
    public void OnEnable()
    {
        GameController.onRestart += OnPauseManagerRestart;
    }
    public void OnDisable()
    {
        GameController.onRestart -= OnPauseManagerRestart;
    }
    public void OnUpdateOpinion(Nation nation, Nation opinionTarget, float opinionChange)
    {
        nation.opinionUpdated?.Invoke(opinionTarget, opinionChange);
        opinionTarget.opinionUpdated?.Invoke(nation, opinionChange);
    }
    public static float GetOpinion(Nation nation, Nation opinionTarget)
    {
        // Throws KeyNotFoundException when either nation has no entry.
        return opinions[nation][opinionTarget];
    }
}
