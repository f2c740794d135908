/*
 * Drives one entry in a flag list, either a single flag or a flag group: it colors the entry,
 * swaps its sprite when the flag is edited or deleted, and scrolls it into view. Flag entries
 * listen to the static ModalFlagDefaultFlags.onFlagEditedOrDeleted event and unsubscribe in
 * OnDestroy. Group entries listen to their FlagGroup's deletion and unsaved-change events.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FlagToggle : MonoBehaviour
{
    public string flagName;
    public FlagGroup flagGroup;

    [SerializeField] public Image groupDataSourceImage; // Just there to provide colors

    [SerializeField] public Color premadeColor;
    [SerializeField] public Color customColor;
    [SerializeField] public Color workshopColor;

    [SerializeField] public Sprite normalSprite;
    [SerializeField] public Sprite editedSprite;
    [SerializeField] public Sprite deletedSprite;
    [SerializeField] public Toggle toggle;
    [SerializeField] public AspectRawImage image;
    [SerializeField] public TextMeshProUGUI nationText;

    [SerializeField] public Image onImage;
    [SerializeField] public Sprite onSpriteGreen;
    [SerializeField] public Sprite onSpriteYellow;
    [SerializeField] public Sprite onSpriteRed;

    public RectTransform rectTransform;
    public RectTransform scrollContent;
    public ScrollRect scrollRect;

    public void SetupFlagToggle(string name, bool edited, bool deleted)
    {
        if (rectTransform == null)
            rectTransform = GetComponent<RectTransform>();
        flagName = name;
        if (groupDataSourceImage != null)
            GetComponent<Image>().color = groupDataSourceImage.color;
        else
            GetComponent<Image>().color = premadeColor;

        // This is a static event, so the removal in OnDestroy is what releases destroyed toggles
        // from it.
        ModalFlagDefaultFlags.onFlagEditedOrDeleted += OnFlagEdits;

        OnFlagEdits(flagName, edited, deleted);
    }

    public void SetupGroupToggle(FlagGroup flagGroup)
    {
        flagName = flagGroup.groupName;
        // The bottom-left pixel of the group texture sets the background color.
        GetComponent<Image>().color = flagGroup.groupTexture.GetPixel(0, 0);

        this.flagGroup = flagGroup;
        flagGroup.onGroupDeleted += OnGroupDeleted;
        flagGroup.unsavedChangesStateChanged += UnsavedStateChanged;
    }

    public void OnGroupDeleted()
    {
        // When a selected group is deleted, selection goes back to the default pack before this
        // toggle destroys itself.
        if (toggle.isOn)
        {
            ModalFlagDefaultFlags flagPainterEntry = FindAnyObjectByType<ModalFlagDefaultFlags>();
            if (flagPainterEntry != null)
                flagPainterEntry.SelectDefaultFlag(Land.DEFAULT_PACK);
        }
        flagGroup.onGroupDeleted -= OnGroupDeleted;
        Destroy(gameObject);
    }

    public void UnsavedStateChanged()
    {
        if (GetComponentInChildren<Toggle>().isOn)
        {
            ModalFlagDefaultFlags flagPainterEntry = FindAnyObjectByType<ModalFlagDefaultFlags>();
            if (flagPainterEntry != null)
                flagPainterEntry.SelectDefaultFlag(flagName);
        }
    }

    public void OnFlagEdits(string flagName, bool edited, bool deleted)
    {
        Debug.Log("OnFlagEdit: " + edited);
        // Matches against the GameObject's name, not the flagName field, so the object must be
        // named after its flag.
        if (flagName != gameObject.name)
            return;

        // Edited wins over deleted when both are true.
        if (edited)
            GetComponent<Image>().sprite = editedSprite;
        else if (deleted)
            GetComponent<Image>().sprite = deletedSprite;
        else
            GetComponent<Image>().sprite = normalSprite;
    }

    public void ScrollToTarget()
    {
        // Layout is forced first so the anchored positions read below are current.
        Canvas.ForceUpdateCanvases();

        // Needs rectTransform, which only SetupFlagToggle fills in.
        scrollRect = GetComponentInParent<ScrollRect>();
        // Example: content y 300 and this entry at anchored y -60 give a target of 50 and a
        // difference of 250. InverseLerp(500, 0, 250) then tweens to normalized 0.5 over 0.25 s,
        // and differences outside 0..500 clamp to 1 or 0.
        scrollContent = GetComponentInParent<VerticalLayoutGroup>().GetComponent<RectTransform>();

        // 1. Compute the desired position of the content so the target is at the top
        float targetAnchoredY = -rectTransform.anchoredPosition.y - 10;

        // 2. Setup the scrolling animation
        scrollRect.DOVerticalNormalizedPos(Mathf.InverseLerp(500, 0, scrollContent.anchoredPosition.y - targetAnchoredY), 0.25f).SetEase(Ease.OutCubic);
    }

    public void OnToggled(bool isOn)
    {
        // Only turning the toggle on changes the colors; turning it off leaves them as they are.
        if (!isOn)
            return;
        ColorBlock colors = GetComponent<Button>().colors;
        // The multiplier check makes this run once per button. Alpha 0.5/3 is stored because Unity
        // multiplies tint colors by colorMultiplier, so 0.1667 × 3 shows as 0.5 alpha.
        if (colors.colorMultiplier != 3)
        {
            colors.colorMultiplier = 3;
            colors.normalColor = new Color(colors.normalColor.r, colors.normalColor.g, colors.normalColor.b, 0.5f / 3f);
            colors.highlightedColor = new Color(colors.highlightedColor.r, colors.highlightedColor.g, colors.highlightedColor.b, 0.5f / 3f);
            colors.pressedColor = new Color(colors.pressedColor.r, colors.pressedColor.g, colors.pressedColor.b, 0.5f / 3f);
            colors.disabledColor = new Color(colors.disabledColor.r, colors.disabledColor.g, colors.disabledColor.b, 0.5f / 3f);
            GetComponent<Button>().colors = colors;
        }
    }

    public void OnDestroy()
    {
        ModalFlagDefaultFlags.onFlagEditedOrDeleted -= OnFlagEdits;
    }
}
