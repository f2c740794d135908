using TMPro;
using UnityEngine;

public class BigNationName : MonoBehaviour
{
    [SerializeField]
    public AnimationCurve curve;
    [SerializeField]
    public TextMeshProUGUI text;
    [SerializeField]
    public FontSwitcher fontSwitcher;

    public Nation nation;
    public int cachedCityCount;
    public int cachedAreaCount;
    public Color textColor;

    /// <summary>The label shows <paramref name="n"/>'s name over the middle of its land.</summary>
    public void Initialize(Nation n)
    {
        nation = n;
        name = "NationLabelOf " + n.name;
        textColor = n.GetTextColor();
        text.color = textColor;
        UpdateText();
        Place();
    }

    /// <summary>The label follows the nation's name and land, hides while names are not displayed, and goes with the nation.</summary>
    public void Update()
    {
        if (nation.destroyed)
        {
            Destroy(gameObject);
            return;
        }
        UpdateText();
        // The text is refreshed every frame. The position is recomputed only when the nation's
        // tile or city count changes.
        if (nation.tiles.Count != cachedAreaCount || nation.cities.Count != cachedCityCount)
            Place();
    }

    public void UpdateText()
    {
        text.text = nation.name;
        text.enabled = Settings.displayNationNames;
    }

    public void Place()
    {
        // Counts are cached first, so a null center doesn't trigger the placement again every
        // frame.
        cachedAreaCount = nation.tiles.Count;
        cachedCityCount = nation.cities.Count;
        LandTile middle = nation.center;
        if (middle != null)
            transform.position = middle.GetCenter().Vector2(transform.position.z);
    }
}
