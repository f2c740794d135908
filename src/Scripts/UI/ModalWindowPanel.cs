/*
 * A general-purpose modal with a header, an optional image, plain or scrolling text, and up to
 * three buttons. The detailed Show overload sets every part and stores three callbacks. The
 * shorter overloads all lead to it with only a Continue button. Each button handler runs its
 * callback if one is set, then Close. Opening and closing are DOTween sequences kept in _sequence
 * and played on unscaled time. Close kills any running sequence first and finishes by hiding the
 * background and notifying TempManager.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using System;

public class ModalWindowPanel : MySingleton<ModalWindowPanel> {
  [SerializeField] 
  public Transform modalWindow;

  [SerializeField]
  public Image darkBackground;

  [Header("Header")]
  [SerializeField]
  public GameObject headerArea;

  [SerializeField]
  public TextMeshProUGUI headerText;

  [Header("Content")]
  [SerializeField]
  public GameObject contentArea;

  [SerializeField]
  public Image contentImage;

  [SerializeField]
  public TextMeshProUGUI contentText;

  [SerializeField]
  public LayoutElement scrollview;

  [SerializeField] 
  public TextMeshProUGUI scrollviewText;

  [Header("Footer")]
  [SerializeField] 
  public Button confirmButton;

  [SerializeField] 
  public TextMeshProUGUI confirmText;

  [SerializeField] 
  public Button declineButton;

  [SerializeField] 
  public TextMeshProUGUI declineText;

  [SerializeField] 
  public Button alternateButton;

  [SerializeField] 
  public TextMeshProUGUI alternateText;

  //---------------

  public bool isActive;

  public Action onConfirmAction;

  public Action onDeclineAction;

  public Action onAlternateAction;

  public Sequence _sequence;

  public const float UI_TRANSITION_TIME = 0.5f;

  public override void Awake() {
    base.Awake();

    isActive = false;
    modalWindow.localScale = Vector3.zero;
    darkBackground.gameObject.SetActive(false);
  }

  public void Confirm() {
    onConfirmAction?.Invoke();
    Close();
  }

  public void Decline() {
    onDeclineAction?.Invoke();
    Close();
  }

  public void Alternate() {
    onAlternateAction?.Invoke();
    Close();
  }

  public void ShowContinue(string title, string description, Action confirmAction) {
    // "Continue" is passed as a key, and the detailed Show looks it up with Loc.t.
    Show(title, null, description, "Continue", null, null, confirmAction);
  }

  /// <summary>
  /// Only this overload localises the title and description. The others take them as display text.
  /// </summary>
  public void ShowLoc(string title_key, string description_key, Action confirmAction) {
    Show(Loc.t(title_key), null, Loc.t(description_key), "Continue", null, null, confirmAction);
  }

  public void Show(string title, string description, Action confirmAction) {
    ShowContinue(title, description, confirmAction);
  }

  public void Show(string title, Sprite imageToShow, string description, string confirmMsg_key, string declineMsg_key, string alternateMsg_key, Action confirmAction, Action declineAction = null, Action alternateAction = null, bool useScrollview = false) {
    headerText.text = title;

    // The content area hides only when there is no image and the description is exactly "". A null
    // description keeps the area on.
    contentArea.SetActive(imageToShow != null || description != "");
    contentImage.gameObject.SetActive(imageToShow != null);
    if (imageToShow != null) {
      contentImage.sprite = imageToShow;
    }
    // Exactly one of the scrollview and the plain text is visible, chosen by useScrollview.
    scrollview.gameObject.SetActive(useScrollview);
    contentText.gameObject.SetActive(useScrollview == false);
    // An empty description writes nothing, so the text field keeps whatever it showed before.
    if (description != "" && useScrollview == false)
    {
        contentText.text = description;
    }
    else if (description != "" && useScrollview == true) {
      scrollviewText.text = description;
    }

    // A null key hides its button, and a non-null key is localised for the label. Each callback is
    // stored even when its button is hidden.
    confirmButton.gameObject.SetActive(confirmMsg_key != null);
    if (confirmMsg_key != null) {
      confirmText.text = Loc.t(confirmMsg_key);
    }
    onConfirmAction = confirmAction;

    declineButton.gameObject.SetActive(declineMsg_key != null);
    if (declineMsg_key != null) {
      declineText.text = Loc.t(declineMsg_key);
    }
    onDeclineAction = declineAction;

    alternateButton.gameObject.SetActive(alternateMsg_key != null);
    if (alternateMsg_key != null) {
      alternateText.text = Loc.t(alternateMsg_key);
    }
    onAlternateAction = alternateAction;

    Show();
  }

  //----------

  public void Show(){
    isActive = true;

    float revScaleTime = 0.25f;
    TempManager.Instance.ModalClosed();
    
    _sequence = DOTween.Sequence();

    // The window scales from 2 to 1 while the blue backdrop fades in to alpha 0.9 ×
    // redDarknessModifier, all over 0.125 s.
    _sequence.Insert(0f, darkBackground.gameObject.TweenColor(new Color(0f, 0f, 0.25f, 0f), new Color(0f, 0f, 0.25f, 0.9f * TempManager.Instance.redDarknessModifier), UI_TRANSITION_TIME * revScaleTime));
    _sequence.Insert(0f, modalWindow.transform.TweenLocalScale(Vector3.one * 2f, Vector3.one, UI_TRANSITION_TIME * revScaleTime));

    _sequence.Play().SetUpdate(true);
  }

  public void Close() {
    isActive = false;

    DOTween.Kill(_sequence);

    float revScaleTime = 0.25f;

    _sequence = DOTween.Sequence();

    // The fade-out starts from black at alpha 0.81 × redDarknessModifier (0.9 × 0.9), not from the
    // blue used on open.
    _sequence.Insert(0f, darkBackground.gameObject.TweenColor(new Color(0f, 0f, 0f, 0.9f*0.9f * TempManager.Instance.redDarknessModifier), Color.clear, UI_TRANSITION_TIME * revScaleTime));
    _sequence.Insert(0f, modalWindow.transform.TweenLocalScale(modalWindow.localScale, Vector3.one * 0.75f, UI_TRANSITION_TIME * revScaleTime));

    // The callback sits just before the sequence's end so it still fires. It hides the background,
    // notifies TempManager, and kills the sequence.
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
