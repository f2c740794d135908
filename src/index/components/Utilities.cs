/// <summary>Flag constants shared by the flag painter and the flag packs.</summary>
public static class Utilities
{
    /// <summary>The text whose colour (ToColor) marks an empty slot in a flag pack's canvas.</summary>
    public const string STRING_FLAG_MARKER = "emptyflagslot";

    /// <summary>The size of one flag, in pixels.</summary>
    public const int FLAG_WIDTH = 24, FLAG_HEIGHT = 16;
}
