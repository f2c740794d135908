/*
 * The action panel for the nation in TempManager.clickedNation. It syncs its toggles and buttons
 * with that nation and with TempManager's armed flags, and carries out the actions they start.
 * OnSelectedNationChanged is the refresh path: it runs when the view is shown, when Update sees
 * the panel reappear, and from the diplomacy and revolt listeners hooked in OnEnable. An armed
 * attack completes in PerformOrCancelAction, which Inputs calls on a left click while the toggle
 * is on. Revolt, rename, recolor and Die open other windows and finish their work in callbacks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using System;
using System.Linq;

public class NationActionsView : MySingleton<NationActionsView> {
  [SerializeField]
  public GameObject panelObject;

  [SerializeField]
  public Button turnOnBtn;

  [SerializeField]
  public Button turnOffBtn;
  
  [Header("Action Buttons")]
  [SerializeField]
  public Toggle _wars_attack;

  [SerializeField]
  public Toggle _wars_toDeath;

  [SerializeField]
  public Toggle _wars_peace;

  [SerializeField]
  public Toggle _wars_annex;

  [SerializeField] 
  public Toggle _alliance_ally;

  [SerializeField] 
  public Button _alliance_leave;

  [SerializeField]
  public Toggle _alliance_donate;

  [SerializeField]
  public Toggle nuke;

  [SerializeField] 
  public Toggle _puppet_control;

  [SerializeField]
  public Toggle _puppet_release;

  [SerializeField]
  public Button _self_name;

  [SerializeField]
  public Toggle _self_color;

  [SerializeField]
  public Toggle _self_revolt;

  [SerializeField]
  public Button _self_die;

  [SerializeField]
  public Toggle _self_disableAI;

  [Header("Color Change")]
  [SerializeField] 
  public ColorPicker colorPicker;

  [Header("Revolt Stuff")]
  [SerializeField]
  public GameObject revoltScreen;

  [SerializeField] 
  public Button randomRevoltButton;

  [SerializeField]
  public Transform revoltList;

  [SerializeField] 
  public GameObject rowPrefab;

  [SerializeField] 
  public Image trophy;

  //-------

  public bool expanded;

  /// <summary>
  /// This is read live from TempManager, so every member sees the current click and nothing is
  /// cached here.
  /// </summary>
  public Nation selectedNation
  {
    get => TempManager.Instance.clickedNation;
  }

  /// <summary>
  /// Both flags are false while no nation is selected.
  /// </summary>
  public bool isAllying => selectedNation == null ? false : selectedNation.IsAlignedWith(Player.current);
  public bool isAttacking => selectedNation == null ? false : selectedNation.IsAtWarWith(Player.current);


  public void OnEnable() {	
    Inputs.leftClickWhileToggleOn += PerformOrCancelAction;
    // Listeners attach to whichever nation is selected at the moment the view is enabled.
    selectedNation?.onDiplomacyChanges.AddListener(FollowNationChanges);
    selectedNation?.onRevolt.AddListener(OnSelectedNationChanged);
  }	

  public void OnDisable() {
    Inputs.leftClickWhileToggleOn -= PerformOrCancelAction;
    selectedNation?.onDiplomacyChanges.RemoveListener(FollowNationChanges);
    selectedNation?.onRevolt.RemoveListener(OnSelectedNationChanged);
  }

  public void FollowNationChanges() {
    OnSelectedNationChanged(selectedNation);
  }

  /// <summary>
  /// Only acts when canAttackAnyNation is armed, and the flag is cleared whatever happens, so each
  /// arming allows one click. A land tile that passes CanManualAction and CanIAttack is paid for
  /// and counted toward the achievement. Otherwise an error toast is shown.
  /// </summary>
  public void PerformOrCancelAction(LandTile clickedTile) {
    //do action
    if (TempManager.Instance.canAttackAnyNation) {
      Nation otherNation = clickedTile.owner;
      if (clickedTile.isLand && TempManager.Instance.CanManualAction() && TempManager.Instance.CanIAttack(selectedNation, clickedTile)) {
        TempManager.Instance.PayToManualAction();
        IncrementActionAchievement();

        // isAttacking tests the selected nation against Player.current, not against the tile's
        // owner. While at war with the player it takes the tile; otherwise it starts a war with
        // the owner, with no peace option in attrition mode.
        if (isAttacking) {
          GameManager.Instance.SmallConquerLand(clickedTile);
        } else {
          if (TempManager.Instance.isAttrition) {
            selectedNation.StartWarWithoutPeace(otherNation);
          } else {
            selectedNation.StartWar(otherNation);
          }
        }
      } else {
        ModalAlertPanel.current.Show(Loc.t("toast_conquer_error"), "", true);
      }
      TempManager.Instance.canAttackAnyNation = false;
      CancelManualAction();
    }
  }

  public void IncrementActionAchievement() {
    Loc achievement = new Loc("achievement_attack");
    Events.instance.achievementData.IncrementAchievementLocalized(achievement, 1);
  }

  public void CancelManualAction() {
    TempManager.Instance.canAttackAnyNation = false;
  }

  public void OverallShowView(bool makeViewVisible) {
    gameObject.SetActive(makeViewVisible);

    if (makeViewVisible) {
      OnSelectedNationChanged(selectedNation);
    }
  }

  public void OnSelectedNationChanged(Nation nation) {
    // Events about any nation other than the current selection are ignored.
    if (nation != this?.selectedNation) {
      return;
    }

    // The colour is saved so that Recolor(false) can restore it.
    TempManager.Instance.savedColor = nation.color;
    _self_name.GetComponentInChildren<TextMeshProUGUI>().text = nation.SelectedTransliteratedName;

    _wars_attack.isOn = TempManager.Instance.canAttackAnyNation;

    _wars_toDeath.gameObject.SetActive(false);

    // Control is clickable only for a releasable nation that has no owner, and only while the
    // player is released.
    _puppet_control.interactable = (
      selectedNation.isReleasable &&
      selectedNation.owner == null &&
      Player.current.isReleased
    );

    _puppet_release.gameObject.SetActive(false);

    // With "don_diego" held, the to-death and release controls replace the control toggle.
    if (Events.instance.achievementData.HasAchievement("don_diego")) {
      _wars_toDeath.gameObject.SetActive(true);
      _wars_toDeath.isOn = TempManager.Instance.isDeathsToAll;
      _puppet_release.gameObject.SetActive(true);
      _puppet_control.gameObject.SetActive(false);
    }

    _alliance_ally.isOn = false;
    _alliance_donate.isOn = TempManager.Instance.canPlayAnyNation;
    _self_color.isOn = TempManager.Instance.canColorAnyNation;

    _alliance_ally.gameObject.SetActive(!Events.instance.achievementData.HasAchievement("new_word"));

    //kingpin badge
    if (selectedNation.isKingpinOf.Count == 0 && selectedNation.tiles.Exists((LandTile t) => !selectedNation.isKingpinOf.Contains(t.city))) {
      selectedNation.isKingpinOf.Add(
        selectedNation.GetCapital()
      );
    }

    // True when some tile belongs to a non-capital city centred on another tile. It raises both
    // button prices from 10 to 50 gold.
    bool capitalOnly = selectedNation.tiles.Exists((LandTile t) => t.city != null && t.city.tile != t && t.city.isCapital == false);

    // Lerp with t=1 gives white, which marks an affordable price. For example, with 30 gold and
    // the 50 price, Lerp(yellow, white, 0.5) gives a pale yellow (1, 1, 0.5).
    turnOnBtn.GetComponent<Image>().color = capitalOnly ? 
      (Player.current.realCurrency >= 50 ? Color.Lerp(Color.yellow, Color.white, 1f) : Color.Lerp(Color.yellow, Color.white, 0.5f))
      : (Player.current.realCurrency >= 10 ? Color.Lerp(Color.yellow, Color.white, 1f) : Color.Lerp(Color.yellow, Color.white, 0.5f));
    turnOnBtn.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = (capitalOnly ? ("50 " + Loc.t("admin info_gold")) : ("10 " + Loc.t("admin info_gold"))) + "\n" + Loc.t("turn_on");
    turnOffBtn.GetComponent<Image>().color = capitalOnly ? 
      (Player.current.realCurrency >= 50 ? Color.Lerp(Color.blue, Color.white, 1f) : Color.Lerp(Color.blue, Color.white, 0.5f)) 
      : (Player.current.realCurrency >= 10 ? Color.Lerp(Color.blue, Color.white, 1f) : Color.Lerp(Color.blue, Color.white, 0.5f));
    turnOffBtn.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = (capitalOnly ? ("50 " + Loc.t("admin info_gold")) : ("10 " + Loc.t("admin info_gold"))) + "\n" + Loc.t("turn_off");

    _alliance_donate.isOn = TempManager.Instance.canPlayAnyNation;
    // Clearing the listeners first keeps repeated refreshes from stacking handlers.
    _alliance_donate.onValueChanged.RemoveAllListeners();
    _alliance_donate.onValueChanged.AddListener((on) => {
      TempManager.Instance.canPlayAnyNation = on;
    });

    // The nuke toggle appears only without "new_word" and only for a nation whose definition is
    // named "Poland".
    nuke.gameObject.SetActive(!Events.instance.achievementData.HasAchievement("new_word") && selectedNation.definition != null &&  selectedNation.definition.name == "Poland");

    // revoltReady is captured once per refresh. After each click the toggle is reset to it without
    // notification, so the click only opens or closes the revolt screen.
    bool revoltReady = TempManager.Instance.canRevoltAnyNation && revoltScreen.activeSelf;
    _self_revolt.SetIsOnWithoutNotify(revoltReady);
    _self_revolt.onValueChanged.RemoveAllListeners();
    _self_revolt.onValueChanged.AddListener((isOn) => {
      RevoltButtonClicked(revoltScreen.activeSelf);
      _self_revolt.SetIsOnWithoutNotify(revoltReady);
    });
  }

  /// <summary>A nation played from elsewhere keeps its own AI: its AI toggle is locked.</summary>
  public void SetInteractability(bool remote) {
    _self_disableAI.interactable = !remote;
  }

  public void ExpandActions(bool expand) {
    expanded = expand;
  }

  public void LeaveAlliance() {
    // NationView stops following nation changes while it closes and the alliance ends, then
    // resumes.
    NationView.current.dontListenToNationChanges = true;
    NationView.current.OpenView(false);

    Player.current.StopBeingAlly(selectedNation);
    NationView.current.dontListenToNationChanges = false;
  }

  public void Rename() {
    // The nation is saved because the rename callback runs later, and it renames this nation even
    // if the selection has changed by then.
    TempManager.Instance.savedNation = selectedNation;
    ModalInputPanel.current.Show(Loc.t("admin_rename_title"), Loc.t("admin_rename_description"), selectedNation.name, 1, newName => {
      Nation renamed = TempManager.Instance.savedNation;
      renamed.name = newName;
      renamed.UpdateAfterChange();
      OnSelectedNationChanged(renamed);
    });
  }

  /// <summary>
  /// Turning it on records the current colour, and turning it off writes the recorded colour back.
  /// Either way the clicked nation is repainted with the saved colour.
  /// </summary>
  public void Recolor(bool on) {
    if (on) {
      TempManager.Instance.savedColor = selectedNation.color;
    } else {
      selectedNation.color = TempManager.Instance.savedColor;
    }

    ColoringWindow.current.SetColoringWindow(TempManager.Instance.savedNation);
    TempManager.Instance.clickedNation.Paint(TempManager.Instance.savedColor);
    TempManager.Instance.clickedNation.UpdateAfterChange();
  }

  public void Package(bool isOn) {
    // The picker opens seeded with the clicked nation's current colour.
    colorPicker.gameObject.SetActive(isOn);
    if (isOn) {
      colorPicker.currentNation = TempManager.Instance.clickedNation;
      colorPicker.OverhaulColor(TempManager.Instance.clickedNation.color);
    }
  }

  /// <summary>
  /// The cost is 1 plus a quarter of the capital owner's land cities, plus one more if any city of
  /// the selected nation is not on land. For example, 9 land cities and one sea city give 10, so
  /// the cost is 1 + 10/4 = 3 in integer division.
  /// </summary>
  public void Die() {
    int killableCities = 0;
    foreach(City city in selectedNation.capital.owner.cities) {
      if(city.tile.isLand) {
        killableCities++;
      }
    }

    if (selectedNation.cities.Exists((city) => !city.tile.isLand)) {
      killableCities += 1;
    }


    donatingPopup.current.AssignDonatingNation(selectedNation);
    int cost = 1 + killableCities/4;

    donatingPopup.current.AssignCostToEachMegaCity(cost, 10, () => {
      selectedNation.DieRiseAndFightAgain(true);
      Events.instance.achievementData.IncrementAchievement("nation_released", 1);
    });
  }

  /// <summary>
  /// showView is the revolt screen's current state, so the view and the screen flip to the
  /// opposite. The list is rebuilt with a candidate count of 5. An empty result shows the trophy,
  /// and Update then hides the list.
  /// </summary>
  public void RevoltButtonClicked(bool showView) {
    OverallShowView(!showView);
    revoltScreen.SetActive(!showView);
    
    revoltList.DestroyAllChildren();

    List<Nation> candidatesToRevolt = Nation.GenerateRevoltNationCandidates(selectedNation, 5);
    
    randomRevoltButton.gameObject.SetActive(candidatesToRevolt.Count > 0);
    trophy.gameObject.SetActive(candidatesToRevolt.Count == 0);
    if (candidatesToRevolt.Count > 0) {
      randomRevoltButton.onClick.RemoveAllListeners();
      randomRevoltButton.onClick.AddListener(RandomRevolt);
    }

    foreach (Nation candidate in candidatesToRevolt) {
        GameObject newRow = Instantiate(rowPrefab, revoltList);
        newRow.GetComponent<RevoltNationRow>().SetData(candidate, (_nation) => {
          // This re-reads the clicked nation when the row is clicked, shadowing the property.
          Nation selectedNation = TempManager.Instance.clickedNation;

          selectedNation.StartRevolting(candidate, revoltedNation => {
            Events.instance.achievementData.IncrementAchievement("nation_revolted", 1);
            Events.instance.achievementData.IncrementAchievementLocalized(new Loc("des_liberte"), 1);
            Events.instance.achievementData.IncrementAchievementLocalized(new Loc("it_can_be"), 1);
            CharacterManager.Instance.YouLoseAchievement(revoltedNation);
            if (!CharacterManager.Instance.customNationsCheck) {
              // This achievement counts only when that localised string is not "0".
              if (Loc.t("admin_rename_revolt_status") != "0") {
                Events.instance.achievementData.IncrementAchievementLocalized(
                new Loc("admin_rename_revolt_status"),
                1
                );
              }
            }
            if (Events.instance.achievementData.HasAchievement("united_nations") == false) {
              Events.instance.achievementData.IncrementAchievementLocalized(new Loc("new_order_step_1"), 1);
            }
            else {
              Events.instance.achievementData.IncrementAchievementLocalized(new Loc("new_order_step_3"), 1);
            }

            revoltList.DestroyAllChildren();
            // Passing showView restores the visibility from before the revolt button was pressed.
            OverallShowView(showView); 
          }, ownerNation => ModalNationSelect.current.Show("select", ownerNation, _selectedNation => {
            // A cancelled pick arrives as null, so the new nation gets a null definition, together
            // with the saved colour.
            selectedNation.CreateNewNation(_selectedNation?.definition, TempManager.Instance.savedColor);
          }));
        }, selectedNation);
    }
  }

  public void RandomRevolt() {
    if(TempManager.Instance.canRevoltAnyNation == false) {
      // When revolt is not armed, the donating popup is only asked to close if it and the modal
      // panel are both active.
      if(donatingPopup.current.gameObject.activeSelf && ModalWindowPanel.current.gameObject.activeSelf) {
        donatingPopup.current.TryingTocloseWindow();
      }
    } else {
      selectedNation.ChangeIdeology();
      // revoltScreen passes through UnityEngine.Object's implicit bool, which is true while the
      // object exists.
      OverallShowView(revoltScreen);
      TempManager.Instance.canRevoltAnyNation=false;
    }
  }

  public void Update(){
    if(selectedNation != null) {
      // Refreshing once when the panel reappears catches up on changes made while it was hidden.
      if(panelObject.activeSelf == false) {
        OnSelectedNationChanged(selectedNation);
      }

      panelObject.SetActive(true);
    } else {
      panelObject.SetActive(false);
    }

    if(trophy.gameObject.activeSelf == true) {
      revoltList.gameObject.SetActive(false);
    } else {
      revoltList.gameObject.SetActive(true);
    }

  }
}
