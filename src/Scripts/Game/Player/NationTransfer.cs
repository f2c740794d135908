using System.Collections.Generic;
using System.Linq;

/// <summary>The old nation-transfer table: living nations, largest first.</summary>
public class NationTransfer : MySingleton<NationTransfer>
{
    public List<Nation> rows = new List<Nation>();

    public void ReinitTable()
    {
        // A new list each call, so an old reference keeps the old order; nations with equal tile
        // counts keep Events' order.
        rows = Events.activeNations.OrderByDescending(n => n.tiles.Count).ToList();
    }
}
