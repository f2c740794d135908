using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

public partial class Alliance
{
    public Alliance() { }

    /// <summary>An alliance led by <paramref name="leader"/>.</summary>
    public Alliance(Nation leader, List<Nation> members, bool ne)
    {
        // The leader goes first so it leads.
        ids = new List<int> { leader.id };
        // The leader and any member listed twice are added once.
        ids.AddRange(members.Select(n => n.id).Where(id => !ids.Contains(id)));
        this.ne = ne;
    }

    /// <summary>The nation joins the alliance.</summary>
    public void AddToAlliance(Nation nation)
    {
        // Both ends of the link are set: the id in the list and the nation's alliance.
        ids.AddDistinct(nation.id);
        nation.alliance = this;
    }

    /// <summary>The first member leads.</summary>
    [JsonIgnore] public Nation leader => ids.Count > 0 ? Events.GetN(ids[0]) : null;

    /// <summary>
    /// Resolved from ids on each read into a new list; the other readers skip null and destroyed
    /// entries.
    /// </summary>
    [JsonIgnore] public List<Nation> nations => ids.Select(Events.GetN).ToList();

    /// <summary>Other names for the members: <see cref="allyIds"/> is the list itself, <see cref="allies"/> a copy to read.</summary>
    [JsonIgnore] public List<int> allyIds => ids;
    [JsonIgnore] public List<Nation> allies => nations;
    [JsonIgnore] public string data_displayName => name;
    /// <summary>An alliance reads as its name (the label on the map shows it).</summary>
    public override string ToString() => name;
    /// <summary>The alliance's name on the map.</summary>
    [JsonIgnore] public TMPro.TextMeshProUGUI displayName;

    /// <summary>Names the alliance after its leader, as an alliance or as a union.</summary>
    public void NameAfterLeader(bool asAlliance)
    {
        // The name is drawn from the current leader, so rename after the leader changes.
        name = asAlliance ? RandomNamesV2.Instance.GetAllianceName(leader) : RandomNamesV2.Instance.GetUnionName(leader);
        EventManager.Instance.InvokeOnAllianceNameChanged(this);
    }

    /// <summary>
    /// Every capital in the world, not only the members'.
    /// </summary>
    [JsonIgnore] List<City> capitalCities => Events.allCities.Where(c => c.isCapital).ToList();

    /// <summary>Members still alive.</summary>
    public int GetNationCount() => nations.Count(n => n != null && !n.destroyed);

    /// <summary>
    /// The first member of that class, destroyed members included.
    /// </summary>
    public Nation GetNationOfType(NationClass type) => nations.FirstOrDefault(n => n != null && n.type == type);

    /// <summary>Both nations are members of this alliance.</summary>
    public bool BelongsToAllianceLimited(Nation a, Nation b) => HasNation(a) && HasNation(b);

    /// <summary>The nation is a member of the alliance its leader leads.</summary>
    public bool BelongsToLeadersAlliance(Nation nation) => HasNation(nation);
}
