using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DG.Tweening;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HistoryLogManager : MySingleton<HistoryLogManager> {
    [SerializeField] public Transform modalWindow;
    [SerializeField] public Image background;

    [SerializeField] public TMP_InputField search;

    [SerializeField] public ScrollRect scrollRect;
    [SerializeField] public Transform content;
    [SerializeField] public GameObject yearRowPrefab;
    [SerializeField] public GameObject itemRowPrefab;
    [SerializeField] public Button closeButton;
    
    public bool isActive;
    public Sequence sequence;
    public const float UI_TRANSITION_TIME = 0.5f;

    [Header("Icons")]
    [SerializeField] public Sprite warSprite;
    [SerializeField] public Sprite deathSprite;
    [SerializeField] public Sprite allySprite;
    [SerializeField] public Sprite revoltSprite;
    [SerializeField] public Sprite puppetSprite;

    [Header("Toggles")]
    [SerializeField] public Toggle warToggle;
    [SerializeField] public Toggle deathToggle;
    [SerializeField] public Toggle allyToggle;
    [SerializeField] public Toggle revoltToggle;
    [SerializeField] public Toggle puppetToggle;
    
    [SerializeField] public Button saveHistoryButton;

    public List<HistoryLogItem> logItems;
    public List<HistoryLogRow> rowItems;
    public Dictionary<int, GameObject> yearRowItems;

    public override void Awake() {
        base.Awake();

        warToggle.onValueChanged.AddListener(OnFilterChanged);
        deathToggle.onValueChanged.AddListener(OnFilterChanged);
        allyToggle.onValueChanged.AddListener(OnFilterChanged);
        revoltToggle.onValueChanged.AddListener(OnFilterChanged);
        puppetToggle.onValueChanged.AddListener(OnFilterChanged);
        
        search.onValueChanged.AddListener(OnSearchInputChanged);
        
        saveHistoryButton.onClick.AddListener(SaveHistoryFile);
    }

    public void OnFilterChanged(bool a = true) {

        foreach (var row in rowItems) {

            row.gameObject.SetActive(row.Filter(search.text, GetFilteredTypes()));
        }
    }

    public void OnSearchInputChanged(string input) {

        inputTimer = 0.5f;
    }

    public float inputTimer;
    public void Update() {

        if (inputTimer > 0) {
            inputTimer -= Time.deltaTime;
            if (inputTimer <= 0) {
                inputTimer = 0;
                OnFilterChanged();
            }
        }
    }

    public List<HistoryLogItem.HistoryLogType> GetFilteredTypes() {

        List<HistoryLogItem.HistoryLogType> filter = new List<HistoryLogItem.HistoryLogType>();

        if (warToggle.isOn) {
            filter.Add(HistoryLogItem.HistoryLogType.ConqueredBy);
            filter.Add(HistoryLogItem.HistoryLogType.DeclaredWar);
        }
        
        if (deathToggle.isOn) {
            // nothing, no types currently
        }
        
        if (allyToggle.isOn) {
            filter.Add(HistoryLogItem.HistoryLogType.FormedAlliance);
            filter.Add(HistoryLogItem.HistoryLogType.JoinedAlliance);
            filter.Add(HistoryLogItem.HistoryLogType.LeftAlliance);
            filter.Add(HistoryLogItem.HistoryLogType.AllianceDisband);
            filter.Add(HistoryLogItem.HistoryLogType.UnionFormed);
            filter.Add(HistoryLogItem.HistoryLogType.UnionSplit);
            filter.Add(HistoryLogItem.HistoryLogType.UnionUnified);
        }
        
        if (revoltToggle.isOn) {
            filter.Add(HistoryLogItem.HistoryLogType.Revolted);
            filter.Add(HistoryLogItem.HistoryLogType.NationUnited);
        }
        
        if (puppetToggle.isOn) {
            filter.Add(HistoryLogItem.HistoryLogType.GainedPuppet);
            filter.Add(HistoryLogItem.HistoryLogType.ReleasedPuppet);
        }

        return filter;
    }

    public void AddEvent(HistoryLogItem.HistoryLogType logType, params object[] parameters) {

        var newItem = new HistoryLogItem() {
            type = logType,
            parameters = parameters,
            strings = parameters?.Select(param => param?.ToString()).ToArray(),
            time = Timeline.year,
        };

        logItems.Add(newItem);

        rowItems.Add(Instantiate(itemRowPrefab, content).GetComponent<HistoryLogRow>());

        rowItems[rowItems.Count - 1].Initialize(newItem, GetSprite(logType));
        rowItems[rowItems.Count - 1].gameObject.SetActive(rowItems[rowItems.Count - 1].Filter(search.text, GetFilteredTypes()));
    }

    public void LoadEvents(List<HistoryLogItem> items) {

        logItems = items;
        rowItems = new List<HistoryLogRow>();
        yearRowItems = new Dictionary<int, GameObject>();
        
        foreach (var item in logItems) {

            rowItems.Add(Instantiate(itemRowPrefab, content).GetComponent<HistoryLogRow>());

            rowItems[rowItems.Count - 1].Initialize(item, GetSprite(item.type));
            rowItems[rowItems.Count - 1].gameObject.SetActive(rowItems[rowItems.Count - 1].Filter(search.text, GetFilteredTypes()));
        }
    }

    public void ShowView() {

        // go to main map
        if (Map.instance.targetMapMode != MapMode.Political) {
            Map.instance.setTargetMapMode(MapMode.Political);
        }
        
        Close();
    }

    public void ClearOldStuff() {

        List<GameObject> leftovers = new List<GameObject>();

        for (int i = 0; i < content.childCount; i++) {
            leftovers.Add(content.GetChild(i).gameObject);
        }

        foreach (var element in leftovers) {
            Destroy(element.gameObject);
        }
    }

    public Sprite GetSprite(HistoryLogItem.HistoryLogType type) {

        switch (type) {
            case HistoryLogItem.HistoryLogType.ConqueredBy:
            case HistoryLogItem.HistoryLogType.DeclaredWar:
                return warSprite;
            
            case HistoryLogItem.HistoryLogType.Revolted:
            case HistoryLogItem.HistoryLogType.NationUnited:
                return revoltSprite;
            
            case HistoryLogItem.HistoryLogType.FormedAlliance:
            case HistoryLogItem.HistoryLogType.JoinedAlliance:
            case HistoryLogItem.HistoryLogType.LeftAlliance:
            case HistoryLogItem.HistoryLogType.AllianceDisband:
            case HistoryLogItem.HistoryLogType.UnionFormed:
            case HistoryLogItem.HistoryLogType.UnionSplit:
            case HistoryLogItem.HistoryLogType.UnionUnified:
                return allySprite;
            
            case HistoryLogItem.HistoryLogType.GainedPuppet:
            case HistoryLogItem.HistoryLogType.ReleasedPuppet:
                return puppetSprite;
            
            default:
                return deathSprite;
        }
    }

    public void Show() {

        var pivotPosition = new Vector2(0, 1);
        var anchoredPosition = new Vector2(0,0);
        
        if (Settings.rememberWindowPositions) {
            pivotPosition = Settings.windowPivots[modalWindow.gameObject.name];
            anchoredPosition = Settings.windowPositions[modalWindow.gameObject.name];
        }
        
        Vector2[] startPositions = {
            // top left
            new Vector2(0, 1),
            // bottom left
            new Vector2(0, 0),
            // middle
            new Vector2(0.5f, 0.5f),
            // top right
            new Vector2(1, 1),
        };
            
        var startPosition =
            pivotPosition == new Vector2(0, 1) ? startPositions[0] :
            pivotPosition == new Vector2(0, 0) ? startPositions[1] :
            pivotPosition == new Vector2(0.5f, 0.5f) ? startPositions[2] :
            startPositions[3];
            
        modalWindow.GetComponent<RectTransform>().pivot = startPosition;

        if (sequence.IsActive()) sequence.Complete();

        sequence = DOTween.Sequence();

        var backgroundColor = background.color;
        sequence.Append(background.DOColor(new Color(backgroundColor.r, backgroundColor.g, backgroundColor.b, 0.25f),
            UI_TRANSITION_TIME));

        var frameScale = modalWindow.localScale;
        Vector3[] startSizes = {
            new Vector3(modalWindow.localScale.x * 0.01f, modalWindow.localScale.y * 0.01f),
            new Vector3(modalWindow.localScale.x * 0.01f, modalWindow.localScale.y * 0.01f),
            new Vector3(modalWindow.localScale.x * 0.01f, modalWindow.localScale.y * 0.01f),
            new Vector3(modalWindow.localScale.x * 0.01f, modalWindow.localScale.y * 0.01f),
        };
        
        var frameStartSize =
            pivotPosition == new Vector2(0, 1) ? startSizes[0] :
            pivotPosition == new Vector2(0, 0) ? startSizes[1] :
            pivotPosition == new Vector2(0.5f, 0.5f) ? startSizes[2] :
            startSizes[3];
            
        modalWindow.localScale = frameStartSize;
        sequence.Join(modalWindow.DOScale(frameScale, UI_TRANSITION_TIME)).SetEase(Ease.OutBounce);

        modalWindow.GetComponent<RectTransform>().anchoredPosition = new Vector2(60, -60);
        sequence.Join(modalWindow.GetComponent<RectTransform>()
            .DOAnchorPos(anchoredPosition, UI_TRANSITION_TIME)
            .SetEase(Ease.OutBounce));

        sequence.Play();
        sequence.OnComplete(() => isActive = true);

        gameObject.SetActive(true);
    }

    public void Close() {

        if (sequence.IsActive()) sequence.Complete();

        sequence = DOTween.Sequence();

        var backgroundColor = background.color;
        sequence.Append(background
            .DOColor(new Color(backgroundColor.r, backgroundColor.g, backgroundColor.b, 0),
                UI_TRANSITION_TIME).SetEase(Ease.Linear));

        sequence.Join(modalWindow.DOScale(new Vector3(0, 0, modalWindow.localScale.z), UI_TRANSITION_TIME)).SetEase(Ease.InCubic);

        modalWindow.GetComponent<RectTransform>().anchoredPosition = new Vector2(60, -60);
        sequence.Join(modalWindow.GetComponent<RectTransform>()
            .DOAnchorPos(new Vector2(-60, 60), UI_TRANSITION_TIME)
            .SetEase(Ease.InCubic));

        sequence.Play();
        sequence.OnComplete(() => isActive = false);

        background.raycastTarget = false;
    }

    public void OnDisable() {

        isActive = false;

        background.color = new Color(background.color.r, background.color.g, background.color.b, 0);
    }

    public void SaveData(GameData data, bool scenario) {

        // don't save data if we're editing a scenario
        if (!scenario) {
            data.history = logItems;
        }
    }

    public void SaveHistoryFile() {
        
        // create json
        var jsonExport = JsonConvert.SerializeObject(logItems, Formatting.Indented, new JsonSerializerSettings {
            Formatting = Formatting.None,
            NullValueHandling = NullValueHandling.Ignore,
            PreserveReferencesHandling = PreserveReferencesHandling.None,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        });
        
        // write file
        var path = Application.persistentDataPath + "/" + "History .wfo.json";
        #if PLATFORM_STANDALONE_WIN
        path = path.Replace(@"/", @"\");   // For windows
        #endif
        
        var streamWriter = new StreamWriter(path);
        streamWriter.Write(jsonExport);
        streamWriter.Close();
    }
}

[Serializable]
public class HistoryLogItem {
    
    public HistoryLogType type;
    
    public object[] parameters;
    
    public string[] strings;
    
    public float time;

    public int GetMonthScaleYear() {

        return (int)Timeline.GetMonthYearData(time).Item1;
    }

    public int GetDayScaleYear() {

        return (int)Timeline.GetDayYearData(time).Item1;
    }

    public string GetMonthText() {

        var dateData = Timeline.GetMonthYearData(time);
        
        if (dateData.Item1 >= 0) {
            return (((int)dateData.Item2 + 1).ToString("00") + "/" + dateData.Item1.ToString()).ToUpper();
        }
        else {
            return (((int)dateData.Item2 + 1).ToString("00") + "/" + Mathf.Abs((int)dateData.Item1) + " BCE").ToUpper();
        }
    }

    public string GetText() {

        parameters = parameters?.Select(p => p is long id ? (int)id : p).ToArray(); // read back from JSON, ids are longs
        switch (type) {
            case HistoryLogType.ConqueredBy:
                return LocalisationSystem.GetLocalisedValue(LocalisationSystem.Instance.nationHistory, "Wars_ConqueredBy",
                    MapController.CountryRiskString((int)parameters[0]),
                    MapController.CountryRiskString((int)parameters[1]));
            
            case HistoryLogType.DeclaredWar:
                return LocalisationSystem.GetLocalisedValue(LocalisationSystem.Instance.nationHistory, "Wars_DeclaredWar",
                    strings[0],
                    MapController.CountryRiskString((int)parameters[1]));
            
            case HistoryLogType.Revolted:
                return LocalisationSystem.GetLocalisedValue(LocalisationSystem.Instance.nationHistory, "Revolts_Revolted",
                    MapController.CountryRiskString((int)parameters[0]),
                    MapController.CountryRiskString((int)parameters[1]));
            
            case HistoryLogType.NationUnited:
                return LocalisationSystem.GetLocalisedValue(LocalisationSystem.Instance.nationHistory, "Revolts_NationUnited",
                    MapController.CountryRiskString((int)parameters[0]));
            
            case HistoryLogType.FormedAlliance:
                return LocalisationSystem.GetLocalisedValue(LocalisationSystem.Instance.nationHistory, "Alliances_FormedAlliance",
                    strings[0],
                    MapController.CountryRiskString((int)parameters[3]));
            
            case HistoryLogType.JoinedAlliance:
                return LocalisationSystem.GetLocalisedValue(LocalisationSystem.Instance.nationHistory, "Alliances_JoinedAlliance",
                    MapController.CountryRiskString((int)parameters[0]),
                    strings[1]);
            
            case HistoryLogType.LeftAlliance:
                return LocalisationSystem.GetLocalisedValue(LocalisationSystem.Instance.nationHistory, "Alliances_LeftAlliance",
                    MapController.CountryRiskString((int)parameters[0]),
                    strings[1]);
            
            case HistoryLogType.AllianceDisband:
                return LocalisationSystem.GetLocalisedValue(LocalisationSystem.Instance.nationHistory, "Alliances_AllianceDisband",
                    strings[0],
                    MapController.CountryRiskString((int)parameters[3]));
            
            case HistoryLogType.UnionFormed:
                return LocalisationSystem.GetLocalisedValue(LocalisationSystem.Instance.nationHistory, "Alliances_UnionFormed",
                    strings[0],
                    "");
            
            case HistoryLogType.UnionSplit:
                return LocalisationSystem.GetLocalisedValue(LocalisationSystem.Instance.nationHistory, "Alliances_UnionSplit",
                    strings[0],
                    "");
            
            case HistoryLogType.UnionUnified:
                return LocalisationSystem.GetLocalisedValue(LocalisationSystem.Instance.nationHistory, "Alliances_UnionUnified",
                    strings[0],
                    "");
            
            case HistoryLogType.GainedPuppet:
                return LocalisationSystem.GetLocalisedValue(LocalisationSystem.Instance.nationHistory, "Puppets_GainedPuppet",
                    MapController.CountryRiskString((int)parameters[0]),
                    MapController.CountryRiskString((int)parameters[1]));
            
            default:
                return LocalisationSystem.GetLocalisedValue(LocalisationSystem.Instance.nationHistory, "Puppets_ReleasedPuppet",
                    MapController.CountryRiskString((int)parameters[1]),
                    MapController.CountryRiskString((int)parameters[0]));
        }
    }
    
    // for filtering
    public string GetKey() {

        switch (type) {
            case HistoryLogType.ConqueredBy:
                return "Wars_ConqueredBy";
            
            case HistoryLogType.DeclaredWar:
                return "Wars_DeclaredWar";
            
            case HistoryLogType.Revolted:
                return "Revolts_Revolted";
            
            case HistoryLogType.NationUnited:
                return "Revolts_NationUnited";
            
            case HistoryLogType.FormedAlliance:
                return "Alliances_FormedAlliance";
            
            case HistoryLogType.JoinedAlliance:
                return "Alliances_JoinedAlliance";
            
            case HistoryLogType.LeftAlliance:
                return "Alliances_LeftAlliance";
            
            case HistoryLogType.AllianceDisband:
                return "Alliances_AllianceDisband";
            
            case HistoryLogType.UnionFormed:
                return "Alliances_UnionFormed";
            
            case HistoryLogType.UnionSplit:
                return "Alliances_UnionSplit";
            
            case HistoryLogType.UnionUnified:
                return "Alliances_UnionUnified";
            
            case HistoryLogType.GainedPuppet:
                return "Puppets_GainedPuppet";
            
            default:
                return "Puppets_ReleasedPuppet";
        }
    }

    public HistoryLogItem DeepCopy() {
        return new HistoryLogItem() {
            time = time,
            type = type,
            parameters = parameters,
            strings = strings
        };
    }
    
    public enum HistoryLogType {
        ConqueredBy,
        DeclaredWar,
        
        Revolted,
        FormedAlliance,
        JoinedAlliance,
        
        GainedPuppet,
        ReleasedPuppet,
        
        NationUnited,
        LeftAlliance,
        AllianceDisband,
        UnionFormed,
        UnionSplit,
        UnionUnified,
    }
}
