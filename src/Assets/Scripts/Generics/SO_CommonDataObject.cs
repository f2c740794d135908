using UnityEngine;

/// <summary>A map or scenario shipped with the game, in Resources/Official Maps and Official Scenarios; its name is its title.</summary>
public class SO_CommonDataObject : ScriptableObject
{
    public DataType dataType;
    public GameData gameData;
}
