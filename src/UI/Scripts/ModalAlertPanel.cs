/*
 * Runs a single alert banner that slides down, stays for a while and slides back up, with its
 * header tinted by error state. Show and ShowLoc set the texts and colour, stop any running banner
 * coroutine and start PullDown, so a new alert replaces the current one mid-animation. PullDown
 * builds DOTween sequences kept in _sequence. OnDisable resets the banner to its hidden state.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ModalAlertPanel : MySingleton<ModalAlertPanel>
{
    [SerializeField]
    public RectTransform _modalWindow;

    [SerializeField]
    public Sprite _greenBackground;

    [SerializeField]
    public Sprite _redBackground;

    [SerializeField]
    public Color _greenTextBackground;

    [SerializeField]
    public Color _redTextBackground;

    [Header("Header")]
    [SerializeField]
    public Image _headerArea;

    [SerializeField]
    public TextMeshProUGUI _titleText;

    [Header("Content")]
    [SerializeField]
    public Image _contentArea;

    [SerializeField]
    public TextMeshProUGUI _description;

    /// <summary>
    /// Length of each slide and fade, in seconds, before DebugSwitches.testSpeed adjusts it.
    /// </summary>
    public const float UI_TRANSITION_TIME = 0.4f;

    public Sequence _sequence;

    /// <summary>
    /// Same as Show, but both texts are localization keys. The title is looked up first and passed
    /// into the delegate, and the description is looked up inside it.
    /// </summary>
    public void ShowLoc(string title_key, string description_key, bool isError, float showTime = 2f)
    {
        new System.Action<string>(delegate(string value)
        {
            _titleText.text = value;
            _description.text = Localization.Get(description_key);
            _headerArea.color = (isError ? _redTextBackground : _greenTextBackground);
            StopAllCoroutines();
            StartCoroutine(PullDown(showTime));
        })(Localization.Get(title_key));
    }

    public void Show(string title, string description, bool isError, float showTime = 2f)
    {
        _titleText.text = title;
        _description.text = description;
        _headerArea.color = (isError ? _redTextBackground : _greenTextBackground);
        StopAllCoroutines();
        StartCoroutine(PullDown(showTime));
    }

    /// <summary>
    /// Enables the visuals and animates in: the window moves to y 177, header and content grow to
    /// height 47, and the texts fade in. It then waits showTime and animates out: y 227, heights 0,
    /// texts faded. The visuals are disabled once the out animation has had its time.
    /// </summary>
    public IEnumerator PullDown(float showTime)
    {
        _modalWindow.GetComponent<Image>().enabled = true;
        _titleText.enabled = true;
        _description.enabled = true;
        _headerArea.enabled = true;
        // Killed without completing, so the new tweens start from wherever the banner currently is
        // instead of jumping to the old end state.
        if (_sequence != null)
        {
            _sequence.Kill(complete: false);
        }
        _sequence = DOTween.Sequence();
        _sequence.Insert(0f, _modalWindow.DOLocalMoveY(177f, (float)DebugSwitches.testSpeed(UI_TRANSITION_TIME)).SetEase(Ease.OutCubic));
        _sequence.Insert(0f, _headerArea.DORawJustifyHeight(47f, (float)DebugSwitches.testSpeed(UI_TRANSITION_TIME)).SetEase(Ease.OutCubic));
        _sequence.Insert(0f, _contentArea.DORawJustifyHeight(47f, (float)DebugSwitches.testSpeed(UI_TRANSITION_TIME)).SetEase(Ease.OutCubic));
        _sequence.Insert(0f, _titleText.DOFade(1f, (float)DebugSwitches.testSpeed(UI_TRANSITION_TIME)).SetEase(Ease.Linear));
        _sequence.Insert(0f, _description.DOFade(1f, (float)DebugSwitches.testSpeed(UI_TRANSITION_TIME)).SetEase(Ease.Linear));
        _sequence.Play();
        // Counted from the start of the slide-in, so the in animation is part of showTime.
        yield return new WaitForSeconds((float)DebugSwitches.testSpeed(showTime, 100f));
        if (_sequence != null)
        {
            _sequence.Kill(complete: false);
        }
        _sequence = DOTween.Sequence();
        _sequence.Insert(0f, _modalWindow.DOLocalMoveY(227f, (float)DebugSwitches.testSpeed(UI_TRANSITION_TIME)).SetEase(Ease.OutCubic));
        _sequence.Insert(0f, _headerArea.DORawJustifyHeight(0f, (float)DebugSwitches.testSpeed(UI_TRANSITION_TIME)).SetEase(Ease.OutCubic));
        _sequence.Insert(0f, _contentArea.DORawJustifyHeight(0f, (float)DebugSwitches.testSpeed(UI_TRANSITION_TIME)).SetEase(Ease.OutCubic));
        _sequence.Insert(0f, _titleText.DOFade(0f, (float)DebugSwitches.testSpeed(UI_TRANSITION_TIME)).SetEase(Ease.Linear));
        _sequence.Insert(0f, _description.DOFade(0f, (float)DebugSwitches.testSpeed(UI_TRANSITION_TIME)).SetEase(Ease.Linear));
        _sequence.Play();
        yield return new WaitForSeconds((float)DebugSwitches.testSpeed(UI_TRANSITION_TIME, 50f));
        _modalWindow.GetComponent<Image>().enabled = false;
        _titleText.enabled = false;
        _description.enabled = false;
    }

    /// <summary>
    /// Puts the banner in its hidden end state (y 227, zero heights, transparent text, visuals
    /// off), since disabling stops the coroutine and could otherwise leave the banner half shown.
    /// </summary>
    public void OnDisable()
    {
        _modalWindow.transform.localPosition = new Vector3(0f, 227f, 0f);
        _headerArea.rectTransform.SetHeight(0f);
        _contentArea.rectTransform.SetHeight(0f);
        _titleText.color = new Color(_titleText.color.r, _titleText.color.g, _titleText.color.b, 0f);
        _description.color = new Color(_description.color.r, _description.color.g, _description.color.b, 0f);
        _modalWindow.GetComponent<Image>().enabled = false;
        _titleText.enabled = false;
        _description.enabled = false;
    }
}
