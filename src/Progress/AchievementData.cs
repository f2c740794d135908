using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

[Serializable]
public class AchievementData
{
    public bool ironMan = false;
    public List<int> smallIds = new List<int>();
    public int starters = 0;

    public AchievementData DeepCopy()
    {
        var copiedData = new AchievementData();
        foreach (var p in this.GetType().GetFields())
        {
            p.SetValue(copiedData, p.GetValue((this)));
        }
        return copiedData;
    }

    public List<Achievement> unlocked = new List<Achievement>();

    public void Unlock(Achievement achievement)
    {
        if (unlocked.Contains(achievement)) return;
        unlocked.Add(achievement);
        Logger.Log($"Achievement unlocked: {achievement}", Logger.Category.GameEvents);
    }
}
