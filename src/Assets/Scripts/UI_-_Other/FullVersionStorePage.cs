/*
 * Makes sure an EventSystem exists when this page awakens. If the scene has none, it creates a
 * bare GameObject holding one so the page's buttons can receive input.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FullVersionStorePage : MonoBehaviour
{
    [SerializeField] public Button fullVersionButton;
    [SerializeField] public GameObject loadingBall;
    [SerializeField] public GameObject fullVersionScreen;
    [SerializeField] public TextMeshProUGUI purchaseButtonText;
    [SerializeField] public Button purchaseButton;
    [SerializeField] public Button restoreButton;
    [SerializeField] public Button cancelButton;

    public void Awake()
    {
        if (FindAnyObjectByType<EventSystem>() == null)
        {
            GameObject eventObject = new GameObject();
            eventObject.AddComponent<EventSystem>();
        }
    }
}
