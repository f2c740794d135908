using UnityEngine;

/// <summary>The interface's passing state shared by the modal windows and the admin's actions on the selected nation.</summary>
public class TempManager : MySingleton<TempManager>
{
    /// <summary>How dark the backdrop behind a modal window gets (1: fully).</summary>
    public float redDarknessModifier = 1f;

    /// <summary>The frame a modal window last opened or closed: the click that did it is not a click on the map.</summary>
    public int modalChangedFrame = -1;

    public void ModalClosed()
    {
        modalChangedFrame = Time.frameCount;
    }

    /// <summary>The gold the player's nation pays for a deed done by hand.</summary>
    public const int MANUAL_ACTION_COST = 10;

    /// <summary>The admin's powers, each armed by its toggle: the next map click attacks; the player may play, colour or raise a revolt in any nation.</summary>
    public bool canAttackAnyNation, canPlayAnyNation, canColorAnyNation, canRevoltAnyNation;
    /// <summary>Attacks are wars to the death; every war is to the death.</summary>
    public bool isAttrition, isDeathsToAll;
    /// <summary>A closed build lists no nations to pick from.</summary>
    public bool closedBuildPlayer;
    /// <summary>The nation being edited and the colour it will take.</summary>
    public Nation savedNation;
    public Color savedColor;

    /// <summary>The nation the player has clicked (GameLogic holds it).</summary>
    public Nation clickedNation
    {
        get => GameLogic.instance.selectedNation;
        set => SetClickedNation(value);
    }

    public void SetClickedNation(Nation nation) => GameLogic.instance.selectedNation = nation;

    /// <summary>In the game scene (the one with a GameLogic) the selection is followed.</summary>
    public void Start()
    {
        if (GameLogic.instance)
            GameLogic.instance.onSelectedNationChanged.AddListener(OpenNationView);
    }

    /// <summary>Whatever selects a nation (a click on the map, a row of a list), the nation panel opens on it, or closes with none.</summary>
    public void OpenNationView(Nation nation)
    {
        NationView view = FindObjectOfType<NationView>(true);
        if (view == null) return;
        if (nation != null) view.gameObject.SetActive(true);
        view.OpenView(nation != null);
    }

    /// <summary>The player's nation can pay for a deed by hand; while only watching the player pays nothing.</summary>
    public bool CanManualAction() => Player.current == null || Player.current.gold >= MANUAL_ACTION_COST;

    public void PayToManualAction()
    {
        if (Player.current == null) return;
        Player.current.gold -= MANUAL_ACTION_COST;
        Player.current.UpdateResource("gold");
    }

    /// <summary>The attacker may fight for the tile: it has an owner that is not the attacker, its enemy or one it may go to war with.</summary>
    public bool CanIAttack(Nation attacker, LandTile tile) =>
        attacker != null && tile.owner != null && tile.owner != attacker &&
        (attacker.IsWarEnemyOf(tile.owner) || Events.instance.NationsCanFight(attacker, tile.owner, true));

    /// <summary>The "turn on" and "turn off" buttons: the powers to raise revolts and colour any nation, paid for when turned on.</summary>
    public void TurnOnActions(bool on)
    {
        if (on)
        {
            if (!CanManualAction()) return;
            PayToManualAction();
        }
        canRevoltAnyNation = canColorAnyNation = on;
    }
}
