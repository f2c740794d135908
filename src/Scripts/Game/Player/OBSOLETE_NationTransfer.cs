using System.Collections.Generic;
using System.Linq;

/// <summary>The old nation-transfer table: living nations, largest first.</summary>
public class OBSOLETE_NationTransfer : MySingleton<OBSOLETE_NationTransfer>
{
    public List<Nation> rows = new List<Nation>();

    public void RevinitTable()
    {
        rows = Events.activeNations.OrderByDescending(n => n.tiles.Count).ToList();
    }
}
