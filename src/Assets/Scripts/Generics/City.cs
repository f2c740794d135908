using System;


public class City
{
    public Nation owner;
    public Nation rightfulNation;
    public Nation rightfulOwner
    {
        get => rightfulNation;
        set
        {
            rightfulNation = value;
            EventManager.Instance.InvokeOnCityRightfulnessChanged(this);
        }
    }
    public LandTile tile;
    public string name;
    public float revoltProgress;
    public CityType type = CityType.Political;

    public enum CityType
    {
        Political, Economic, Militaristic
    }

    private Action cityDestroyed;
    public event Action onCityDestroyed
    {
        add => cityDestroyed += value;
        remove => cityDestroyed -= value;
    }

    public bool isCore()
    {
        return isCity() && type != CityType.Political;
    }

    public bool isCity()
    {
        return tile.name == "City";
    }

    public void OnOnwerChanged()
    {
        if (type == City.CityType.Political && this.rightfulOwner != null)
        {
            EventManager.Instance.InvokeOnCityRightfulnessChanged(this);
        }

        EventManager.Instance.InvokeOnCityRevolt(this);
        EventManager.Instance.InvokeOnCityDataChanged(this);
    }

    public void DestroyCity()
    {
        cityDestroyed?.Invoke();
    }

    public void SetRightfulOwner(Nation n)
    {
        this.rightfulOwner = n;
        EventManager.Instance.InvokeOnCityRightfulnessChanged(this);
    }

    public override string ToString()
    {
        return $"{name}";
    }
}
