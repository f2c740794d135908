/// <summary>Told when the nation it listens to attacks.</summary>
public interface ILandTileListener
{
    /// <summary>
    /// Takes no argument, so a listener must already know which nation it watches.
    /// </summary>
    void OnNationAttack();
}
