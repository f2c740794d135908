/*
 * Fills one war entry: each side's leader name, colors and tooltip with the start date and elapsed
 * time, plus an ally tree per side. Add-ally toggles are hidden when the viewed nation cannot
 * join. While enabled, it listens to PlayerSetup.i.OnLeftClickOverride so that a map click can add
 * a nation to a side. Deleting makes peace between the two side leaders.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SetupWar : MonoBehaviour
{
    [SerializeField] public Image nation1background;
    [SerializeField] public TooltipTrigger nation1tooltip;
    [SerializeField] public TextMeshProUGUI nation1name;
    [SerializeField] public TextMeshProUGUI nation1allies;
    [SerializeField] public Toggle addAlly1;
    [SerializeField] public Image nation2background;
    [SerializeField] public TooltipTrigger nation2tooltip;
    [SerializeField] public TextMeshProUGUI nation2name;
    [SerializeField] public TextMeshProUGUI nation2allies;
    [SerializeField] public Toggle addAlly2;
    [SerializeField] public Button deleteButton;

    /// <summary>
    /// The nation the entry is viewed from. Its allies are left out of the ally trees, and it
    /// decides which add-ally toggles stay visible.
    /// </summary>
    public Nation openedNation;
    public War war;

    public void OnEnable()
    {
        // Paired with OnDisable, so hidden or deleted entries stop reacting to map clicks.
        PlayerSetup.i.OnLeftClickOverride += LeftClickOverrideCheck;
    }

    public void OnDisable()
    {
        PlayerSetup.i.OnLeftClickOverride -= LeftClickOverrideCheck;
    }

    /// <summary>A map click while one of this war's add-ally toggles is on: the clicked nation joins that side.</summary>
    public void LeftClickOverrideCheck(LandTile tile)
    {
        if (!(addAlly1.isOn || addAlly2.isOn) || tile.nation == null || war.GetInvolvedNations().Contains(tile.nation))
            return;
        // addAlly2's state is passed as the side flag. Both toggles are then cleared and the entry
        // rebuilt with the same toggle group.
        Events.AddToSide(war, tile.nation, addAlly2.isOn);
        addAlly1.isOn = addAlly2.isOn = false;
        Initialize(openedNation, war, addAlly1.group);
    }

    public void Initialize(Nation openedNation, War war, ToggleGroup toggleGroup)
    {
        this.openedNation = openedNation;
        this.war = war;

        // Index 0 of each side is treated as that side's leader.
        nation1background.color = war.sides[0][0].backgroundColor;
        nation1background.color = war.sides[0][0].backgroundColor;
        nation1tooltip.content = war.sides[0][0].name;
        nation1name.text = war.sides[0][0].name;
        nation1name.color = war.sides[0][0].foregroundColor;
        nation2background.color = war.sides[1][0].backgroundColor;
        nation2background.color = war.sides[1][0].backgroundColor;
        nation2tooltip.content = war.sides[1][0].name;
        nation2name.text = war.sides[1][0].name;
        nation2name.color = war.sides[1][0].foregroundColor;

        nation1allies.text = "";
        nation1allies.color = war.sides[0][0].backgroundColor;
        nation2allies.text = "";
        nation2allies.color = war.sides[1][0].backgroundColor;

        // Splits the elapsed time by the score units. For example, with scoreMonth 30 and scoreDay
        // 1, an elapsed time of 400 gives 1 year (360), 1 month (30), 10 days and 0 hours.
        float elapsedTime = Timeline.year - war.startTime;
        int years = (int)(elapsedTime / (GameDatabase.i.scoreMonth * 12));
        elapsedTime -= years * GameDatabase.i.scoreMonth * 12;
        int months = (int)(elapsedTime / GameDatabase.i.scoreMonth);
        elapsedTime -= months * GameDatabase.i.scoreMonth;
        int days = (int)(elapsedTime / GameDatabase.i.scoreDay);
        elapsedTime -= days * GameDatabase.i.scoreDay;
        // Hours come from the remainder left after days. Each part prints with at least two
        // digits.
        int hours = (int)(elapsedTime / (GameDatabase.i.scoreHour));

        nation1tooltip.content = $"{war.sides[0][0].name}\nProvoked: {StepManager.i.ConvertDateToString(war.startTime)}\nTime Elapsed: {years:D2}:{months:D2}:{days:D2}:{hours:D2}";
        nation2tooltip.content = $"{war.sides[1][0].name}\nProvoked: {StepManager.i.ConvertDateToString(war.startTime)}\nTime Elapsed: {years:D2}:{months:D2}:{days:D2}:{hours:D2}";

        // Each side member is listed in bold, followed by its allies, with "├ " for an ally and "└
        // " for the last index. Allies are colored with the member's background color. Members are
        // separated by a blank line.
        for (int i = 0; i < war.sides[0].Count; i++)
        {
            nation1allies.text += $"<b>{war.sides[0][i].name}</b>";
            for (int j = 0; j < war.sides[0][i].allies.Count; j++)
            {
                // Allies the viewed nation already has are left out of the tree.
                if (openedNation.diplomacy.allies.Contains(war.sides[0][i].allies[j]))
                    continue;
                nation1allies.text += $"{(j == 0 ? "\n" : "") + (j + 1 >= war.sides[0][i].allies.Count ? "└ " : "├ ")}<color=#{ColorUtility.ToHtmlStringRGB(war.sides[0][i].backgroundColor)}>{war.sides[0][i].allies[j].name}</color>{(j + 1 >= war.sides[0][i].allies.Count ? "" : "\n")}";
            }
            nation1allies.text += $"{(i + 1 >= war.sides[0].Count ? "" : "\n\n")}";
        }
        for (int i = 0; i < war.sides[1].Count; i++)
        {
            nation2allies.text += $"<b>{war.sides[1][i].name}</b>";
            for (int j = 0; j < war.sides[1][i].allies.Count; j++)
            {
                if (openedNation.diplomacy.allies.Contains(war.sides[1][i].allies[j]))
                    continue;
                nation2allies.text += $"{(j == 0 ? "\n" : "") + (j + 1 >= war.sides[1][i].allies.Count ? "└ " : "├ ")}<color=#{ColorUtility.ToHtmlStringRGB(war.sides[1][i].backgroundColor)}>{war.sides[1][i].allies[j].name}</color>{(j + 1 >= war.sides[1][i].allies.Count ? "" : "\n")}";
            }
            nation2allies.text += $"{(i + 1 >= war.sides[1].Count ? "" : "\n\n")}";
        }

        // Sharing one toggle group keeps just one add-ally toggle on across the entries that use
        // it.
        addAlly1.group = toggleGroup;
        addAlly2.group = toggleGroup;

        // These checks only hide toggles. A negative id hides both toggles. Being allied with one
        // side's leader hides that side's toggle. Belonging to or being allied with any member of
        // either side hides both.
        if (openedNation.nationId < 0)
        {
            addAlly1.gameObject.SetActive(false);
            addAlly2.gameObject.SetActive(false);
        }
        if (openedNation.diplomacy.allies.Contains(war.sides[0][0]))
        {
            addAlly1.gameObject.SetActive(false);
        }
        if (openedNation.diplomacy.allies.Contains(war.sides[1][0]))
        {
            addAlly2.gameObject.SetActive(false);
        }
        for (int i = 0; i < war.sides[0].Count; i++)
        {
            if (openedNation == war.sides[0][i] || openedNation.diplomacy.allies.Contains(war.sides[0][i]))
            {
                addAlly1.gameObject.SetActive(false);
                addAlly2.gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < war.sides[1].Count; i++)
        {
            if (openedNation == war.sides[1][i] || openedNation.diplomacy.allies.Contains(war.sides[1][i]))
            {
                addAlly1.gameObject.SetActive(false);
                addAlly2.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// On confirm, makes peace between the two side leaders and hides the entry, which also
    /// unsubscribes its click handler.
    /// </summary>
    public void OnDeletePressed()
    {
        "Are you sure?".AlertCondition(condition: true, alertMessage: "", confirmAction: () => 
        {

            Events.instance.MakePeace(war.sides[0][0], war.sides[1][0]);

            gameObject.SetActive(false);
        });
    }
}
