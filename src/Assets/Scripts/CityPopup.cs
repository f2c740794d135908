/*
 * Runs a popup of actions for one city. Activate binds it to a city, subscribes CheckRightfulOwner
 * to EventManager's city-data and rightfulness events and CityDestroyed to the city, then fills
 * the labels. Each button handler edits cityToFollow and raises EventManager events, and those
 * events refresh this panel too. The popup closes on map clicks, when the city is destroyed, or
 * from Update once canClose is set, and ClosePopup undoes the subscriptions before destroying the
 * object.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using UnityEngine.EventSystems;

public class CityPopup : MySingleton<CityPopup>, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] public TextMeshProUGUI cityName;
    [SerializeField] public Button renameButton;

    [Header("Main Buttons")]
    [SerializeField] public Button deleteButton;
    [SerializeField] public Button makeCapitalButton;
    [SerializeField] public Button coreButton;
    [SerializeField] public Button revertButton;

    [Header("Rightful Owner")]
    [SerializeField] public Button selectRightfulOwner;
    [SerializeField] public GameObject noOneLabel;
    [SerializeField] public NationLink nationLink;
    [SerializeField] public TextMeshProUGUI revoltProgress;
    [SerializeField] public Button revoltProgressPlus;
    [SerializeField] public Button revoltProgressMinus;
    [SerializeField] public Button revoltButton;
    [SerializeField] public Button puppetButton;


    /// <summary>
    /// The city every handler reads and changes. Only Activate sets it, so the handlers are meant
    /// to run after Activate.
    /// </summary>
    public City cityToFollow;
    /// <summary>
    /// Update closes the popup when this is set while closeTimer is at 0, its default. The spawn
    /// handlers set it, so the popup closes on the next frame.
    /// </summary>
    public bool canClose = false;
    /// <summary>
    /// While positive, Update subtracts each frame's delta time from it and sets canClose once it
    /// drops to 0 or below.
    /// </summary>
    public float closeTimer = 0f;
    /// <summary>
    /// The pointer enter and exit handlers keep this current, so OnMouseClick can tell a click
    /// inside the popup from one outside it.
    /// </summary>
    public bool mouseIsOver = false;

    public void Start()
    {
        renameButton.onClick.AddListener(RenameCity);
        deleteButton.onClick.AddListener(DeleteCity);
        revoltButton.onClick.AddListener(SpawnRevolt);
        makeCapitalButton.onClick.AddListener(TurnIntoCapital);
        coreButton.onClick.AddListener(MakeCore);
        revertButton.onClick.AddListener(RevertCore);
        puppetButton.onClick.AddListener(SpawnPuppet);
        selectRightfulOwner.onClick.AddListener(SelectRightfulOwner);
        revoltProgressPlus.onClick.AddListener(IncreaseRevolt);
        revoltProgressMinus.onClick.AddListener(DecreaseRevolt);
    }

    /// <summary>
    /// Opens the nation picker with the current rightful owner and writes the chosen nation through
    /// City.SetRightfulOwner. Its rightfulness event reaches CheckRightfulOwner, which refreshes
    /// the owner link.
    /// </summary>
    public void SelectRightfulOwner() => ModalNationSelect.instance.Show("Rightful Owner", cityToFollow.rightfulOwner, (Nation nation) => cityToFollow.SetRightfulOwner(nation));
    public void DecreaseRevolt()
    {
        if (cityToFollow.revoltProgress > 0)
        {
            GameSounds.instance.PlayClickSound();
            // Steps by 1, or by 10 while Left Shift is held, and never goes below 0: at 7 a
            // shifted click gives max(0, -3) = 0.
            cityToFollow.revoltProgress = Mathf.Max(0, cityToFollow.revoltProgress - (Input.GetKey(KeyCode.LeftShift) ? 10 : 1));
            revoltProgress.text = cityToFollow.revoltProgress + "%";
        }
    }
    public void IncreaseRevolt()
    {
        if (cityToFollow.revoltProgress < 100)
        {
            GameSounds.instance.PlayClickSound();
            // The same steps upward, capped at 100: at 95 a shifted click gives min(100, 105) =
            // 100.
            cityToFollow.revoltProgress = Mathf.Min(100, cityToFollow.revoltProgress + (Input.GetKey(KeyCode.LeftShift) ? 10 : 1));
            revoltProgress.text = cityToFollow.revoltProgress + "%";
        }
    }

    public void OnEnable()
    {
        // Any left or right click on the map closes the popup. OnDisable removes both handlers, so
        // these events stop calling a destroyed popup.
        MapManager.onLeftClick += ClosePopup;
        MapManager.onRightClick += ClosePopup;
    }
    public void OnDisable()
    {
        MapManager.onLeftClick -= ClosePopup;
        MapManager.onRightClick -= ClosePopup;
    }

    public void OnMouseClick()
    {
        if (!mouseIsOver)
        {
            ClosePopup();
        }
    }

    public void OnPointerEnter(PointerEventData eventData) => mouseIsOver = true;
    public void OnPointerExit(PointerEventData eventData) => mouseIsOver = false;

    public void Update()
    {
        if (canClose && closeTimer == 0f)
        {
            ClosePopup();
        }
        if (closeTimer > 0f)
        {
            closeTimer -= Time.deltaTime;
            if (closeTimer <= 0f)
            {
                canClose = true;
            }
        }
    }

    public void RenameCity()
    {
        ModalInputPanel.instance.Show("Rename City", "", cityToFollow.name, 1, (v) => cityToFollow.name = cityName.text = v);
    }
    public void DeleteCity()
    {
        TerrainChanger.DeleteCity(cityToFollow);
        Inputs.instance.FocusPoint(cityToFollow.tile.position);
        GameSounds.instance.PlayDeathSound();
    }

    public void SpawnRevolt()
    {
        GameSounds.instance.PlaySpawnSound();
        if (cityToFollow.owner != null)
        {
            // Makes a rebel nation from the revMod setup, with a hue derived from the owner's
            // colour, and gives it a new alliance of its own. It then announces the nation and
            // makes it the city's rightful owner with revolt progress at 0. An unowned city only
            // gets the sound and closes.
            Nation nation = new Nation(NationSetup.revMod, cityToFollow.owner.color.HueSatRandom().Hue(), "rebelliousNation", cityToFollow);
            Events.allNations.Add(nation);
            Alliance newAlliance = new Alliance();
            newAlliance.AddToAlliance(nation);
            Events.alliances.Add(newAlliance);
            EventManager.Instance.InvokeOnNationsSpawned();
            cityToFollow.SetRightfulOwner(nation);
            cityToFollow.revoltProgress = 0f;
            EventManager.Instance.InvokeOnCityRevolt(cityToFollow);
            EventManager.Instance.InvokeOnCityRightfulnessChanged(cityToFollow);
        }
        canClose = true;
        EventManager.Instance.InvokeOnCityDataChanged(cityToFollow);
    }

    public void SpawnPuppet()
    {
        GameSounds.instance.PlaySpawnSound();
        if (cityToFollow.owner != null)
        {
            Nation nation = new Nation(NationSetup.indMod, cityToFollow.owner.color.HueSatRandom().Hue(), "indepNation", cityToFollow);
            Events.allNations.Add(nation);
            Alliance newAlliance = new Alliance();
            newAlliance.AddToAlliance(nation);
            Events.alliances.Add(newAlliance);
            EventManager.Instance.InvokeOnNationsSpawned();
            // Unlike SpawnRevolt, this assigns the rightfulOwner property, whose setter raises the
            // rightfulness event itself.
            cityToFollow.rightfulOwner = (nation);
            cityToFollow.revoltProgress = 0f;
            EventManager.Instance.InvokeOnCityRevolt(cityToFollow);
            EventManager.Instance.InvokeOnCityRightfulnessChanged(cityToFollow);
        }
        canClose = true;
        EventManager.Instance.InvokeOnCityDataChanged(cityToFollow);
    }

    public void MakeCore()
    {
        // The achievement counts only when an owned city changes from another type to Political.
        // An unowned or already Political city just gets the sound and the events.
        if (cityToFollow.owner != null && cityToFollow.type != City.CityType.Political)
        {
            IncrementActionAchievement();
        }
        cityToFollow.type = (City.CityType.Political);
        GameSounds.instance.PlayCoinSound();
        EventManager.Instance.InvokeOnCityDataChanged(cityToFollow);
        EventManager.Instance.InvokeOnMapChanged();
    }

    public void RevertCore()
    {
        cityToFollow.type = (City.CityType.Political);
        if (cityToFollow.owner != null)
        {
            cityToFollow.revoltProgress = 0;
        }
        GameSounds.instance.PlayCoinSound();
        EventManager.Instance.InvokeOnCityDataChanged(cityToFollow);
        EventManager.Instance.InvokeOnMapChanged();
    }

    public void TurnIntoCapital()
    {
        cityToFollow.ChangeCapital(true);
        cityToFollow.type = (City.CityType.Political);

        UIEffects.Pulse(transform, 1.3f, 0.225f);
        GameSounds.instance.PlayCoinSound();
        EventManager.Instance.InvokeOnCityDataChanged(cityToFollow);
        EventManager.Instance.InvokeOnMapChanged();
    }

    /// <summary>
    /// Moves actionHero through two steps only. At 0 it adds 10 progress to level_up_actions and
    /// becomes 1; at 10 it becomes 40 and adds 30. Any other value changes nothing.
    /// </summary>
    public void IncrementActionAchievement()
    {
        if (Events.instance.achievementData.actionHero == 0)
        {
            Events.instance.achievementData.IncreaseActionAchievement(10);
            Events.instance.achievementData.actionHero++;
        }
        else if (Events.instance.achievementData.actionHero == 10)
        {
            Events.instance.achievementData.actionHero = 40;
            Events.instance.achievementData.IncreaseActionAchievement(30);
        }
    }

    public void Activate(City city)
    {
        EventManager.Instance.InvokeOnCityPopupCreated(city);
        // Each handler is removed before it is added, so calling Activate again does not subscribe
        // it twice.
        EventManager.Instance.onCityDataChanged -= CheckRightfulOwner;
        EventManager.Instance.onCityDataChanged += CheckRightfulOwner;
        EventManager.Instance.onCityRightfulnessChanged -= CheckRightfulOwner;
        EventManager.Instance.onCityRightfulnessChanged += CheckRightfulOwner;
        city.onCityDestroyed -= CityDestroyed;
        city.onCityDestroyed += CityDestroyed;

        cityToFollow = city;
        cityName.text = city.name;
        CheckRightfulOwner();
    }

    /// <summary>
    /// Adapts to the City-typed event signature. The argument is ignored, and the panel always
    /// shows cityToFollow.
    /// </summary>
    public void CheckRightfulOwner(City city) => CheckRightfulOwner();

    public void CheckRightfulOwner()
    {
        if (cityToFollow == null)
        {
            return;
        }

        if (cityToFollow.rightfulOwner != null)
        {
            // Puppeting is offered only when the rightful owner is not independent and is not
            // already the city's owner.
            puppetButton.interactable = (cityToFollow.rightfulOwner.isIndependent == false && cityToFollow.rightfulOwner != cityToFollow.owner);
            nationLink.gameObject.SetActive(true);
            nationLink.SetNation(cityToFollow.rightfulOwner);
            noOneLabel.SetActive(false);
        }
        else
        {
            nationLink.gameObject.SetActive(false);
            noOneLabel.SetActive(true);
            puppetButton.interactable = false;
        }

        revoltProgress.text = cityToFollow.revoltProgress + "%";
    }

    public void CityDestroyed()
    {
        ClosePopup();
    }

    public void ClosePopup()
    {
        // Removing these first stops EventManager and the city from calling into a destroyed
        // popup. Destroy also leads to OnDisable, which drops the map click handlers.
        EventManager.Instance.onCityDataChanged -= CheckRightfulOwner;
        EventManager.Instance.onCityRightfulnessChanged -= CheckRightfulOwner;
        if (cityToFollow != null)
        {
            cityToFollow.onCityDestroyed -= CityDestroyed;
        }
        Destroy(gameObject);
    }
}
