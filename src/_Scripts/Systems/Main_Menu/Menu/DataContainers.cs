/// <summary>How a chosen map opens: in the editor or to play, and with what on.</summary>
[System.Serializable]
public class DataContainer_ViewCustomMap
{
    public bool InEditorMode, LoadUnlisted, SpawnRiver, DisableAI, EnableAnarchy, LoadMapMode;
}

/// <summary>The diplomacy a save starts with, kept beside it (its "_strategy" file).</summary>
[System.Serializable]
public class DataContainer_Diplomacy
{
    public bool alliances, puppetStates, wars;
}
