using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InGameScreensTests
{
    // The game scene with bot nations; the first is the player's, as the setup screen chooses it.
    static Nation[] Game(int nations, int width = 20, int height = 10)
    {
        Nation[] n = Worlds.Generate(nations, width, height);
        GameManager.instance.playerNation = n[0];
        n[0].gold = 1000;
        return n;
    }

    // A click on a nation of the map selects it, as the map's click does; the panel opens, then starts.
    static void Select(Nation nation)
    {
        GameLogic.instance.selectedNation = nation;
        Play.Frames(2);
    }

    static void Press(Button button)
    {
        Assert.True(button.interactable && button.gameObject.activeInHierarchy);
        button.onClick.Invoke();
    }

    [Fact]
    public void F1_TheSelectedNationFillsThePanelAndItsEditsChangeTheNation()
    {
        Nation me = Game(3)[0];
        Select(me);
        NationView view = NationView.instance;
        Assert.True(view.panelObject.activeSelf);
        Assert.Equal(me.name, view.nationName.text);
        Assert.Equal(me.tiles.Count.ToString("N0") + " km²", view.area.text);

        int gold = me.gold, luck = me.luck;
        float revolt = me.revoltPercentage;
        Press(view.goldPlus);
        Press(view.luckMinus);
        Press(view.revoltChancePlus);
        Assert.Equal((gold + 1, luck - 1), (me.gold, me.luck));
        Assert.Equal(revolt + 1, me.revoltPercentage, 3);
        Assert.StartsWith((gold + 1).ToString("N0") + " ", view.gold.text);   // the panel follows at once
        Assert.Equal((luck - 1) + "%", view.luck.text);

        view.goldInput.text = "250";
        Assert.Equal(250, me.gold);
        Select(null);
        Assert.False(view.panelObject.activeSelf);
    }

    [Fact]
    public void F2_AdminActionsAttackLeaveRenameRecolourDieRiseAndRevolt()
    {
        Nation[] n = Game(5);
        Nation target = n[1];
        Select(target);
        NationActionsView actions = NationActionsView.instance;

        Nation foe = n.Skip(2).First(x => Events.instance.NationsCanFight(target, x, true));
        actions._wars_attack.isOn = true;
        actions.PerformOrCancelAction(foe.tiles.First(t => t != foe.capital));   // the next click on the map
        Assert.True(target.IsWarEnemyOf(foe));
        Assert.False(TempManager.instance.canAttackAnyNation);
        Assert.Equal(1000 - TempManager.MANUAL_ACTION_COST, n[0].gold);

        Events.instance.DoAlliance(target, n[0]);
        Press(actions._alliance_leave);
        Assert.Null(target.alliance);

        Press(actions._self_name);
        ModalInputPanel.instance._inputField.text = "Newland";
        Press(ModalInputPanel.instance._confirmButton);
        Assert.Equal("Newland", target.name);

        actions._self_color.isOn = true;
        actions.colorPicker.hueSlider.value = 0.5f;
        Color picked = actions.colorPicker.GetColor();
        actions._self_color.isOn = false;
        Play.Frames(1);
        Assert.Equal((Color32)picked, (Color32)target.color);
        Assert.Equal((Color32)picked, (Color32)Map.instance.mainTexture.GetPixel(target.capital.x, target.capital.y));

        LandTile home = target.capital;
        Press(actions._self_die);
        Play.Frames(30);
        Press(ModalWindowPanel.instance.confirmButton);
        Assert.Equal(2, target.lives.Count);
        Assert.Same(target, home.owner);
        Assert.Contains(target, Events.activeNations);

        Events.instance.DestroyNation(n[3], target);
        Events.instance.DestroyNation(n[4], target);
        Press(actions.turnOnBtn);                     // the power to raise revolts
        actions._self_revolt.isOn = true;
        Press(actions.randomRevoltButton);            // the farthest city breaks away, one of the dead's old capitals
        Nation broke = Events.allNations.Last();
        Assert.Equal(target.id, broke.originId);
        Assert.Contains(broke, Events.activeNations);
        Play.Frames(1);
        RevoltNationRow row = actions.revoltList.GetComponentsInChildren<RevoltNationRow>().Single();
        Nation risen = row.nation;
        Press(row.button);
        Assert.False(risen.destroyed);
        Assert.Same(risen, Map.grid[risen.originalPos.x, risen.originalPos.y].owner);
        Assert.Equal(new[] { broke.id, risen.id }, target.revoltIds);
    }
}
