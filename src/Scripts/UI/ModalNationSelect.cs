/*
 * Shows a modal list of nations and reports the player's pick through a callback. Show stores the
 * callback and current owner, fills the grid through OnSearchChanged, then plays the opening
 * tween. Each row routes its click to ClickNation, which hands the nation to the callback and runs
 * Close. Cancel hands over null instead. Show and Close each build a DOTween sequence in
 * _sequence, and Close kills any running one first. SetUpdate(true) makes both ignore Unity's time
 * scale, so they still animate while the game is paused.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using System;

public class ModalNationSelect : MySingleton<ModalNationSelect> {
  [SerializeField] 
  public Transform _modalWindow;

  [SerializeField]
  public Image _background;

  [SerializeField] 
  public TextMeshProUGUI _headerText;

  [SerializeField] 
  public Button currentOwnerButton;

  [SerializeField] 
  public Button newPresetRevoltButton;

  [SerializeField]
  public TMP_InputField search;

  [SerializeField]
  public Transform grid;

  [SerializeField] 
  public GameObject nationRowPrefab;

  [SerializeField] 
  public Button cancelButton;

  public Action<Nation> onConfirmAction;

  public Nation currentOwner;

  //---------------

  public bool isActive;

  public Sequence _sequence;

  public const float UI_TRANSITION_TIME = 0.5f;

  public override void Awake() {
    base.Awake();

    isActive = false;
    _modalWindow.localScale = Vector3.zero;
    _background.gameObject.SetActive(false);
  }

  /// <summary>
  /// Rebuilds the grid from scratch using search.text as the filter. Rows are added in this order:
  /// the hegemony's historical nation, then the current owner unless it is unclaimed, then every
  /// non-destroyed nation whose demonym contains the filter, ignoring case, sorted by demonym.
  /// </summary>
  public void OnSearchChanged(string input) {
    string filterText = search.text;
    // The template row stays hidden. SetNationData switches on each copy made from it.
    nationRowPrefab.SetActive(false);

    foreach (Transform child in grid) {
      Destroy(child.gameObject);
    }

    // When TempManager's closedBuildPlayer flag is set, the grid is left empty.
    if (TempManager.Instance.closedBuildPlayer) {
      return;
    }

    if (Player.current.hegemony != null) {
      Nation hegemonEmperor = Events.GetN(Player.current.hegemony.historicalNationId);
      // If the historical nation has been destroyed, a random active nation takes its row.
      if (hegemonEmperor != null && hegemonEmperor.isDestroyed) {
        hegemonEmperor = Events.activeNations.GetRandom();
      }

      if (hegemonEmperor == null) {
        throw new Exception($"preset revolt {Player.current.hegemony.historicalNationId} is null");
      }

      SetNationData(hegemonEmperor, Instantiate(nationRowPrefab, grid));
    }

    if (currentOwner != null && !currentOwner.isUnclaimed) {
      SetNationData(currentOwner, Instantiate(nationRowPrefab, grid));
    }

    // An empty filter matches no nation, so showing the list with "" yields only the hegemony and
    // owner rows.
    List<Nation> searchResult = Events.allNations.FindAll(
      (n) => !n.isDestroyed && filterText != "" && n.demonym.ToLower().Contains(filterText.ToLower())
    );

    searchResult.Sort((n1, n2) => {
      return n1.demonym.CompareTo(n2.demonym);
    });

    foreach(Nation nation in searchResult)  {
      GameObject _prefab = Instantiate(nationRowPrefab, grid);
      SetNationData(nation, _prefab); 
    }
  }

  public void Show(string title, Nation currentOwner, Action<Nation> selectAction) {
    _headerText.text = title;

    // SetNationData turns the button back on. In the end it is visible only when there is a
    // current owner, and clicking it picks that owner.
    this.currentOwnerButton.gameObject.SetActive(currentOwner != null);
    if (currentOwner != null) {
      this.currentOwnerButton.gameObject.SetActive(false);
      SetNationData(currentOwner, this.currentOwnerButton.gameObject);
    }

    onConfirmAction = selectAction;
    this.currentOwner = currentOwner;

    OnSearchChanged("");
    nationRowPrefab.SetActive(false);

    Show();
  }

  public void SetNationData(Nation nation, GameObject row) {
    row.SetActive(true);
    row.GetComponent<NationRow>().SetData(nation, () => {
      ClickNation(nation);
    });
  }

  public void ClickNation(Nation nation) {
    onConfirmAction.Invoke(nation);
    Close();
  }

  public void SelectCurrentOwner() {
    onConfirmAction.Invoke(currentOwner);
    Close();
  }

  public void Cancel() {
    onConfirmAction.Invoke(null);
    Close();
  }

  /// <summary>
  /// This reads Player.current.hegemony without a null check, so it needs a hegemony to be set.
  /// </summary>
  public void PresetRevolt() {
    Nation presetOwner = Events.GetN(Player.current.hegemony.historicalNationId);
    onConfirmAction.Invoke(presetOwner);
    Close();
  }

  //----------

  public void Show() {
    // The window starts at double scale and shrinks to 1 over 0.125 s (0.5 × 0.25). Over the same
    // time the background fades from transparent to dark blue, whose final alpha is 0.9 times
    // redDarknessModifier.
    isActive = true;

    float revScaleTime = 0.25f;
    TempManager.Instance.ModalClosed();
    
    _sequence = DOTween.Sequence();

    _sequence.Insert(0f, _background.gameObject.TweenColor(new Color(0f, 0f, 0.25f, 0f), new Color(0f, 0f, 0.25f, 0.9f * TempManager.Instance.redDarknessModifier), UI_TRANSITION_TIME * revScaleTime));
    _sequence.Insert(0f, _modalWindow.transform.TweenLocalScale(Vector3.one * 2f, Vector3.one, UI_TRANSITION_TIME * revScaleTime));

    _sequence.Play().SetUpdate(true);
  }

  public void Close() {
    isActive = false;

    // Killing the opening tween first stops a half-finished open from competing with this close.
    DOTween.Kill(_sequence);

    float revScaleTime = 0.25f;

    _sequence = DOTween.Sequence();

    _sequence.Insert(0f, _background.gameObject.TweenColor(new Color(0f, 0f, 0f, 0.9f*0.9f * TempManager.Instance.redDarknessModifier), Color.clear, UI_TRANSITION_TIME * revScaleTime));
    // Starting from the current scale means closing mid-open shrinks from wherever the window is,
    // without a jump.
    _sequence.Insert(0f, _modalWindow.transform.TweenLocalScale(_modalWindow.localScale, Vector3.one * 0.75f, UI_TRANSITION_TIME * revScaleTime));

    // The callback sits just before the end so it falls inside the 0.125 s sequence. It hides the
    // background, notifies TempManager, and kills the sequence.
    _sequence.InsertCallback(_sequence.Duration() - 0.0001f, () => {
        _background.gameObject.SetActive(false);
        TempManager.Instance.ModalClosed();
        OnDisable();
    });

    _sequence.Play().SetUpdate(true);
  }
  
  public void OnDisable() {
    DOTween.Kill(_sequence);
  }
}
