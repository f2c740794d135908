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
}
