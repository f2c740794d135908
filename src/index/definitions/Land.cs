using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// The flag packs by name: the default packs of Resources/FlagPacks/packs (tricolour flags given by their band
/// colours) and the custom packs saved under persistentDataPath/FlagPacks. defaultFlags lists the packs by name;
/// deprecatedFlags holds their flags, a pack's first under its name and the others under "name_n", for the
/// painter's lookups, and the flags added since. Applying a flag gives it to the player's nation.
/// </summary>
public static class Land
{
    public const string DEFAULT_PACK = "LE FLAG";

    /// <summary>
    /// The packs are cached per data folder, so a different persistentDataPath reloads everything.
    /// </summary>
    static string loadedFor;
    static Dictionary<string, DefaultFlagPack> packs, flags;
    static Sprite icon;

    /// <summary>
    /// Reading either property loads the packs on first use.
    /// </summary>
    public static Dictionary<string, DefaultFlagPack> defaultFlags { get { LoadIfNeeded(); return packs; } }
    public static Dictionary<string, DefaultFlagPack> deprecatedFlags { get { LoadIfNeeded(); return flags; } }

    /// <summary>A fresh seed for the next random flag.</summary>
    public static int newSeed => Random.Range(0, int.MaxValue);

    public static string CustomPackPath(string name) => Path.Combine(Application.persistentDataPath, "FlagPacks", name + ".json");

    /// <summary>
    /// This is a custom pack's file: the flags are base64 PNG images, in the same order as names.
    /// </summary>
    [Serializable]
    public class PackFile
    {
        public string name;
        public List<string> names;
        public List<string> flags;
    }

    // The packs are read once for each data folder (a game's run).
    static void LoadIfNeeded()
    {
        if (loadedFor == Application.persistentDataPath) return;
        loadedFor = Application.persistentDataPath;
        packs = new Dictionary<string, DefaultFlagPack>();
        flags = new Dictionary<string, DefaultFlagPack>();
        icon = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f)); // its art is not here: a blank placeholder
        foreach (var (name, bands) in JsonConvert.DeserializeObject<Dictionary<string, string[][]>>(Resources.Load<TextAsset>("FlagPacks/packs").text))
        {
            Color[][] colors = bands.Select(flag => flag.Select(hex => hex.HexStringToColor()).ToArray()).ToArray();
            // Only the first three colours of each flag are used, and a flag with fewer than three
            // throws.
            List<Texture2D> textures = colors.Select(c => DefaultFlagPack.Tricolour(c[0], c[1], c[2])).ToList();
            DefaultFlagPack entry = SetPack(name, DataSource.Defaults, textures[0], FlagNames(name, textures.Count), textures);
            // Reflection sets a1, m1, b1 for the first flag, a2, m2, b2 for the second, and so on.
            // A number with no such field makes GetField return null, so SetValue throws.
            for (int i = 0; i < colors.Length; i++)
                foreach (var (band, color) in new[] { ("a", colors[i][0]), ("m", colors[i][1]), ("b", colors[i][2]) })
                    typeof(DefaultFlagPack).GetField(band + (i + 1)).SetValue(entry, color);
        }
        string folder = Path.GetDirectoryName(CustomPackPath(""));
        // With no folder, only the default packs are listed.
        if (!Directory.Exists(folder)) return;
        foreach (string file in Directory.GetFiles(folder, "*.json"))
        {
            var saved = JsonConvert.DeserializeObject<PackFile>(File.ReadAllText(file));
            // Point filtering keeps the small flags' pixels sharp, and LoadImage resizes the 1x1
            // texture to the image.
            List<Texture2D> textures = saved.flags.Select(png => { var t = new Texture2D(1, 1) { filterMode = FilterMode.Point }; t.LoadImage(Convert.FromBase64String(png)); return t; }).ToList();
            // Custom packs load after the defaults, so one named like a default pack replaces it.
            SetPack(saved.name, DataSource.New, textures[0], saved.names, textures);
        }
    }

    /// <summary>
    /// FlagNames("Sun", 3) gives Sun, Sun_1 and Sun_2.
    /// </summary>
    public static List<string> FlagNames(string pack, int count) => Enumerable.Range(0, count).Select(i => i == 0 ? pack : pack + "_" + i).ToList();

    /// <summary>Lists a pack (with <paramref name="groupTexture"/> as its picture) and its flags, in place of what it had
    /// (the flags it keeps keep their place).</summary>
    public static DefaultFlagPack SetPack(string name, DataSource source, Texture2D groupTexture, IList<string> names, IList<Texture2D> textures)
    {
        // This drops the pack's old flags that the new names lack. ToList copies the keys first,
        // because the dictionaries change inside the loop.
        foreach (string key in flags.Keys.Where(k => (k == name || k.StartsWith(name + "_")) && !names.Contains(k)).ToList())
        {
            packs.Remove(key);
            flags.Remove(key);
        }
        DefaultFlagPack Entry(string key, Texture2D texture)
        {
            var entry = ScriptableObject.CreateInstance<DefaultFlagPack>();
            entry.name = key;
            entry.texture = texture;
            entry.icons.Add(icon);
            entry.dataSource = source;
            return flags[key] = entry;
        }
        // The pack's own name maps to the same group-picture entry in both dictionaries.
        DefaultFlagPack pack = packs[name] = Entry(name, groupTexture);
        for (int i = 0; i < names.Count; i++)
            if (names[i] != name) Entry(names[i], textures[i]);
        return pack;
    }

    /// <summary>Gives the player's nation a flag: the one named <paramref name="flag"/>, else the pack's own.</summary>
    public static void ApplyDefaultFlag(string pack = DEFAULT_PACK, string flag = null)
    {
        Nation player = GameManager.instance.playerNation;
        // With no flag name, the pack's own entry is used. An unknown name throws
        // KeyNotFoundException, and without a player nation nothing happens.
        if (player != null) player.SetFlag(deprecatedFlags[flag ?? pack].texture);
    }

    /// <summary>Black text on light backgrounds, white on dark ones.</summary>
    public static Color GetTextColor(Color background) => background.Lightness() > 140f ? Color.black : Color.white;
}
