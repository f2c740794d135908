using System;
using System.Collections.Generic;
using System.Linq;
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
        return (int)Math.Sqrt(groupTexture.GetPixelData<Color32>(0).Select(c => ((Color32)c).ToColor()).ToArray().Length) / 32;
    }
    public void UnsavedChanges(bool newState)
    {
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
}
