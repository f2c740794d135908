/*
 * Lists the clicked nation's allies, enemies, kills or revolts as clickable rows, chosen by four
 * toggles. Each ListX method gathers historical ids from TempManager.clickedNation and, if its
 * toggle is on, SetupDiplomacyList clears the list and adds one NationLink row per id. With all
 * four toggles off, the list is cleared. Because every build clears first, the last list method
 * run with its toggle on decides the content. Clicking a row closes a fully open ModalWindowPanel
 * and makes that nation the clicked one.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Linq;
using DG.Tweening;

public class NationDiplomacy : MySingleton<NationDiplomacy> {
    [SerializeField] 
    public Toggle alliesTgl;

    [SerializeField] 
    public Toggle enemiesTgl;

    [SerializeField] 
    public Toggle killsTgl;

    [SerializeField]
    public Toggle revoltsTgl;

    [Header("Diplomacy")]
    [SerializeField] 
    public TextMeshProUGUI allies;
    [SerializeField] 
    public TextMeshProUGUI enemies;
    [SerializeField] 
    public TextMeshProUGUI kills;
    [SerializeField] 
    public TextMeshProUGUI revolts;

    [Header("Kingdom List")]
    [SerializeField]
    public Transform kingdomListContent;

    [SerializeField] 
    public GameObject rowPrefab;

    public void Start() {
      GameLogic.instance.onSelectedNationChanged.AddListener(FollowSelection);
    }

    /// <summary>The lists that are on show the newly selected nation's rows, as the nation panel follows the selection.</summary>
    public void FollowSelection(Nation nation) {
      if (nation == null) return;
      // The calls run in this order, so when several toggles are on, the revolts list is the one
      // left showing.
      ListAllies(alliesTgl.isOn); ListEnemies(enemiesTgl.isOn); ListKills(killsTgl.isOn); ListRevolts(revoltsTgl.isOn);
    }

    public void CheckDiplomacyUpdate(Nation nation) {
      // The player sees "SELF". Otherwise a count of 0 or 1 picks the singular key and anything
      // above 1 the plural.
      allies.text = nation == Player.current ? "SELF" : Loc.t(nation.allies.Count > 1 ? "admin allies" : "admin ally");
      enemies.text = nation == Player.current ? "SELF" : Loc.t(nation.enemies.Count > 1 ? "admin enemies" : "admin enemy");
      kills.text = nation == Player.current ? "SELF" : Loc.t(nation.kills.Count > 1 ? "admin_diplo_kills" : "admin_diplo_kill");
      revolts.text = nation == Player.current ? "SELF" : Loc.t(nation.revolts.Count > 1 ? "admin_diplo_revolts" : "admin_diplo_revolt");
    }

    public void ListRevolts(bool isOn) {
      // The revolt list starts with the nation's own id, followed by the ids in its revolts list.
      List<int> revoltIds = new List<int> { TempManager.Instance.clickedNation.historicalNationId };

      revoltIds = revoltIds.Concat(TempManager.Instance.clickedNation.revolts).ToList();

      if (isOn){
        SetupDiplomacyList(revoltIds);
      }

      // Every toggle off empties the list, so switching the last one off leaves nothing stale
      // behind.
      if (alliesTgl.isOn == false && enemiesTgl.isOn == false && killsTgl.isOn == false && revoltsTgl.isOn == false) {
        foreach (Transform child in kingdomListContent) {
          Destroy(child.gameObject);
        }
      }
    }

    public void ListKills(bool isOn) {
      List<int> killIds = new List<int> {};

      foreach (Nation kill in TempManager.Instance.clickedNation.kills) {
        killIds.Add(kill.historicalNationId);
      }

      if (isOn){
        SetupDiplomacyList(killIds);
      }

      if (alliesTgl.isOn == false && enemiesTgl.isOn == false && killsTgl.isOn == false && revoltsTgl.isOn == false) {
        foreach (Transform child in kingdomListContent) {
          Destroy(child.gameObject);
        }
      }
    }

    public void ListEnemies(bool isOn) {
      List<int> enemyIds = new List<int> {};

      foreach (Nation enemy in TempManager.Instance.clickedNation.enemies) {
        enemyIds.Add(enemy.historicalNationId);
      }

      if (isOn){
        SetupDiplomacyList(enemyIds);
      }

      if (alliesTgl.isOn == false && enemiesTgl.isOn == false && killsTgl.isOn == false && revoltsTgl.isOn == false) {
        foreach (Transform child in kingdomListContent) {
          Destroy(child.gameObject);
        }
      }
    }

    public void ListAllies(bool isOn) {
      List<int> allyIds = new List<int> {};

      foreach (Nation ally in TempManager.Instance.clickedNation.allies) {
        allyIds.Add(ally.historicalNationId);
      }

      if (isOn){
        SetupDiplomacyList(allyIds);
      }

      if (alliesTgl.isOn == false && enemiesTgl.isOn == false && killsTgl.isOn == false && revoltsTgl.isOn == false) {
        foreach (Transform child in kingdomListContent) {
          Destroy(child.gameObject);
        }
      }
    }

    public void SetupDiplomacyList(List<int> ids) {
      CheckDiplomacyUpdate(TempManager.Instance.clickedNation);

      foreach (Transform child in kingdomListContent) {
        Destroy(child.gameObject);
      }

      for (int i=0; i<ids.Count; i++) {
        // Copying the id into a local gives each row's click handler its own nation id.
        int nationId = ids[i];
        GameObject row = Instantiate(rowPrefab, kingdomListContent);
        row.GetComponent<NationLink>().SetNation(Events.GetN(nationId), () => {
          // The panel closes only when it is fully open at scale 1, so a window mid-tween is left
          // alone.
          if (ModalWindowPanel.current.isActive && ModalWindowPanel.current.modalWindow.localScale == Vector3.one) {
            ModalWindowPanel.current.Close();
          };
          TempManager.Instance.SetClickedNation(Events.GetN(nationId));
        });
      }
    }

    public void Update(){
      // The object five levels above the content is shown only while ListDisplay's allyToggle is
      // on, so this depends on that hierarchy depth.
      kingdomListContent.parent.parent.parent.parent.parent.gameObject.SetActive(ListDisplay.current.allyToggle.isOn);
    }
}
