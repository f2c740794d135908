using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

public partial class Alliance
{
    public Alliance() { }

    /// <summary>An alliance led by <paramref name="leader"/>.</summary>
    public Alliance(Nation leader, List<Nation> members, bool ne)
    {
        ids = new List<int> { leader.id };
        ids.AddRange(members.Select(n => n.id).Where(id => !ids.Contains(id)));
        this.ne = ne;
    }

    /// <summary>The first member leads.</summary>
    [JsonIgnore] public Nation leader => ids.Count > 0 ? Events.GetN(ids[0]) : null;

    [JsonIgnore] public List<Nation> nations => ids.Select(Events.GetN).ToList();

    [JsonIgnore] List<City> capitalCities => Events.allCities.Where(c => c.isCapital).ToList();

    /// <summary>Members still alive.</summary>
    public int GetNationCount() => nations.Count(n => n != null && !n.destroyed);

    public Nation GetNationOfType(NationClass type) => nations.FirstOrDefault(n => n.type == type);

    /// <summary>Both nations are members of this alliance.</summary>
    public bool BelongsToAllianceLimited(Nation a, Nation b) => HasNation(a) && HasNation(b);

    /// <summary>The nation is a member of the alliance its leader leads.</summary>
    public bool BelongsToLeadersAlliance(Nation nation) => HasNation(nation);
}
