/// <summary>What a saved nation entry is: Main for a playable nation, Special for one kept apart (not counted among the nations).</summary>
public enum NationClass { Main, Special }
