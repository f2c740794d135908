
/// <summary>Two nations that may not fight until endYear.</summary>
public class Truce
{
    public Nation na;
    public Nation nb;
    public float endYear;
    public bool joinWarForDefensiveAlliances;
    public bool breakTruceOnAttack;

    public Truce() { }

    /// <summary>A truce between the nations of ids <paramref name="a"/> and <paramref name="b"/> for <paramref name="years"/> years.</summary>
    public Truce(int a, int b, int years)
    {
        na = Events.GetN(a);
        nb = Events.GetN(b);
        // In Timeline years: a truce from year 1800.5 for 5 years ends at 1805.5.
        endYear = Timeline.year + years;
    }

    /// <summary>
    /// Only na yields nb; any other nation, one outside the truce too, yields na.
    /// </summary>
    public Nation GetOther(Nation nation) => nation == na ? nb : na;

    /// <summary>
    /// Shallow: the copy shares both nations.
    /// </summary>
    public Truce DeepCopy() => (Truce)MemberwiseClone();
}
