using System.Linq;

public partial class ModalFlagDefaultFlags
{
    /// <summary>The flag to show in place of <paramref name="name"/>: the next flag of the selected group that is not
    /// deleted (after it, then from the start), or the default flag when none is left.</summary>
    public string GetNewFlagName(string name)
    {
        // The candidates leave out the flag itself and the deleted ones, in the group's order.
        var left = selectedGroup.flagNames.Where(n => n != name && !selectedGroup.deletedNames.Contains(n)).ToList();
        int index = selectedGroup.flagNames.IndexOf(name);
        // Flags A, B, C with B shown and C deleted give A: nothing after B is left, so the first
        // one is taken. A name not in the group gives the first candidate.
        return left.FirstOrDefault(n => selectedGroup.flagNames.IndexOf(n) > index) ?? left.FirstOrDefault() ?? Land.DEFAULT_PACK;
    }

    /// <summary>Lists the selected group's flags whose names hold the search text.</summary>
    public void LoadFlagTogglesForCurrentGroup()
    {
        flagListContent.DestroyAllChildren();
        // The match ignores case: "fr" lists "France".
        foreach (string name in selectedGroup.flagNames)
            if (name.IndexOf(textFilter, System.StringComparison.OrdinalIgnoreCase) >= 0)
                CreateFlagToggle(name);
    }
}
