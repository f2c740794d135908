/*
 * A clickable nation label. SetNation stores the nation and click action, and UpdateInfo, run on
 * enable and every frame, draws the name, icon and colours from the nation. A null nation leaves
 * the label as it was.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class NationLink : MonoBehaviour {

  public bool showCrown = false;
  public bool showSkull = false;
  public bool changeColor = true;
  public bool blackIfDestroyed = true;

  public bool keepUpdated = false;

  [SerializeField] 
  public Sprite dukedomCrown;

  [SerializeField] 
  public Sprite kingdomCrown;

  [SerializeField] 
  public Sprite empireCrown;

  [SerializeField] 
  public Sprite skull;

  [SerializeField] 
  public Image icon;

  [SerializeField] 
  public Image background;

  [SerializeField]
  public TextMeshProUGUI text;

  [SerializeField] 
  public Button button;

  public Nation nation;


  public Action onClickAction = null;

  public void SetNation(Nation _nation, Action onClick = null) {
    nation = _nation;
    onClickAction = onClick;
    UpdateInfo();
  }

  public void UpdateInfo() {
    if (nation == null) {
      return;
    }

    text.text = Localization.Get(nation.name);

    // showCrown wins over showSkull, and the crown is always the dukedom sprite.
    icon.sprite = showCrown ? dukedomCrown : (showSkull ? skull : null);

    icon.color = nation.color;
    // The button is clickable only while a click action is set.
    button.interactable = false;

    if (onClickAction != null) {
      button.interactable = true;
    }

    if (changeColor) {
      background.color = nation.color;
      text.color = nation.GetTextColor();
      
      // A destroyed nation turns black with white text and a white skull, but only when
      // changeColor is also set.
      if (blackIfDestroyed) {
        if (nation.destroyed) {
          background.color = Color.black;
          text.color = Color.white; 
          icon.sprite = skull;
          icon.color = Color.white; 
        }
      }
    }
  }

  public void OnEnable() {
    UpdateInfo();
    // Clearing first keeps re-enabling from adding ClickLink twice.
    button.onClick.RemoveAllListeners();
    button.onClick.AddListener(ClickLink);
  }

  public void ClickLink() {
    if (onClickAction != null) {
      onClickAction();
    }
  }

  public void Update() {
    UpdateInfo();
  }
}
