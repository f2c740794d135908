/*
 * A modal for sharing a Steam Workshop item. The player picks one of the items reported by
 * SteamManager, edits its title and description, and confirms. SteamManager's CreatedItemsLoaded
 * event rebuilds the toggle list. Turning an item on sets SteamManager.SelectedMod, copies its
 * details into the fields, and records its index. Confirm packs the fields into a
 * WorkshopItemContent and passes it, with that index, to the callback stored by Show. The event
 * subscription made in Awake is removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using System;

public class ModalWorkshopShare : MySingleton<ModalWorkshopShare> {
  [SerializeField]
  public ToggleGroup optionsGroup;

  [SerializeField]
  public GameObject itemTogglePrefab;

  [SerializeField]
  public TMP_InputField itemTitle;

  [SerializeField]
  public TMP_InputField itemDescription;

  [Header("Modal")]
  [SerializeField] 
  public Transform modalWindow;

  [SerializeField]
  public Image darkBackground;

  [SerializeField] 
  public Button confirmButton;

  [SerializeField] 
  public Button declineButton;

  [SerializeField] 
  public Button rulesButton;

  [SerializeField] 
  public Sprite workshopLogo;


  //---------------

  public bool isActive;

  public Action<WorkshopItemContent, int> onConfirmAction;

  public Action onDeclineAction;

  public Sequence _sequence;

  public const float UI_TRANSITION_TIME = 0.5f;

  public int updatedItemIndex;

  public override void Awake() {
    base.Awake();

    isActive = false;
    modalWindow.localScale = Vector3.zero;
    darkBackground.gameObject.SetActive(false);
    // The subscription lets SteamManager refill the list whenever it reports items.
    SteamManager.Instance.CreatedItemsLoaded += CreatedItemsLoaded;
  }

  public void Rules() {
    SteamManager.Instance.OpenUrl("https://steamcommunity.com/workshop/filedetails/discussion/WORKSHOP_ITEM_ID/DISCUSSION_ID");
  }

  public void CreatedItemsLoaded(List<Steamworks.SteamUGCDetails_t> list) {
    // Old toggles are destroyed so each report replaces the list instead of adding to it.
    foreach (Transform child in optionsGroup.transform) {
      Destroy(child.gameObject);
    }

    foreach (Steamworks.SteamUGCDetails_t details in list) {
      var itemToggle = Instantiate(itemTogglePrefab, optionsGroup.transform);
      // Labels read "<published file id>: <title>".
      itemToggle.GetComponent<ToggleButton>().CreateButton($"{details.m_nPublishedFileId}: {details.m_rgchTitle}");
      itemToggle.GetComponent<Toggle>().group = optionsGroup;

      Toggle tgl = itemToggle.GetComponent<Toggle>();
      tgl.isOn = false;

      // The listener passes this position to ItemToggled, which reads loadedMods at the same
      // index, so both lists must share their order.
      int indexCopy = list.IndexOf(details);

      itemToggle.GetComponent<Toggle>().onValueChanged.AddListener((isOn) => {
        ItemToggled(isOn, indexCopy);
      });
    }
  }

  /// <summary>
  /// Turning an item off clears SelectedMod and both fields but keeps updatedItemIndex from the
  /// last selection.
  /// </summary>
  public void ItemToggled(bool isOn, int index) {
    if (isOn) {
      SteamManager.Instance.SelectedMod = SteamManager.Instance.loadedMods[index];

      itemTitle.text = SteamManager.Instance.SelectedMod.details.m_rgchTitle;
      itemDescription.text = SteamManager.Instance.SelectedMod.details.m_rgchDescription;

      updatedItemIndex = index;
    }
    else {
      SteamManager.Instance.SelectedMod = null;
      itemTitle.text = "";
      itemDescription.text = "";
    }
  }

  public void OnDestroy()
  {
      // Unsubscribing is skipped when no SteamManager instance exists at teardown.
      if (SteamManager.Instance != null)
          SteamManager.Instance.CreatedItemsLoaded -= CreatedItemsLoaded;
  }

  public void Confirm() {
    // If either field is empty or whitespace, Confirm does nothing and the window stays open.
    if (!string.IsNullOrWhiteSpace(itemTitle.text) && !string.IsNullOrWhiteSpace(itemDescription.text)) 
    {
      WorkshopItemContent itemContent = new WorkshopItemContent();
      itemContent.title = itemTitle.text;
      itemContent.description = itemDescription.text;

      onConfirmAction?.Invoke(itemContent, updatedItemIndex);
      Close();
    }
  }

  public void Decline() {
    onDeclineAction?.Invoke();
    Close();
  }

  //----------

  public void Show(string initialTitle, Action<WorkshopItemContent, int> confirmAction) {
    // The window opens before the callback is stored, and Confirm only reads the callback on a
    // later click.
    Show();
    onConfirmAction = confirmAction;
  }

  public void Show(){
    isActive = true;

    float revScaleTime = 0.25f;
    TempManager.Instance.ModalClosed();
    
    _sequence = DOTween.Sequence();

    _sequence.Insert(0f, darkBackground.gameObject.TweenColor(new Color(0f, 0f, 0.25f, 0f), new Color(0f, 0f, 0.25f, 0.9f * TempManager.Instance.redDarknessModifier), UI_TRANSITION_TIME * revScaleTime));
    _sequence.Insert(0f, modalWindow.transform.TweenLocalScale(Vector3.one * 2f, Vector3.one, UI_TRANSITION_TIME * revScaleTime));

    _sequence.Play().SetUpdate(true);
  }

  public void Close() {
    isActive = false;

    DOTween.Kill(_sequence);

    float revScaleTime = 0.25f;

    _sequence = DOTween.Sequence();

    _sequence.Insert(0f, darkBackground.gameObject.TweenColor(new Color(0f, 0f, 0f, 0.9f*0.9f * TempManager.Instance.redDarknessModifier), Color.clear, UI_TRANSITION_TIME * revScaleTime));
    _sequence.Insert(0f, modalWindow.transform.TweenLocalScale(modalWindow.localScale, Vector3.one * 0.75f, UI_TRANSITION_TIME * revScaleTime));

    _sequence.InsertCallback(_sequence.Duration() - 0.0001f, () => {
        darkBackground.gameObject.SetActive(false);
        TempManager.Instance.ModalClosed();
        OnDisable();
    });

    _sequence.Play().SetUpdate(true);
  }
  
  public void OnDisable() {
    DOTween.Kill(_sequence);
  }
}
