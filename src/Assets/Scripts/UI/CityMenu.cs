using UnityEngine;

/// <summary>The city menu: a click on a city on the map opens its popup.</summary>
public class CityMenu : MySingleton<CityMenu>
{
    [SerializeField] public CityPopup popupPrefab;
    [SerializeField] public Transform popupParent;

    /// <summary>Opens a new popup for the city (a popup destroys itself when it closes).</summary>
    public CityPopup OpenPopup(City city)
    {
        // Each call makes a fresh instance under popupParent, so two clicks give two popups.
        CityPopup popup = Instantiate(popupPrefab, popupParent);
        // Switched on before Activate, so the popup is already active when it receives its city.
        popup.gameObject.SetActive(true);
        popup.Activate(city);
        return popup;
    }
}
