/*
 * Keeps a group of nations as a list of nation ids, with a unity score and a flag for whether the
 * group has become a union. Changes are reported to Events.alliances, the history log and
 * EventManager events.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>An Alliance in Nations</summary>
[Serializable]
public partial class Alliance
{
    public string name;
    public List<int> ids = new List<int>();
    public bool unified = false;
    public float unity = 0;
    public bool ne = false;
	/// <summary>
	/// Reading clamps the stored unity into 0–100 and writes it back, and reports 0 while the
	/// alliance holds one nation or none. The setter stores any value unclamped.
	/// </summary>
	public float Unity
	{
		get
		{
            unity = Mathf.Clamp(unity, 0f, 100f);
			if (GetNationCount() <= 1)
			{
				return 0f;
			}
			else
			{
                return unity;
            }
		}
		set
		{
			unity = value;
		}
	}

	public void FormUnion()
    {
        unified = true;
        unity = 10f;
        HistoryLogManager.instance?.AddEvent(HistoryLogItem.HistoryLogType.UnionFormed, name);
        EventManager.Instance.InvokeOnAllianceNameChanged(this);
        EventManager.Instance.InvokeOnAllianceUnityChanged(this);
    }

    public void RemoveFromAlliance(Nation nation)
    {
        ids.Remove(nation.id);
        // A plain alliance is dropped from Events.alliances as soon as any nation leaves. A union
        // is disbanded once fewer than two ids remain, and otherwise is only logged as split.
        if (unified == false)
        {
            Events.alliances.Remove(this);
            HistoryLogManager.instance?.AddEvent(HistoryLogItem.HistoryLogType.AllianceDisband, name, null, null, nation.id);
        }
        else if (ids.Count < 2)
        {
            HistoryLogManager.instance?.AddEvent(HistoryLogItem.HistoryLogType.UnionUnified, name);   // the union is down to one nation
            Disband();
        }
        else HistoryLogManager.instance?.AddEvent(HistoryLogItem.HistoryLogType.UnionSplit, name);
        if (GetNationCount() <= 1)
        {
            unity = 0f;
        }
        EventManager.Instance.InvokeOnAllianceUnityChanged(this);
    }

    public void Disband()
    {
        for (int i = capitalCities.Count - 1; i >= 0; i--)
        {
            var capital = capitalCities[i];
            if (capital.nation == null)
            {
                continue;
            }
            if (ids.Contains(capital.nation.id))
            {
                TerrainChanger.ChangeCity(capital, City.CityType.Political);
            }
        }
        Events.alliances.Remove(this);
        EventManager.Instance.InvokeOnAllianceDissolved();
    }

    public int GetArea()
    {
        int area = 0;
        foreach (Nation nation in Events.activeNations)
        {
            if (nation.destroyed)
            {
                continue;
            }
            if (ids.Contains(nation.id))
            {
                area += nation.tiles.Count;
            }
        }
        return area;
    }

    public Color GetColor()
    {
        return GetNationOfType(NationClass.Main).color;
    }

    public Alliance DeepCopy(){
        Alliance copiedAlliance = new Alliance();
        foreach (var p in this.GetType().GetFields())
        {
            // Reflection copies every public field by value or by reference, so ids is then
            // replaced with a list of its own. Without that, both alliances would share one id
            // list.
            p.SetValue(copiedAlliance, p.GetValue((this)));
        }
        copiedAlliance.ids = new List<int>(ids);
        return copiedAlliance;
    }

    public Color GetTextColor()
    {
        // Alliance colours with an HSV value under 0.5 get white text; lighter ones get black.
        return GetColor().ColorToHSV().v < 0.5f ? Color.white : Color.black;
    }

    public bool HasNation(Nation owner)
    {
        return ids.Contains(owner.id);
    }
}
