/*
 * A nation label with a flag and name. SetNation stores the nation and writes its name. On first
 * use it runs Initialize, which finds or adds a FlagImage, shows the flag only when the nation has
 * one, and makes the button clickable only with a click action. Later calls refresh only the flag.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class NationLink2 : MonoBehaviour {
  public bool initialized = false;

  public FlagImage flagImage;

  public Image nationBackground;

  public RectTransform backgroundRect;

  public TextMeshProUGUI nationName;

  public Button button;

  public Nation nation;


  public Action onClickAction = null;

  /// <summary>The linked nation by its name, as the nation panel names the nations it answers to.</summary>
  public string nationId {
    get => nation?.name;
    // The setter takes the first nation with exactly that name. An unknown name leaves the link
    // unchanged.
    set {
      Nation found = Events.allNations.Find(n => n.name == value);
      if (found != null) SetNation(found);
    }
  }

  public void Initialize() {
    if (flagImage == null) flagImage = GetComponent<FlagImage>();
    // A FlagImage is added when the object has none, so the flag calls below always have a target.
    if (flagImage == null)
    {
        flagImage = gameObject.AddComponent<FlagImage>();
    }

    if (nation.flag != null) flagImage.UpdateFlag(nation.flag);

    // The image is disabled for a flagless nation so no earlier flag stays visible.
    if (flagImage.TryGetComponent(out Image flag)) flag.enabled = nation.flag != null;

    if (onClickAction != null) {
      button.interactable = true;
    } else
    {
        button.interactable = false;
    }

    initialized = true;
  }

  public void OnClick() {
    if (onClickAction != null) {
      onClickAction();
    }
  }

  public void SetNation(Nation n, Action onClick = null) {
    nation = n;
    onClickAction = onClick;
    nationName.text = n.name;
    if (initialized == false)
    {
        Initialize();
    } else
    {
        if (nation.flag != null) flagImage.UpdateFlag(nation.flag);
        if (flagImage.TryGetComponent(out Image flag)) flag.enabled = nation.flag != null;
        initialized = true;
    }
  }
}
