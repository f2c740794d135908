/// <summary>How fast game time runs; the slowest speed starts paused.</summary>
public enum TimeScale { SlowestWithPause }

/// <summary>The interface colour theme.</summary>
public enum ColorScheme { Blue }

/// <summary>The name lists random names are drawn from.</summary>
public enum RandomNameCulture { AnyName, CityName, French, FantasyEnglish, Japanese, Latin, German, AmericanInd, Aztec, Human }
