using System.Collections.Generic;
using System.Linq;

/// <summary>Marks the headquarters (capital tiles) of the player's nation.</summary>
public class HqRadarAbility : MySingleton<HqRadarAbility>
{
    public List<LandTile> GetHqs()
    {
        Nation player = GameManager.instance.playerNation;
        return player == null ? new List<LandTile>() : player.cities.Where(c => c.isCapital).Select(c => c.tile).ToList();
    }
}

/// <summary>How close an ally's capital must be to send reinforcements.</summary>
public static class RaidCargoAbility
{
    public static float RequiredDistance = 10f;
}
