/*
 * A modal for editing random-name lists, with one entry per line in each of four fields. Confirm
 * saves them through RandomNamesV2, writes a sample name back into two of the fields, and closes.
 * Show and Close tween the dark background and the window scale. When the close sequence finishes,
 * OnDisable hides both objects.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using System.Linq;

public class ModalRandomNames : MySingleton<ModalRandomNames> {
  [Header("Main")]
  [SerializeField]
  public TMP_InputField prefixes;

  [SerializeField]
  public TMP_InputField suffixes;

  [SerializeField]
  public TMP_InputField fullNames;

  [SerializeField]
  public TMP_InputField allianceNames;

  [Header("Modal")]
  [SerializeField] 
  public Transform modalWindow;

  [SerializeField]
  public Image darkBackground;

  [SerializeField] 
  public Button confirmButton;

  [SerializeField] 
  public Button declineButton;

  //---------------

  public bool isActive;

  public Sequence _sequence;

  public const float UI_TRANSITION_TIME = 0.5f;

  public void ShowPage() {
    transform.localScale = Vector3.one;
  }

    // Start is called before the first frame update
    public void Start()
    {
     
    }

    public void Confirm() {
    // Newlines become commas before saving, so "North\nSouth" is stored as "North,South".
    RandomNamesV2.instance.SaveNewSettings(prefixes.text.Replace('\n', ','), suffixes.text.Replace('\n', ','), fullNames.text.Replace('\n', ','), allianceNames.text.Replace('\n', ','));
    // This runs after the save, so it only changes what the fields show. For example, prefixes
    // "North\nSouth" and suffixes "land" give "North land" and then "The North land Empire".
    fullNames.text = prefixes.text.Split('\n').First() + " " + suffixes.text.Split('\n').First();
    allianceNames.text = "The "+fullNames.text + " Empire";
    
    Close();
  }

  public void Decline() {
    Close();
  }

  //----------

  public void Show() {
    isActive = true;

    float revScaleTime = 0.25f;
    TempManager.Instance.ModalClosed();
    
    

    // The window object is reactivated here because OnDisable deactivates it at the end of every
    // close.
    modalWindow.gameObject.SetActive(true);
    _sequence = DOTween.Sequence();

    _sequence.Insert(0f, darkBackground.gameObject.TweenColor(Color.clear, new Color(0f, 0f, 0f, 0.9f * 1f), UI_TRANSITION_TIME * revScaleTime));
    _sequence.Insert(0f, modalWindow.transform.TweenLocalScale(Vector3.one * 0.75f, Vector3.one, UI_TRANSITION_TIME * revScaleTime));

    _sequence.Play().SetUpdate(true);
  }

  public void Close() {
    isActive = false;

    DOTween.Kill(_sequence);

    float revScaleTime = 0.25f;

    _sequence = DOTween.Sequence();

    _sequence.Insert(0f, darkBackground.gameObject.TweenColor(new Color(0f, 0f, 0f, 0.9f * 1f), Color.clear, UI_TRANSITION_TIME * revScaleTime));
    _sequence.Insert(0f, modalWindow.transform.TweenLocalScale(modalWindow.localScale, Vector3.one * 0.75f, UI_TRANSITION_TIME * revScaleTime));

    // The callback lands just inside the 0.125 s sequence. Here OnDisable hides the window and
    // background instead of killing the tween.
    _sequence.InsertCallback(_sequence.Duration() - 0.0001f, () => {
        darkBackground.gameObject.SetActive(false);
        TempManager.Instance.ModalClosed();
        OnDisable();
    });

    _sequence.Play().SetUpdate(true);
  }
  
  public void OnDisable() {
    modalWindow.gameObject.SetActive(false);
    darkBackground.gameObject.SetActive(false);
  }
}
