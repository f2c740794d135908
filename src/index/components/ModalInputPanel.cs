/*
 * Singleton text-input dialog. The long Show overload fills in the title, description and initial
 * text, and sets the minimum length on both this panel and its TextValidator. It also stores the
 * confirm, decline and alternate callbacks and hides each button whose label key is null. The
 * short overloads and ShowLoc pass "CONFIRM", "CANCEL" and no alternate. Confirm hands the typed
 * text to the callback, then closes the panel.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ModalInputPanel : MySingleton<ModalInputPanel> {
    [SerializeField]
    public Transform _modalWindow;
    [SerializeField]
    public Image _background;

    [Header("Header")]
    [SerializeField]
    public GameObject _headerArea;
    [SerializeField]
    public TextMeshProUGUI _headerText;

    [Header("Content")]
    [SerializeField]
    public TextMeshProUGUI _description;
    [SerializeField]
    public TMP_InputField _inputField;

    [Header("Footer")]
    [SerializeField]
    public Button _confirmButton;
    [SerializeField]
    public TextMeshProUGUI _confirmText;
    [SerializeField]
    public Button _declineButton;
    [SerializeField]
    public TextMeshProUGUI _declineText;
    [SerializeField]
    public Button _alternateButton;
    [SerializeField]
    public TextMeshProUGUI _alternateText;

    public bool isActive;
    public Action<string> onConfirmAction;
    public Action onDeclineAction;
    public Action onAlternateAction;

    public Sequence _sequence;

    public const float UI_TRANSITION_TIME = 0.5f;

    /// <summary>
    /// Every Show overwrites this; it only decides the confirm button's initial state.
    /// </summary>
    public int _minimumLength = 5;

    public TextValidator _textValidator;

    public override void Awake()
    {
        base.Awake();
        // Closing first leaves the panel hidden at startup, before the buttons are wired.
        Close();
        _confirmButton.onClick.AddListener(Confirm);
        _declineButton.onClick.AddListener(Decline);
        _alternateButton.onClick.AddListener(Alternate);

        _textValidator = _inputField.GetComponent<TextValidator>();
    }

    public void OnSubmit(string arg0)
    {
        // A submit from the field acts like a click only while the confirm button is enabled.
        if (_confirmButton.interactable)
            _confirmButton.onClick.Invoke();
    }

    public void Confirm()
    {
        if(onConfirmAction != null)
            onConfirmAction(_inputField.text);
        Close();
    }
    public void Decline()
    {
        if (onDeclineAction != null)
            onDeclineAction();
    }

    public void Alternate()
    {
        if (onAlternateAction != null)
            onAlternateAction();
    }

    /// <summary>
    /// Takes localization keys for the title and description; here the callback comes before the
    /// validation type, unlike the long overload.
    /// </summary>
    public void ShowLoc(string title_key, string description_key, string initialValue, int minLength, Action<string> conficmAction, TextValidator.ValidationType validationType = TextValidator.ValidationType.None)
    {
        Show(Localization.Get(title_key), Localization.Get(description_key), initialValue, minLength, validationType, "CONFIRM", "CANCEL", null, conficmAction);
    }
    public void Show(string title, string description, string initialValue, int minLength, Action<string> confirmAction, TextValidator.ValidationType validationType = TextValidator.ValidationType.None)
    {
        Show(title, description, initialValue, minLength, validationType, "CONFIRM", "CANCEL", null, confirmAction);
    }

    public void Show(string title, string description, string initialValue, int minLength, TextValidator.ValidationType validationType, string confirmMsg_key, string declineMsg_key, string alternateMsg_key, Action<string> confirmAction, Action declineAction = null, Action alternateAction = null)
    {
        // Without a decline action, declining just closes the panel.
        if (declineAction == null)
            declineAction = Close;

        bool showDeclineOption = declineMsg_key != null;
        bool showAlternateOption = alternateMsg_key != null;

        _declineButton.gameObject.SetActive(showDeclineOption);
        _alternateButton.gameObject.SetActive(showAlternateOption);

        onConfirmAction = confirmAction;
        onDeclineAction = declineAction;
        onAlternateAction = alternateAction;

        _headerText.SetText(title);
        _description.SetText(description);
        // Sets the text without firing the field's change listeners.
        _inputField.SetTextWithoutNotify(initialValue);

        _minimumLength = minLength;
        _textValidator.minLength = minLength;
        _textValidator.SetRegexFromType(validationType);

        _confirmText.SetTextByKey(confirmMsg_key);
        _declineText.SetTextByKey(declineMsg_key);
        _alternateText.SetTextByKey(alternateMsg_key);

        // Rebuilds the header layout at once, so the new title is sized before the panel appears.
        LayoutRebuilder.ForceRebuildLayoutImmediate(_headerText.rectTransform);

        Show();
    }

    public void Show()
    {
        // Enabled only if the initial text already meets the minimum length; an empty initial
        // value with minimum 1 starts disabled.
        _confirmButton.interactable = _inputField.text.Length >= _minimumLength;

        if (_sequence != null) _sequence.Kill();

        _sequence = DOTween.Sequence();
        gameObject.SetActive(true);
        transform.localScale = Vector3.one;
        _sequence
        .Insert(.1f, _background.DOFade(0.4f, UI_TRANSITION_TIME))
        .Insert(0, _modalWindow.DOScale(Vector3.one, UI_TRANSITION_TIME));
        isActive = true;
    }

    public void Close()
    {
        isActive = false;

        if (_sequence != null) _sequence.Kill();        
        
        _sequence = DOTween.Sequence();
        // Reactivated so the closing tween can play; OnComplete deactivates it.
        gameObject.SetActive(true);

        Sequence modalClose = _sequence;
        modalClose
        .Append(_background.DOFade(0, UI_TRANSITION_TIME - .1f))
        .Insert(0, _modalWindow.DOScale(Vector3.zero, UI_TRANSITION_TIME - .1f))
        .Append(transform.DOScale(Vector3.zero, .2f))
        .OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }

    /// <summary>Presses the dialog's cancel button if it is open.</summary>
    public bool TryClickCancel()
    {
        // Returns false when the dialog is already closed; otherwise the decline action runs,
        // which by default closes it.
        if (!isActive) return false;
        Decline();
        return true;
    }

    public void OnDisable()
    {
        // Stops the tween from running on a disabled object.
        if (_sequence != null) _sequence.Kill();
    }
}
