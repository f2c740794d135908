using System.Linq;

/// <summary>The setup screen's map tools and its steps on the nations.</summary>
public partial class NationManager
{
    /// <summary>Clicks paint the territory of the tool's nation; with Ctrl held (or the paint modes on) they ally or attack instead.</summary>
    public bool territoryTool, allyTerritoryTool, allyPaintMode, warTerritoryTool, warPaintMode;
    public bool showPuppetNetwork;
    public bool showDiplomacy { get => Settings.diploView; set => Settings.diploView = value; }

    /// <summary>Every puppet of <paramref name="liege"/> is set free.</summary>
    public void ClearAllPuppets(Nation liege)
    {
        // ToList copies the puppets first, as Disband may change the list being walked.
        foreach (Nation puppet in liege.puppets.ToList())
            liege.Disband(puppet);
    }

    /// <summary>The alliance of <paramref name="nation"/> is dissolved and none of its members is allied any more.</summary>
    public void DisbandAlliance(Nation nation)
    {
        // The nation must be in an alliance; a null alliance throws here.
        Alliance alliance = nation.alliance;
        alliance.Disband();
        // Members are read after Disband, and each member's link to the alliance is cleared here.
        foreach (Nation member in alliance.nations)
            member.alliance = null;
    }

    /// <summary>
    /// The cast works on the amount alone: a long past the int range does not fit, and losing 2.9
    /// gold takes 2.
    /// </summary>
    public void ExpandTreasury(Nation nation, long amount) => nation.gold += (int)amount;
    public void LoseTreasury(Nation nation, float amount) => nation.gold -= (int)amount;
}
