using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>The setup screen's names for the nation's facts, forwarded to what the nation holds.</summary>
public partial class Nation
{
    public int nationId => id;
    /// <summary>
    /// Setting goes through UpdateColor, like Paint.
    /// </summary>
    public Color backgroundColor { get => color; set => UpdateColor(value); }
    public Color foregroundColor => GetTextColor();
    public float treasury => gold;
    /// <summary>The seat the nation is played from: 0 for the player's nation, -1 for a bot's.</summary>
    public int rank => isBot ? -1 : 0;
    /// <summary>Its diplomatic facts (wars, allies) are its own.</summary>
    public Nation diplomacy => this;
    /// <summary>The leader of its alliance.</summary>
    public Nation ally => alliance?.leader;
    /// <summary>The members of its alliance (itself alone when it has none).</summary>
    public List<Nation> terrNations => alliance == null ? new List<Nation> { this } : alliance.nations;
    public string allianceName
    {
        get => alliance?.name;
        set
        {
            // Only set this when the nation has an alliance. With none, alliance is null here and
            // this line throws.
            alliance.name = value;
            // The name is changed before the event, so listeners read the new one.
            EventManager.Instance.InvokeOnAllianceNameChanged(alliance);
        }
    }
    /// <summary>Cities it holds that are rightfully another's.</summary>
    public List<City> coveredCities => cities.Where(c => c.rightfulOwner != null && c.rightfulOwner != this).ToList();
    /// <summary>The land it holds.</summary>
    public int neutralCounter => tiles.Count;

    public bool HasWars() => IsAtWar();

    /// <summary>It fights a war on the same side as <paramref name="friend"/>.</summary>
    public bool HasFriendlyWars(Nation friend) => wars.Any(w => friend.wars.Contains(w) && !w.Opposes(this, friend));

    /// <summary>A nation with no painted flag shows a plain flag of its colour; one with a painted flag shows that.</summary>
    public void GetFlagTexture(ref Texture2D texture)
    {
        // A painted flag is handed over itself, not copied, so editing the texture edits the flag.
        if (flag != null) { texture = flag; return; }
        // A plain flag is a new texture on every call, and the caller owns it.
        texture = new Texture2D(Utilities.FLAG_WIDTH, Utilities.FLAG_HEIGHT) { filterMode = FilterMode.Point };
        texture.SetPixels(Enumerable.Repeat(color, texture.width * texture.height).ToArray());
        texture.Apply();
    }
}
