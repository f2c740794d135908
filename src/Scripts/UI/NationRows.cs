using System;

/// <summary>A row of the nation-select list: a link to its nation that picks it when pressed.</summary>
public class NationRow : NationLink
{
    public void SetData(Nation nation, Action onClick) => SetNation(nation, onClick);
}

/// <summary>A row of the revolt list: a link to a nation that could rise from <see cref="from"/>, picked when pressed.</summary>
public class RevoltNationRow : NationLink
{
    public Nation from;

    public void SetData(Nation candidate, Action<Nation> onPick, Nation from)
    {
        this.from = from;
        SetNation(candidate, () => onPick(candidate));
    }
}

/// <summary>The nation screen's list tabs: the diplomacy lists show while their tab is on.</summary>
public class ListDisplay : MySingleton<ListDisplay>
{
    [UnityEngine.SerializeField] public UnityEngine.UI.Toggle allyToggle;
}
