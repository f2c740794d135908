/*
 * Singleton modal that holds the painter and the default-flag panel for one Nation. Show stores
 * the confirm and decline callbacks and slides the window in with a DOTween sequence. Close writes
 * painter.flag back to the nation, slides the window out and then deactivates the object. Update
 * polls the panel's button states every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using TMPro;
using Newtonsoft.Json;
using System.Linq;

public class ModalFlagWindow : MySingleton<ModalFlagWindow>
{
    public bool mobileVersion = false;

    [Header("Flag")]
    [SerializeField] public ModalFlagPainter painter;
    [SerializeField] public ModalFlagDefaultFlags defaultFlags;
    public Nation nation;

    public const float UI_TRANSITION_TIME = 0.5f;

    [Header("Modal")]
    [SerializeField] public Transform modalWindow;
    [SerializeField] public Image darkBackground;
    [SerializeField] public Button confirmButton;
    [SerializeField] public Button declineButton;

    public bool isActive;
    public Action onConfirmAction;
    public Action onDeclineAction;

    public Sequence _sequence;

    /// <summary>
    /// When no decline action is given, declining falls back to Close.
    /// </summary>
    public void Show(Nation nation, Action confirmAction, Action declineAction = null)
    {
        if (declineAction == null)
            declineAction = Close;

        this.onConfirmAction = confirmAction;
        this.onDeclineAction = declineAction;

        this.nation = nation;

        Show();
    }

    /// <summary>
    /// Sets the nation before initializing the painter and reloading the flag groups.
    /// </summary>
    public void Initialize (Nation n) {
        nation = n;
        painter.Initialize(n);
        defaultFlags.Initialize();
    }

    public override void Awake()
    {
        base.Awake();
        // Closing during Awake hides the window at startup; nation is still null then, so no flag
        // is written.
        Close();
    }

    public void Start()
    {
        // Parks the window one full size down and to the left, the same spot Close slides it to.
        modalWindow.GetComponent<RectTransform>().anchoredPosition = 
        new Vector3(
            -modalWindow.GetComponent<RectTransform>().sizeDelta.x, 
            -modalWindow.GetComponent<RectTransform>().sizeDelta.y, 
            0
        );
        DOTween.Init();
        confirmButton.onClick.AddListener(Confirm);
        declineButton.onClick.AddListener(Decline);
    }

    public void Update()
    {
        defaultFlags.CheckButtonStates();
    }

    public void Confirm()
    {
        if (onConfirmAction != null)
            onConfirmAction();
    }
    public void Decline()
    {
        if (onDeclineAction != null)
            onDeclineAction();
    }

    public void Show()
    {
        // A running open or close tween is killed so the two do not fight.
        if (_sequence != null) _sequence.Kill();        
        
        DOTween.Init();

        _sequence = DOTween.Sequence();
        gameObject.SetActive(true);
        // Close ends by scaling to zero, so the scale is reset before showing.
        transform.localScale = Vector3.one;
        _sequence
        .Insert(.1f, darkBackground.DOFade(1, UI_TRANSITION_TIME))
        .Insert(0, modalWindow.GetComponent<RectTransform>().DOAnchorPos(new Vector2(8, 8), .4f))
        ;
        isActive = true;
    }

    /// <summary>
    /// Every call, including the default decline, hands painter.flag to the nation when one is set,
    /// then animates the window out.
    /// </summary>
    public void Close()
    {
        // Save flag is necessary
        if (nation != null)
            nation.SetFlag(painter.flag);

        isActive = false;

        if (_sequence != null) _sequence.Kill();

        _sequence = DOTween.Sequence();
        // Reactivated so the closing tween can play; OnComplete deactivates it again.
        gameObject.SetActive(true);

        Sequence modalClose = _sequence;
        modalClose
        .Append(darkBackground.DOFade(0, UI_TRANSITION_TIME - .1f))
        .Insert(0, modalWindow.GetComponent<RectTransform>().DOAnchorPos(
            new Vector3(
                -modalWindow.GetComponent<RectTransform>().sizeDelta.x,
                -modalWindow.GetComponent<RectTransform>().sizeDelta.y,
                0
            ), .4f))
        .Append(transform.DOScale(Vector3.zero, .2f))
        .OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }

    public void OnDisable()
    {
        // Stops the tween from running on a disabled object.
        if (_sequence != null) _sequence.Kill();
    }
}
