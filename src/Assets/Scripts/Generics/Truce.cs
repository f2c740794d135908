
/// <summary>Two nations that may not fight until endYear.</summary>
public class Truce
{
    public Nation na;
    public Nation nb;
    public float endYear;
    public bool joinWarForDefensiveAlliances;
    public bool breakTruceOnAttack;

    public Nation GetOther(Nation nation) => nation == na ? nb : na;
}
