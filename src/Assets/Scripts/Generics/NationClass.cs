/// <summary>What a saved nation entry is: Main for a playable nation.</summary>
public enum NationClass { Main }
