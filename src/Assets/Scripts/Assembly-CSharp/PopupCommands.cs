/*
 * Holds the scene's popup assets (war, peace, death, revolt and ally prefabs, a coin prefab, a
 * text popup prefab with its parent container, and fire and smoke objects) and shares one
 * component through a static instance. Its public methods take the nations, tiles, alliances,
 * cities or coordinates that each kind of event concerns.
 */
using UnityEngine;

public class PopupCommands : MonoBehaviour
{
    [SerializeField] public GameObject popupWarPrefab;

    [SerializeField] public GameObject popupPeacePrefab;

    [SerializeField] public GameObject popupDeathPrefab;

    [SerializeField] public GameObject popupRevoltPrefab;

    [SerializeField] public GameObject popupAllyPrefab;

    [SerializeField] public GameObject coinPrefab;

    [SerializeField] public GameObject textPopupPrefab;

    [SerializeField] public Transform textPopupContainer;

    [SerializeField] public GameObject fire;

    [SerializeField] public GameObject smoke;

    /// <summary>
    /// Public and static, so every caller shares one reference. Instance below reads and writes
    /// this same field, so a value set through either is seen through both.
    /// </summary>
    public static PopupCommands instance;

    public static PopupCommands Instance
    {
        get => instance;
        set => instance = value;
    }

    public void Awake()
    {
    }

    public void Smoke(LandTile tile)
    {
    }

    public void Fire(LandTile tile)
    {
    }

    public void WarSprite(Nation attacker, Nation target)
    {
    }

    public void PeaceSprite(Nation n)
    {
    }

    public void DeathSprite(Nation n)
    {
    }

    public void RevoltSprite(Nation n)
    {
    }

    public void AllySprite(Nation n)
    {
    }

    public void MoneySprite(Nation a, Nation b)
    {
    }

    public void WarText(Nation attacker, Nation target)
    {
    }

    public void PeaceText(Nation attacker, Nation target)
    {
    }

    public void RevoltText(Nation target, Nation revolt)
    {
    }

    public void DeathText(Nation killer, Nation killed)
    {
    }

    public void DeathTextManual(Nation a)
    {
    }

    public void AllyCreationText(Nation a, Nation b)
    {
    }

    public void AllyJoinText(Nation a)
    {
    }

    public void AllyLeaveText(Nation a)
    {
    }

    public void AllianceDisbandedText(Alliance a)
    {
    }

    public void UnionFormed(string oldName, Alliance unifiedAlliance)
    {
    }

    public void UnionSplit(Nation n, Alliance alliance, Alliance oldAlliance)
    {
    }

    public void UnionUnified(Nation unified)
    {
    }

    public void UniteText(Nation nationToGain, Nation nationToGo)
    {
    }

    public void CorePurchaseText(int coreX, int coreY, Nation a, int value)
    {
    }

    public void WarSupportText(Nation a, Nation b, float value)
    {
    }

    public void NewPuppetText(Nation master, Nation puppet)
    {
    }

    public void ReleasePuppetText(Nation master, Nation puppet)
    {
    }

    public void SeizeTerritoryText(Nation master, Nation puppet, City city)
    {
    }

    public void PuppetWarText(Nation puppet, Nation master)
    {
    }

    /// <summary>
    /// Takes a colour, an integer 2D position, a text key and, through params, any number of
    /// further values, so callers may pass none or several after the key.
    /// </summary>
    public void CreateTextPopup(Color color, Vector2Int basePos, string text_key, params object[] parameters)
    {
    }
}
