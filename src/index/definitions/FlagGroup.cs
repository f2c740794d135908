/*
 * Model for one flag pack: its flag names, combined texture and origin. It also holds edits until
 * SaveToLocal writes them: flags added since the last save, as parallel addedNames and addedFlags,
 * and the names in deletedNames. Only New, Workshop and Favorites groups count as custom; for any
 * other group UnsavedChanges keeps the flag false and GroupDeleted does nothing. The two Action
 * fields let the panel react to those changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

public enum DataSource
{
    Defaults,
    Workshop,
    Favorites,
    New
}
public class FlagGroup
{
    public string groupName;
    public List<string> flagNames;
    public Texture2D groupTexture;
    public DataSource dataSource;
    public bool unsavedChanges;
    public bool savedLocally;
    public List<string> addedNames = new List<string>();
    /// <summary>
    /// Parallel to addedNames by index.
    /// </summary>
    public List<Texture2D> addedFlags = new List<Texture2D>();
    public List<string> deletedNames = new List<string>();

    public Action unsavedChangesStateChanged;
    public Action onGroupDeleted;

    public bool IsCustom()
    {
        return dataSource == DataSource.New || dataSource == DataSource.Workshop || dataSource == DataSource.Favorites;
    }
    public int FlagCount()
    {
        // Treats the texture as square: the square root of the pixel count, divided by 32. A 64×64
        // texture gives 4096, then 64, then 2.
        return (int)Math.Sqrt(groupTexture.GetPixelData<Color32>(0).Select(c => c.ToColor()).ToArray().Length) / 32;
    }
    public void UnsavedChanges(bool newState)
    {
        // Built-in groups never hold unsaved changes, but listeners are still notified.
        if (!IsCustom()) { unsavedChanges = false; unsavedChangesStateChanged?.Invoke(); return; }
        unsavedChanges = newState;
        unsavedChangesStateChanged?.Invoke();
    }
    public void GroupDeleted()
    {
        if (!IsCustom()) return;
        onGroupDeleted?.Invoke();
    }

    public bool HasAtLeast1Flag()
    {
        return flagNames.Count > 0;
    }

    // A flag of the group: its listed picture, or the one added since the last save.
    Texture2D Flag(string name)
    {
        int added = addedNames.IndexOf(name);
        // Throws when the name is neither pending nor in Land.deprecatedFlags.
        return added >= 0 ? addedFlags[added] : Land.deprecatedFlags[name].texture;
    }

    /// <summary>Writes the group, without its deleted flags, to persistentDataPath/FlagPacks and lists it as saved.</summary>
    public void SaveToLocal()
    {
        // Deleted names are dropped before anything is written.
        flagNames.RemoveAll(deletedNames.Contains);
        List<Texture2D> flags = flagNames.Select(Flag).ToList();
        Land.SetPack(groupName, dataSource, groupTexture, flagNames, flags);
        // The file lists the group name and group texture first, then each flag, with every
        // texture stored as a base64 PNG.
        var file = new Land.PackFile
        {
            name = groupName,
            names = flagNames.Prepend(groupName).ToList(),
            flags = flags.Prepend(groupTexture).Select(f => Convert.ToBase64String(f.EncodeToPNG())).ToList()
        };
        Directory.CreateDirectory(Path.GetDirectoryName(Land.CustomPackPath(groupName)));
        File.WriteAllText(Land.CustomPackPath(groupName), JsonConvert.SerializeObject(file));
        // A failed write throws before this point, so the pending lists are cleared only after the
        // file is written.
        addedNames.Clear();
        addedFlags.Clear();
        deletedNames.Clear();
        savedLocally = true;
    }

    /// <summary>A new custom group named <paramref name="name"/> with copies of this group's flags, listed but not saved yet.</summary>
    public FlagGroup CopyAsNewGroup(string name)
    {
        List<string> names = Land.FlagNames(name, flagNames.Count);
        // Each flag and the group picture are copied into new textures, so editing the copy leaves
        // this group's textures as they are.
        List<Texture2D> flags = flagNames.Select(n => { var c = new Texture2D(1, 1) { filterMode = FilterMode.Point }; c.PixelsFromTexture(Flag(n)); return c; }).ToList();
        var picture = new Texture2D(1, 1) { filterMode = FilterMode.Point };
        picture.PixelsFromTexture(groupTexture);
        var copy = new FlagGroup { groupName = name, flagNames = names, groupTexture = picture, dataSource = DataSource.New };
        // The copy starts with no pending edits and savedLocally false, so until it is saved it
        // exists only through Land.SetPack.
        Land.SetPack(name, DataSource.New, copy.groupTexture, names, flags);
        return copy;
    }
}
