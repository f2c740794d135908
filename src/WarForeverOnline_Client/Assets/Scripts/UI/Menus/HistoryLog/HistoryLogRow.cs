/*
 * Displays one HistoryLogItem as a row and decides whether it is visible under the log's text
 * search and type filters.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HistoryLogRow : MonoBehaviour {
    [SerializeField] public TextMeshProUGUI monthText;
    [SerializeField] public Image icon;
    [SerializeField] public TextMeshProUGUI mainText;

    public HistoryLogItem item;

    public string searchableText;

    public void Initialize(HistoryLogItem logItem, Sprite sprite) {

        item = logItem;

        monthText.text = logItem.GetMonthText();
        icon.sprite = sprite;
        mainText.text = logItem.GetText();
        // The text is cached once, so Filter doesn't rebuild it on every search.
        searchableText = mainText.text ?? "";
    }

    public bool Filter(string textFilter, List<HistoryLogItem.HistoryLogType> typeFilter) {

        // A row shows only if its type is in the list, so an empty type list hides every row. A
        // non-empty search is first looked up as a localisation key, then matched
        // case-insensitively as a substring.
        return (textFilter == "" || searchableText.ToLower().Contains(LocalisationSystem.GetLocalisedValue(LocalisationSystem.Instance.interfaceStrings, textFilter).ToLower())) &&
               typeFilter.Contains(item.type);
    }

    public int GetYear() {

        return item.GetDayScaleYear();
    }

    public void OnPointerEnter(PointerEventData eventData) {

        var shoeHorn = (Vector2.down.y * GetComponent<RectTransform>().localScale.y * 32 +
                        HistoryLogManager.Instance.content.GetComponent<RectTransform>().anchoredPosition.y);
        
        // center the cell at the top of the window
        HistoryLogManager.Instance.content.GetComponent<RectTransform>().position +=
            Vector3.down * shoeHorn;
    }

    public void OnPointerExit(PointerEventData eventData) {

        // do nothing
    }
}
