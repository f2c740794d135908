/*
 * A single shared hub: screens subscribe to city, alliance, nation-spawn and map events, and game
 * code raises each one through its matching Invoke method.
 */
using System;

/// <summary>Tells the screens that a city or an alliance changed.</summary>
public class EventManager
{
    public static EventManager Instance { get; } = new EventManager();

    public event Action<City> onCityRightfulnessChanged, onCityRevolt, onCityDataChanged;
    public event Action<Alliance> onAllianceNameChanged, onAllianceUnityChanged;
    /// <summary>
    /// These three pass no argument, so a listener learns only that the change happened, not which
    /// alliance or map it concerns.
    /// </summary>
    public event Action onAllianceDissolved, onNationsSpawned, onMapChanged;
    public event Action<City> onCityPopupCreated;

    /// <summary>
    /// Each Invoke method uses ?. so raising an event with no subscribers does nothing instead of
    /// throwing.
    /// </summary>
    public void InvokeOnCityRightfulnessChanged(City city) => onCityRightfulnessChanged?.Invoke(city);
    public void InvokeOnCityRevolt(City city) => onCityRevolt?.Invoke(city);
    public void InvokeOnCityDataChanged(City city) => onCityDataChanged?.Invoke(city);
    public void InvokeOnAllianceNameChanged(Alliance alliance) => onAllianceNameChanged?.Invoke(alliance);
    public void InvokeOnAllianceUnityChanged(Alliance alliance) => onAllianceUnityChanged?.Invoke(alliance);
    public void InvokeOnAllianceDissolved() => onAllianceDissolved?.Invoke();
    public void InvokeOnNationsSpawned() => onNationsSpawned?.Invoke();
    public void InvokeOnMapChanged() => onMapChanged?.Invoke();
    public void InvokeOnCityPopupCreated(City city) => onCityPopupCreated?.Invoke(city);
}
