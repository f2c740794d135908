/*
 * Singleton panel that fills labels, bars, sliders and icons from one Nation and keeps them
 * current. Start caches the session and wires the buttons once. OnSelectedNationChanged redraws
 * through CombineInfo, then re-subscribes to the events of MapManager's nationToDev, and each of
 * those events redraws the whole panel. Update refreshes the flag overlay every frame and redraws
 * when the death state differs from the one captured by the last CombineInfo. Buttons act through
 * GameLogic's selected nation player, while most readouts come from MapManager.
 */
using System.Linq;
using BriveTor;
using BriveTor.ExtensionMethods;
using BriveTor.Rendering;
using BriveTor.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class NationView : MySingleton<NationView>
{
    [SerializeField] public GameObject panelObject;

    [Header("Nation Info")] 
    [SerializeField] public TextMeshProUGUI nationName;
    [SerializeField] public Image color;
    
    [Header("Flag")]
    public Texture2D flag;
    public Texture2D flagOverlay;
    [SerializeField] public Texture2D unknownFlag;
    [SerializeField] public Texture2D flagOverlayTexture;
    [SerializeField] public Image flagImage;
    [SerializeField] public Image flagOverlayImage;
    [SerializeField] public Button flagButton;
    
    [Header("Basic info")] 
    [SerializeField] public TextMeshProUGUI killerText;
    [SerializeField] public Button killerButton;
    [SerializeField] public TextMeshProUGUI originText;
    [SerializeField] public Button originButton;
    [SerializeField] public TextMeshProUGUI activeText;
    
    [Header("Alliances & Puppets")]
    [SerializeField] public GameObject noAllianceSection;
    [SerializeField] public TextMeshProUGUI notAlliedText;
    [SerializeField] public GameObject yesAllianceSection;
    [SerializeField] public TextMeshProUGUI allianceName;
    [SerializeField] public TooltipTrigger allianceTooltip;
    [SerializeField] public Button renameAllianceBtn;
    [SerializeField] public Image unityBar;
    [SerializeField] public Image unityWarning1;
    [SerializeField] public Image unityWarning2;
    [SerializeField] public Image unityGoal1;
    [SerializeField] public Image unityGoal2;
    [SerializeField] public TextMeshProUGUI unityText;
    [SerializeField] public TextMeshProUGUI loyaltyText;
    
    [Header("Puppets")]
    [SerializeField] public GameObject puppetView;
    [SerializeField] public Button removeMasterBtn;
    [SerializeField] public NationLink2 puppetMaster;
    [SerializeField] public GameObject puppetMasterView;
    [SerializeField] public TextMeshProUGUI puppetCountText;
    [SerializeField] public Slider integrationSlider;
    [SerializeField] public Slider seizeSlider;
    
    [Header("Crown Icon")]
    [SerializeField] public Image skull;
    [SerializeField] public Image crown;
    [SerializeField] public Sprite[] crownList;
    
    [Header("Resources")]
    [SerializeField] public TextMeshProUGUI area;
    [SerializeField] public TextMeshProUGUI gold;
    [SerializeField] public Button goldPlus;
    [SerializeField] public Button goldMinus;
    [SerializeField] public Button goldEdit;
    [SerializeField] public GameObject goldEditView;
    [SerializeField] public TMP_InputField goldInput;
    [SerializeField] public Button goldEditAccept;
    [SerializeField] public TextMeshProUGUI luck;
    [SerializeField] public Button luckPlus;
    [SerializeField] public Button luckMinus;
    [SerializeField] public Toggle ceLock;
    [SerializeField] public TextMeshProUGUI revoltChance;
    [SerializeField] public Button revoltChancePlus;
    [SerializeField] public Button revoltChanceMinus;

    [Header("Income")]
    [SerializeField] public TextMeshProUGUI landIncome;
    [SerializeField] public TextMeshProUGUI cityIncome;
    [SerializeField] public TextMeshProUGUI tradeIncome;
    [SerializeField] public TextMeshProUGUI incomeEfficiency;

    [Header("Externals")]
    [SerializeField] public NationActionsView actionsPanel;


    /// <summary>
    /// isDead as captured by the last CombineInfo. Update compares against it to redraw when a
    /// nation dies or revives.
    /// </summary>
    public bool initialDestroyedState;
    public Session session;
    public void Start()
    {
        session = GameSetup.Instance.session;
        // Listeners are added only here, so calling SetupButtons again would register every one of
        // them twice.
        SetupButtons();
    }

    public void SetupButtons()
    {
        // Assumes the gold label's parent carries a Button.
        gold.transform.parent.GetComponent<Button>().onClick.AddListener(() => Logger.Log($"Gold equals to <b>{MapManager.Instance.selectedNation.gold} <sprite name=\"G\"></b>, tap again to encourage penance [..]", Logger.Category.GameEvents));
        flagButton.onClick.AddListener(() => Logger.Log("<size=175%><b> FLAG </b></size>Each nation has a uniquely generated emblem, <color=#" + ColorUtility.ToHtmlStringRGB(MapManager.Instance.nationToDev.color.Inverted()) + ">" + MapManager.Instance.nationToDev.name + "'s</color> is fully original. <b>How're yours?</b>", Logger.Category.GameEvents));
        goldEdit.onClick.AddListener(() => goldEditView.SetActive(true));
        gold.text = MapManager.Instance.nationToDev.gold.ToString("N0");
        // The plus, minus and edit controls change the player of GameLogic's selected nation, not
        // MapManager's nationToDev.
        goldPlus.onClick.AddListener(() => GameLogic.instance.selectedNation.player.ModifySelectedGold(+1));
        goldMinus.onClick.AddListener(() => GameLogic.instance.selectedNation.player.ModifySelectedGold(-1));
        goldEditAccept.onClick.AddListener(() => SubmitGoldInput());
        // Every keystroke runs SubmitGoldInput. It ignores the passed string and reads
        // goldInput.text.
        goldInput.onValueChanged.AddListener(SubmitGoldInput);
        luckPlus.onClick.AddListener(() => GameLogic.instance.selectedNation.player.ModifyLuck(+1));
        luckMinus.onClick.AddListener(() => GameLogic.instance.selectedNation.player.ModifyLuck(-1));
        revoltChancePlus.onClick.AddListener(() => GameLogic.instance.selectedNation.player.ModifyRevoltChance(+1));
        revoltChanceMinus.onClick.AddListener(() => GameLogic.instance.selectedNation.player.ModifyRevoltChance(-1));
        killerButton.onClick.AddListener(() => MapManager.Instance.selectedNation.killedBy.ForEach(nation => Inputs.instance.FocusNationCamera(nation)));
        originButton.onClick.AddListener(() => Inputs.instance.FocusPoint(MapManager.Instance.nationToDev.capital.position));
        removeMasterBtn.onClick.AddListener(RemoveLiege);
    }
    public void RemoveLiege() => GameLogic.instance.selectedNation.player.RemoveLiege(MapManager.Instance.selectedNation);

    public void UpdateFlag()
    {
        // Overlay hands back the previous overlay texture, which is destroyed at once. Because
        // Update calls this every frame, an old overlay texture does not outlive the next frame.
        NationFlagManager.Instance.Overlay(MapManager.Instance.nationToDev?.flag, out Texture2D oldFlagOverlay);
        oldFlagOverlay.DestroyImmediate();
    }
    public void ApplyOverlay(Texture2D flag)
    {
        flagImage.sprite = flag.ToSprite();
        flagOverlayImage.sprite = flagOverlayTexture.ToSprite();
    }
    public void SubmitGoldInput(string _ = "")
    {
        if (GameLogic.instance.selectedNation?.player == null)
            return;

        // On a failed parse TryParse leaves newAmount at 0, so input such as "12a" is reset to
        // "0". SetTextWithoutNotify keeps the reset from firing onValueChanged again.
        if (int.TryParse(goldInput.text, out int newAmount))
            GameLogic.instance.selectedNation.player.SetSelectedGold(newAmount);
        else
            goldInput.SetTextWithoutNotify(newAmount.ToString());
    }

    /// <summary>
    /// CombineInfo must run before FollowNationChanges. The event handlers redraw from nationToDev,
    /// while this first draw uses the nation passed in.
    /// </summary>
    public void OnSelectedNationChanged(Nation nation)
    {
        CombineInfo(nation);
        FollowNationChanges();
    }

    /// <summary>
    /// Combines all of Nation's information into the corresponding UI elements.
    /// </summary>
    public void CombineInfo(Nation nation)
    {
        killerButton.gameObject.SetActive(nation.killedBy.Count > 0);
        
        // Each killer is appended as ", <b>name</b>", and [2..] drops the leading comma and space.
        // This is reached only when killedBy is non-empty, so the string is always long enough.
        killerText.text = (nation.killedBy.Count > 0) ? $"Killer origins: <color=#{nation.killedByString}></color> {nation.killedBy.Aggregate(string.Empty, (acc, kill) => $"{acc}, <b>{kill.name}</b>")[2..]}" : "";
        
        originText.text = (nation != null) ? $"Nation origins: {(nation.originString != null ? $"<color=#{nation.originString}></color>" : "<s color=#2eff2e> FREE </s>")}" : "";
        
        // Both branches show the global game cycle, not a per-nation count.
        activeText.text = nation.active ? $"Alive for "+GameController.Instance.cycle+" days" : "Dead for "+GameController.Instance.cycle+" days";
        activeText.color = nation.active ? Color.green : Color.red;
        
        // Section visibility follows the allied-nations count, while the fields below follow
        // whether an alliance object exists.
        noAllianceSection.SetActive(nation.nationsAlliedWith.Count == 0);
        notAlliedText.text = nation.name + " isn't allied with countries";
        
        yesAllianceSection.SetActive(nation.nationsAlliedWith.Count > 0);
        bool hasAlliance = nation.alliance != null;
        allianceName.text = hasAlliance ? nation.alliance.name : "";
        allianceTooltip.content = hasAlliance ? nation.alliance.warmonger == nation ? "You are the warmonger in " + nation.alliance.name.Bold() + " alliance." : "You are a non-warmonger in " + nation.alliance.name.Bold() + " alliance." : "";
        // The float cast avoids integer division: a unity of 250 against a maximum of 1000 would
        // fill a quarter of the bar.
        unityBar.fillAmount = hasAlliance ? (float)nation.alliance.unity / Const.MAX_ALLIANCE_UNITY : 0;

        unityWarning1.gameObject.SetActive(hasAlliance ? nation.countAllianceUnityWarnings(1) : false);
        unityWarning2.gameObject.SetActive(hasAlliance ? nation.countAllianceUnityWarnings(2) : false);
        unityGoal1.gameObject.SetActive(hasAlliance ? nation.countAllianceUnityIncentive(1) : false);
        unityGoal2.gameObject.SetActive(hasAlliance ? nation.countAllianceUnityIncentive(2) : false);

        unityText.text = hasAlliance ? nation.alliance.unity.ToString("N0")+" / "+Const.MAX_ALLIANCE_UNITY.ToString("N0") : "";
        
        // The puppet section is shown only for nations that are not overlords.
        puppetView.SetActive(!nation.isOverlord);
        puppetMaster.TryGetComponent(out NationLink2 link);
        link.nationId = nation.providersString;
        
        puppetMasterView.SetActive(nation.puppets.Count > 0);
        puppetCountText.text = nation.puppets.Count.ToString("N0") + " puppets";

        // Each provider is appended with a trailing ", ", which [..^2] trims. This runs only when
        // there is at least one provider.
        loyaltyText.text = nation.providers.Count > 0 ? "Providers: " + $"{ nation.providers.Aggregate(string.Empty, (acc, mst) => $"{acc}{mst.providersString}, ")}"[..^2] : "";
        
        int integratedAmount = nation.proportionOfIntegratedPuppets;
        integrationSlider.value = integratedAmount;
        integrationSlider.gameObject.SetActive(integratedAmount > 0);
        
        int seizedAmount = nation.proportionOfSeizedPuppets;
        seizeSlider.value = seizedAmount;
        seizeSlider.gameObject.SetActive(seizedAmount > 0);

        // Local players use sprite 0, External players sprite 1 and all other kinds sprite 2, so
        // crownList needs at least three entries.
        crown.sprite = nation.player.who == Who.Local ? crownList[0] : nation.player.who == Who.External ? crownList[1] : crownList[2];
        skull.gameObject.SetActive(nation.debuffIsCrushing);
        
        area.text = nation.landArea.ToString("N0")+" km²";
        gold.text = nation.gold.ToString("N0") + " <color=#"+ColorUtility.ToHtmlStringRGB(nation.color)+">●</color>";
        luck.text = nation.me.luck.ToPercentage(100).Signed();
        revoltChance.text = (int)nation.revoltPercentage + "%";
        ceLock.transition = nation.player.cultureEnforcementLocked ? Selectable.Transition.None : Selectable.Transition.ColorTint;
        ceLock.interactable = nation.player.cultureEnforcementLocked;
        nationName.text = nation.name;
        // Nation actions are interactable only for Remote players.
        actionsPanel.SetInteractability(nation.player.who == Who.Remote);
        color.color = nation.me.color;

        // Land income is area divided by Const.PASSIVITY_WORTH, plus persMilitaryDescent.meanuess,
        // shown with one decimal and a sign.
        landIncome.text = ((nation.landArea / Const.PASSIVITY_WORTH) + nation.persMilitaryDescent.meanuess).ToString("N1").Signed();
        // Trade income shows 0 whenever Const.IDEAL_ALLOCATED_PROPORTION is set.
        tradeIncome.text = (Const.IDEAL_ALLOCATED_PROPORTION ? 0 : nation.allocatedProportion).ToString("N1").Signed();
        incomeEfficiency.text = "x" + nation.effectiveness.ToString("N1");

        initialDestroyedState = nation.isDead;
    }

    public void Update()
    {
        UpdateFlag();
        // The flag refresh above runs even on frames ShouldWait skips.
        if (ShouldWait())
            return;

        Nation nationToDev = MapManager.Instance.nationToDev;
        if (nationToDev == null)
            return;

        // The death state is checked on nationToDev, but the redraw uses MapManager's
        // selectedNation.
        if (nationToDev.isDead != initialDestroyedState)
            CombineInfo(MapManager.Instance.selectedNation);
    }

    /// <summary>
    /// Needs to be called after selectedNation assignation
    /// </summary>
    public void FollowNationChanges()
    {
        Nation nationToDev = MapManager.Instance.nationToDev;
        if (nationToDev == null)
            return;
        // Each handler is removed before it is added, so repeated calls for the same nation keep
        // at most one registration of each.
        nationToDev.OnLosePrimaryCity -= LostPrimaryCity;
        nationToDev.OnTransferCity -= CityTransferred;
        nationToDev.OnSurrender -= Surrendered;
        nationToDev.OnConquest -= Conquest;
        nationToDev.OnPuppetIntegrated -= PuppetIntegrated;
        nationToDev.allegianceChanged -= AllegianceChange;
        nationToDev.OnPuppetGifted -= PuppetGifted;
        nationToDev.OnPuppetSeized -= PuppetSeized;
        nationToDev.OnConquer -= Conquered;
        nationToDev.OnUpdateResource -= UpdateResource;
        nationToDev.OnUpdateResource += UpdateResource;
        nationToDev.OnLosePrimaryCity += LostPrimaryCity;
        nationToDev.OnTransferCity += CityTransferred;
        nationToDev.OnSurrender += Surrendered;
        nationToDev.OnConquest += Conquest;
        nationToDev.OnPuppetIntegrated += PuppetIntegrated;
        nationToDev.allegianceChanged += AllegianceChange;
        nationToDev.OnPuppetGifted += PuppetGifted;
        nationToDev.OnPuppetSeized += PuppetSeized;
        nationToDev.OnConquer += Conquered;
    }

    /// <summary>
    /// Every nation event redraws the whole panel from the current nationToDev.
    /// </summary>
    public void CityTransferred() => CombineInfo(MapManager.Instance.nationToDev);
    public void Surrendered() => CombineInfo(MapManager.Instance.nationToDev);
    public void Conquest() => CombineInfo(MapManager.Instance.nationToDev);
    public void PuppetIntegrated() => CombineInfo(MapManager.Instance.nationToDev);
    public void LostPrimaryCity() => CombineInfo(MapManager.Instance.nationToDev);
    public void AllegianceChange() => CombineInfo(MapManager.Instance.nationToDev);
    public void PuppetGifted() => CombineInfo(MapManager.Instance.nationToDev);
    public void Conquered() => CombineInfo(MapManager.Instance.nationToDev);
    public void PuppetSeized() => CombineInfo(MapManager.Instance.nationToDev);
    public void ClickName() => Inputs.instance.FocusNationCamera(MapManager.Instance.nationToDev);
    public void SetCultureEnforcementLock(bool isOn)
    {
        // Does nothing when no nation or player is selected.
        if (GameLogic.instance.selectedNation?.player == null)
            return;
        GameLogic.instance.selectedNation.player.cultureEnforcementLocked = isOn;
    }
    public void UpdateResource(string name) => CombineInfo(MapManager.Instance.nationToDev);

    public void RenameAlliance()
    {
        if (MapManager.Instance.nationToDev.alliance == null)
            return;
    }
}
