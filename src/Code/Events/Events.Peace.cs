using System.Linq;

/// <summary>Peace between two nations, as the setup screen makes it.</summary>
public partial class Events
{
    /// <summary>The wars between <paramref name="a"/> and <paramref name="b"/> end for everyone in them, and the two keep a truce of 8 years.</summary>
    public void MakePeace(Nation a, Nation b)
    {
        // The list is copied first, so wars can be removed from activeWars during the loop.
        foreach (War war in activeWars.Where(w => w.Opposes(a, b)).ToList())
        {
            activeWars.Remove(war);
            foreach (Nation nation in war.GetInvolvedNations())
                nation.wars.Remove(war);
        }
        // Both nations hold the same Truce object.
        var truce = new Truce(a.id, b.id, 8);
        a.truces.Add(truce);
        b.truces.Add(truce);
    }
}
