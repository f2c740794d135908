/*
 * Runs the flag-pack side panel. LoadFlagGroups turns every pack in Land.defaultFlags into a
 * FlagGroup, collects that group's flag names from the matching keys of Land.deprecatedFlags, and
 * builds one toggle per group. Choosing a group goes through SelectGroup, which updates the title
 * and preview, copies the group texture into the shared ModalFlagPainter and then resets the flag
 * choice through SelectDefaultFlag. selectedGroup and selectedName are shared state that almost
 * every method reads, and flagGroupsLoaded must be set to false before LoadFlagGroups will rebuild
 * anything. A group's flags live as slices of one tall texture: GetNewFlagCanvas grows it by one
 * slot, and GetFlagColorsAtIndex and PutFlagToCanvasAtIndex address the slices by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Utilities;
using static Services;

public partial class ModalFlagDefaultFlags : MonoBehaviour
{
    /// <summary>
    /// Guard for LoadFlagGroups: while it is true the method returns at once, so every caller that
    /// wants a rebuild sets it to false first.
    /// </summary>
    public bool flagGroupsLoaded;
    /// <summary>
    /// Refilled with new FlagGroup objects on every load, so positions and references taken before
    /// a reload refer to the old list.
    /// </summary>
    public List<FlagGroup> flagGroups;
    /// <summary>
    /// Null right after a confirmed group deletion until LoadFlagGroups picks the first group; most
    /// methods here dereference it without a check.
    /// </summary>
    public FlagGroup selectedGroup;
    /// <summary>
    /// An empty string means no flag is chosen, and CheckButtonStates then disables the apply
    /// button.
    /// </summary>
    public string selectedName;
    
    [SerializeField] public ModalFlagPainter painter;

    [SerializeField] public GameObject leftPanel;

    [SerializeField] public GameObject rightPanel;

    [Header("Flag Pack UI")]
    [SerializeField] public Transform groupListContent;
    [SerializeField] public GameObject groupTogglePrefab;
    [SerializeField] public ToggleGroup groupToggleGroup;
    [SerializeField] public TextMeshProUGUI selectedGroupTitle;
    [SerializeField] public TextMeshProUGUI unsavedChangesText;
    [SerializeField] public Button toggleViewBtn;
    [SerializeField] public Button addFlagBtn;
    [SerializeField] public Button removeFlagBtn;
    [SerializeField] public Button saveGroupBtn;
    [SerializeField] public Button revertChangesBtn;
    [SerializeField] public Button deleteGroupBtn;
    [SerializeField] public Button newGroupBtn;
    [SerializeField] public Button shareGroupBtn;

    [Header("Flag List UI")]
    [SerializeField] public Texture2D emptyFlag;
    [SerializeField] public Image previewImage;
    [SerializeField] public Button applyFlagButton;
    [SerializeField] public TMP_InputField search;
    [SerializeField] public Transform flagListContent;
    [SerializeField] public GameObject flagTogglePrefab;
    [SerializeField] public ToggleGroup flagToggleGroup;


    public string textFilter = "";
    /// <summary>
    /// Scratch texture that DeleteGroup, ApplyFlag and SelectDefaultFlag each overwrite; no state
    /// passes between them through it.
    /// </summary>
    public Texture2D defaultFlag;

    /// <summary>
    /// Static, so any code can report a flag change by name with the edited and deleted flags;
    /// Start adds this instance's handler.
    /// </summary>
    public static Action<string, bool, bool> onFlagEditedOrDeleted;
    public void OnFlagEditedOrDeleted(string name, bool edited, bool deleted)
    {
       // Reports about any flag other than the selected one are ignored. When both flags are true
       // the deleted branch runs last, so the selection ends on "LE FLAG".
       if (selectedName != name)
            return;
       if (edited)
            SelectDefaultFlag(name);
       if (deleted)
            SelectDefaultFlag("LE FLAG");
    }

    public void Start()
    {
        onFlagEditedOrDeleted += OnFlagEditedOrDeleted;
        LoadFlagGroups();
        // LoadFlagGroups has just set the guard to true, so resetting it here lets the next
        // Initialize call rebuild the groups again.
        flagGroupsLoaded = false;
    }
    
    public void RevertChanges()
    {
        // Taken before the reload because Initialize replaces every FlagGroup. It is -1 when no
        // group lists the selected name, and the bound check below then skips reapplying the flag.
        int selectedDefaultFlagIndex = flagGroups.IndexOf(flagGroups.FirstOrDefault(c => c.flagNames.Contains(selectedName)));
        // Each UnsavedChanges call fires the group's handler, which shows or hides the shared
        // unsavedChangesText.
        flagGroups.ForEach(g=>{g.UnsavedChanges(false); g.savedLocally = false;});
        flagGroupsLoaded = false;
        Initialize();
        flagGroupsLoaded = false;
        // Throws when loading left no group in the list.
        SelectGroup(flagGroups[0]);
        SelectDefaultFlag(selectedName);
        // The index comes from the old list and is reused on the rebuilt one, so it is checked
        // only against the new Count.
        if (selectedDefaultFlagIndex >= 0 && selectedDefaultFlagIndex < flagGroups.Count)
            Land.ApplyDefaultFlag(flagGroups[selectedDefaultFlagIndex].groupName, selectedName);

    }

    public void Initialize(){
        LoadFlagGroups();
    }

    /// <summary>
    /// Shows or hides the panel, and showing needs a non-null selectedGroup. A missing group
    /// texture is replaced by a canvas one slot larger. A custom group whose first pixel carries
    /// the empty-canvas marker colour previews emptyFlag instead, while a built-in group previews
    /// the first entry of its pack.
    /// </summary>
    public void Display(bool turnOn)
    {
        gameObject.SetActive(turnOn);
        if (turnOn)
        {
            CheckButtonStates();
            if (selectedGroup.groupTexture == null)
                selectedGroup.groupTexture = GetNewFlagCanvas(selectedGroup.flagNames.Count);
            Texture2D preview;
            if (selectedGroup.IsCustom())
                preview = selectedGroup.groupTexture.GetPixel(0, 0) == Utilities.STRING_FLAG_MARKER.ToColor() ? emptyFlag : selectedGroup.groupTexture;
            else
                preview = ((Texture2D)Land.defaultFlags[selectedGroup.groupName][0]);
            previewImage.sprite = Sprite.Create(preview, new Rect(0, 0, preview.width, preview.height), new Vector2(0.5f, 0.5f));
            // The painter gets a fresh canvas only when it has none; otherwise it takes a pixel
            // copy of the group texture.
            if (painter.flag == null)
                painter.flag = GetNewFlagCanvas(selectedGroup.flagNames.Count);
            else
                painter.flag.PixelsFromTexture(selectedGroup.groupTexture);
        }
    }

    public void DisplayToggle()
    {
        Display(!gameObject.activeSelf);
    }

    /// <summary>
    /// ModalFlagWindow.Update polls this every frame. A custom group can grow to 10 flags and
    /// shrink to 1. Saving needs pending changes and at least one flag. Deleting needs a custom
    /// group with no pending changes, or any empty group. Example: a custom group with 3 flags and
    /// pending changes enables save, revert and remove, but not delete.
    /// </summary>
    public void CheckButtonStates()
    {
        if (selectedGroup == null)
            return;

        toggleViewBtn.interactable = true;
        addFlagBtn.interactable = selectedGroup.flagNames.Count < 10 && selectedGroup.IsCustom();
        saveGroupBtn.interactable = selectedGroup.unsavedChanges && selectedGroup.IsCustom() && selectedGroup.HasAtLeast1Flag();
        revertChangesBtn.interactable = selectedGroup.unsavedChanges && selectedGroup.IsCustom();
        deleteGroupBtn.interactable = (!selectedGroup.unsavedChanges && selectedGroup.IsCustom()) || !selectedGroup.HasAtLeast1Flag();
        removeFlagBtn.interactable = selectedGroup.flagNames.Count > 1 && selectedGroup.IsCustom();
        applyFlagButton.interactable = selectedName != "";
        shareGroupBtn.interactable = selectedGroup.IsCustom() && selectedGroup.HasAtLeast1Flag();
    }

    public void NewGroup()
    {
        // A minimum length of 1 keeps the confirm button off until a name is typed, and the
        // callback ignores a null name.
        ModalInputPanel.instance.ShowLoc("MODAL_FLAGS_NEW_TITLE", "MODAL_FLAGS_NEW_DESC", "", 1, delegate (string name)
        {
            if (name != null)
            {
                ModalWindowPanel.instance.Show(Localization.Get("MODAL_FLAGS_CREATE_SUCCESS_TITLE"), null, string.Format(Localization.Get("MODAL_FLAGS_CREATE_SUCCESS_DESC"), name), "CONFIRM", "CANCEL", null, delegate
                {
                    // The copy is registered under the new name, and a group with that name exists
                    // in flagGroups only after the forced reload. SelectGroup ignores the null
                    // that FirstOrDefault returns when the group is missing.
                    selectedGroup.CopyAsNewGroup(name);
                    flagGroupsLoaded = false;
                    LoadFlagGroups();
                    SelectGroup(flagGroups.FirstOrDefault(c => c.groupName == name));
                }, delegate
                {
                    ModalConfirmWindow.Show(
                        Localization.Get("MODAL_FLAGS_CANCEL_CREATE_TITLE"),
                        Localization.Get("MODAL_FLAGS_CANCEL_CREATE_DESC"),
                        delegate
                        {
                            // Confirming the cancel calls LoadFlagGroups, which returns at once
                            // while flagGroupsLoaded is true. Declining restarts the whole naming
                            // dialog.
                            LoadFlagGroups();
                        }, 
                        delegate
                        {
                            NewGroup();
                        },
                        null,
                        null,
                        Localization.Get("CONFIRM"),
                        Localization.Get("CANCEL")
                        );
                });
            }
        });
    }

    public void SaveGroup()
    {
        // The flag is cleared first so the unsaved text hides; SaveToLocal then writes the pack
        // and empties the pending lists.
        selectedGroup.UnsavedChanges(false);
        selectedGroup.SaveToLocal();
    }

    public void DeleteGroup()
    {
        // With a flag selected, the window's nation is reset at once to the texture of the
        // Land.DEFAULT_PACK entry. This happens before the confirmation that GroupDeleted opens.
        // The player's nation also gets Apply called on that texture.
        if (selectedName != "")
        {
            defaultFlag = Land.deprecatedFlags[Land.DEFAULT_PACK].texture;
            Nation selectedEntry = ModalFlagWindow.instance.nation;
            selectedEntry.SetFlag(defaultFlag);
            if (selectedEntry == GameManager.instance.playerNation)
                defaultFlag.Apply();
        }
        // Only custom groups raise onGroupDeleted, whose handler from LoadFlagGroups asks for
        // confirmation; built-in groups are left as they are.
        selectedGroup.GroupDeleted();
    }

    public void ShareGroup()
    {
        string name = selectedGroup.groupName;
        // Falls back to "Player" when PlayerPrefs holds no player name.
        string author = PlayerPrefs.GetString("Player name", "Player");
        string version = Application.version;
        // The whole group texture, with every slice, goes into the item as a base64 PNG, and the
        // same texture is passed to the upload.
        string flags = Convert.ToBase64String(selectedGroup.groupTexture.EncodeToPNG());
        string itemContent = new WorkshopItemContent(name, author, version, flags, WorkshopContentType.DefaultFlag).ToJson();
        Debug.Log(itemContent);
        // Path.GetRandomFileName gives each upload a fresh random local name.
        SteamWorkshop.BeginUpload(System.IO.Path.GetRandomFileName(), itemContent, selectedGroup.groupTexture);
    }

    public Color[] GetFlagColorsAtIndex(int index, Texture2D flagCanvas)
    {
        Vector2Int canvasSize = new Vector2Int(flagCanvas.width, flagCanvas.height);
        // Slots 0 to 5 start at 0 to 5 twelfths of the canvas pixel count. From index 6 on, the
        // same slots repeat, shifted by width/11 pixels for each group of six. Example: a 64×128
        // canvas has 8192 pixels and one twelfth is 682, so index 3 starts at 2046 and index 7 at
        // 682 + 5 = 687.
        int pixelOffset = canvasSize.x * canvasSize.y / 12 * ((index % 2) + (((index/2) % 3) * 2)) + (canvasSize.x / 11) * (index/6);
        Color[] colorArray = flagCanvas.GetPixelData<Color32>(0).Select(c => c.ToColor()).ToArray();
        // The result has the full canvas size. When fewer pixels than that remain after the
        // offset, a short row slice makes Array.Copy throw, and CreateFlagToggle catches that.
        colorArray = colorArray.Skip(pixelOffset).Take(canvasSize.x*canvasSize.y).ToArray();
        Color[] flag = new Color[canvasSize.x * canvasSize.y];
        for (int i = 0; i < canvasSize.y; i++)
        {
            Color[] slice = colorArray.Skip(i * canvasSize.x).Take(canvasSize.x).ToArray();
            Array.Copy(slice, 0, flag, i * canvasSize.x, canvasSize.x);
        }
        return flag;
    }
    /// <summary>
    /// Uses the painter's size, not flagCanvas's, for both the offset and the block size, so colors
    /// must hold at least that many pixels.
    /// </summary>
    public void PutFlagToCanvasAtIndex(int index, Color[] colors, Texture2D flagCanvas)
    {
        Vector2Int canvasSize = painter.flag.GetSize();
        int pixelOffset = canvasSize.x * canvasSize.y / 12 * ((index % 2) + (((index/2) % 3) * 2)) + (canvasSize.x / 11) * (index/6);
        Color[] newFlag = new Color[canvasSize.x * canvasSize.y];
        for (int i = 0; i < canvasSize.y; i++)
        {
            Color[] slice = colors.Skip(i * canvasSize.x).Take(canvasSize.x).ToArray();
            Array.Copy(slice, 0, newFlag, i * canvasSize.x, canvasSize.x);
        }
        // Keeps the canvas pixels before the offset, puts the new block there and appends whatever
        // lies past offset plus block. Example: a 32×32 painter flag on a 32×64 canvas at index 1
        // gives offset 1024/12 = 85, so 85 kept pixels, 1024 new ones and the last 939 make 2048
        // in total.
        newFlag = flagCanvas.GetPixelData<Color32>(0).Select(c => c.ToColor()).ToArray().Take(pixelOffset).ToArray()
            .Concat(newFlag).Concat(flagCanvas.GetPixelData<Color32>(0).Select(c => c.ToColor()).ToArray().Skip(pixelOffset + newFlag.Length)).ToArray();
        flagCanvas.SetPixelData(newFlag.Select(c => (Color32)c).ToArray(), 0);
        flagCanvas.Apply();
    }

    public Texture2D GetNewFlagCanvas(int flagCount)
    {
        // The canvas takes its width and slot height from the painter's current flag, or from
        // baseFlagTexture when the painter has none.
        Texture2D packTexture = painter.flag != null ? painter.flag : painter.baseFlagTexture;
        int currentSize = flagCount * packTexture.width * packTexture.height;
        int nextSize = (flagCount+1) * packTexture.width * packTexture.height;
        // Because nextSize exceeds currentSize by exactly one slot, this works out to half of
        // currentSize.
        int offset = (nextSize - Mathf.Abs(nextSize - currentSize)) / 2;
        Texture2D newTexture = new Texture2D(
            packTexture.width, 
            packTexture.height * (flagCount + 1), 
            TextureFormat.RGBA32, 
            false
        );
        newTexture.filterMode = FilterMode.Point;
        // Entries that are never set keep the default Color, which is transparent black.
        Color[] newPixels = new Color[nextSize];
        for (int i = 0; i < packTexture.GetPixelData<Color32>(0).Select(c => c.ToColor()).ToArray().Length; ++i)
        {
            // The source flag is written starting half a slot in and wraps modulo the array
            // length. Example: a 32×32 source with flagCount 2 gives slots of 1024 pixels,
            // currentSize 2048 and nextSize 3072, so the source lands on 512 to 1535.
            newPixels[((nextSize - currentSize)/2 + i) % newPixels.Length] = packTexture.GetPixelData<Color32>(0).Select(c => c.ToColor()).ToArray()[i];
        }
        for (int i = 0; i < (nextSize - currentSize); i++)
        {
            // Fills one slot starting at currentSize/2 with a marker colour that alternates with
            // the parity of flagCount. In the example, 1024 to 2047 get the marker and overwrite
            // the upper half of the copied source. With flagCount 0 the marker covers the whole
            // canvas, which is what the emptyFlag previews check for at pixel (0, 0).
            newPixels[(i + offset) % newPixels.Length] = flagCount % 2 == 0 ? STRING_FLAG_MARKER.ToColor() : "twttnkhyprobmwvsvnsdhdn".ToColor();
        }
        newTexture.SetPixelData(newPixels.Select(c => (Color32)c).ToArray(), 0);
        newTexture.SetPixels(newPixels);
        newTexture.Apply();
        return newTexture;
    }

    public void AddFlag()
    {
        Texture2D newFlagCanvas = GetNewFlagCanvas(selectedGroup.flagNames.Count);
        // Names follow groupName_count and skip upward past names already in Land.deprecatedFlags.
        // Example: group "Pack" with 3 flags tries "Pack_3", then "Pack_4" if that is taken.
        string newName = selectedGroup.groupName + "_" + selectedGroup.flagNames.Count;
        int suffix = selectedGroup.flagNames.Count;
        while (Land.deprecatedFlags.ContainsKey(newName))
        {
            newName = selectedGroup.groupName + "_" + (++suffix);
        }

        // Every pack writes to the same key newName with the same canvas object, so the entry that
        // remains is the one built from the last pack enumerated.
        foreach (string key in Land.defaultFlags.Keys)
        {
            DefaultFlagPack flags = Land.defaultFlags[key];
            DefaultFlagPack newFlags = ScriptableObject.CreateInstance<DefaultFlagPack>();

            newFlags.a1 = flags.a1;
            newFlags.m1 = flags.m1;
            newFlags.b1 = flags.b1;
            newFlags.a2 = flags.a2;
            newFlags.m2 = flags.m2;
            newFlags.b2 = flags.b2;
            newFlags.a3 = flags.a3;
            newFlags.m3 = flags.m3;
            newFlags.b3 = flags.b3;
            newFlags.a4 = flags.a4;
            newFlags.m4 = flags.m4;
            newFlags.b4 = flags.b4;
            newFlags.a5 = flags.a5;
            newFlags.m5 = flags.m5;
            newFlags.b5 = flags.b5;
            newFlags.a6 = flags.a6;
            newFlags.m6 = flags.m6;
            newFlags.b6 = flags.b6;
            

            // Pixels whose string form equals the quoted marker are replaced with the first pixel
            // of this pack's texture.
            newFlagCanvas.SetPixels(newFlagCanvas.GetPixels().Select(c => c.ToString() == "'twttnkhyprobmwvsvnsdhdn'" ? ((Color32)flags.texture.GetPixel(0, 0)).ToColor() : c).ToArray());
            newFlagCanvas.Apply();
            newFlagCanvas.name = "custom_" + newName;
            newFlags.texture = newFlagCanvas;
            newFlags.texture.filterMode = FilterMode.Point;
            newFlags.icons = flags.icons;
            newFlags.name = "custom_" + newName;
            Land.deprecatedFlags[newName] = newFlags;
        }

        // addedNames and addedFlags stay parallel by index. The entry for the new name is the
        // painter's current texture reference, which FlagGroup.Flag returns until the group is
        // saved.
        selectedGroup.flagNames?.Add(newName);
        selectedGroup.addedNames?.Add(newName);
        selectedGroup.addedFlags?.Add(painter.flag);
        selectedGroup.groupTexture = newFlagCanvas;
        selectedGroup.UnsavedChanges(true);
        previewImage.sprite = Sprite.Create(selectedGroup.groupTexture, new Rect(0, 0, selectedGroup.groupTexture.width, selectedGroup.groupTexture.height), new Vector2(0.5f, 0.5f));
        LoadFlagTogglesForCurrentGroup();
    }


    public void RemoveFlag()
    {
        // Only the last flag is removed. Last throws on an empty list, and the remove button needs
        // more than one flag.
        string nameToRemove = selectedGroup.flagNames.Last();
        selectedGroup.flagNames.RemoveAt(selectedGroup.flagNames.Count - 1);
        // A flag added since the last save is dropped from both parallel lists at the same index,
        // so addedFlags keeps matching addedNames.
        int addedIndex = selectedGroup.addedNames != null ? selectedGroup.addedNames.IndexOf(nameToRemove) : -1;
        if (addedIndex >= 0)
        {
            selectedGroup.addedNames.RemoveAt(addedIndex);
            if (selectedGroup.addedFlags != null && addedIndex < selectedGroup.addedFlags.Count)
                selectedGroup.addedFlags.RemoveAt(addedIndex);
        }
        // Recorded so SaveToLocal filters the name out. The group texture is not shrunk, so the
        // preview still shows the old slice.
        selectedGroup.deletedNames.Add(nameToRemove);
        selectedGroup.UnsavedChanges(true);
        previewImage.sprite = Sprite.Create(selectedGroup.groupTexture, new Rect(0, 0, selectedGroup.groupTexture.width, selectedGroup.groupTexture.height), new Vector2(0.5f, 0.5f));
        LoadFlagTogglesForCurrentGroup();

        if(selectedName == nameToRemove)
        {
            // Reselecting the same name reloads the painter from Land.deprecatedFlags, where the
            // removed flag's entry still exists.
            SelectDefaultFlag(selectedName);
        }
    }

    public void ApplyFlag()
    {
        // The pack key is the group name plus its list position: "Pack_2" for the third group, and
        // "Pack_-1" when the group is no longer in flagGroups.
        Land.ApplyDefaultFlag(selectedGroup.groupName + "_" + flagGroups.IndexOf(selectedGroup), selectedName);
        if (ModalFlagWindow.instance.nation == GameManager.instance.playerNation)
        {
            // Throws when selectedName is not a key of Land.deprecatedFlags; the apply button is
            // disabled only for the empty name.
            defaultFlag = Land.deprecatedFlags[selectedName].texture;
            painter.OverrideFlag(defaultFlag);
        }
    }
    
    public void LoadFlagGroups()
    {
        if (flagGroupsLoaded) return;
        flagGroupsLoaded = true;
        flagGroups = new List<FlagGroup>();
        groupListContent.transform.DestroyAllChildren();
        for (int i = 0; i < Land.defaultFlags.Count; ++i)
        {
            DefaultFlagPack flags = Land.defaultFlags.Values.ToList()[i];
            FlagGroup newGroup = new FlagGroup
            {
                groupName = flags.name,
                groupTexture = Land.defaultFlags[flags.name].texture != null ? Land.defaultFlags[flags.name].texture : new Texture2D(1, 1),
                dataSource = flags.dataSource,
                flagNames = new List<string>()
            };
            foreach (string flagName in Land.deprecatedFlags.Keys)
            {
                // A key belongs to the pack when its text before the first underscore equals the
                // pack name, so "Stripes_2" belongs to "Stripes". A pack whose name itself
                // contains an underscore therefore matches no key.
                if (!newGroup.flagNames.Contains(flagName) && flagName.Split("_")[0] == flags.name) {
                    newGroup.flagNames.Add(flagName);
                }
            }
            // Built-in packs must have exactly 4 flags. Any other count is logged, and the pack
            // gets neither a toggle nor a place in flagGroups.
            if (newGroup.flagNames.Count != 4 && !newGroup.IsCustom())
            {
                Debug.LogError($"Incorrect amount of flag slices ({newGroup.flagNames.Count}) in {flags.name}!");
                newGroup.unsavedChanges = false;
                continue;
            }
            GameObject newGroupToggle = Instantiate(groupTogglePrefab, groupListContent);
            // Every group drives the same unsavedChangesText. Calling the handler once syncs it
            // now, and SelectGroup sets it again for the chosen group.
            newGroup.unsavedChangesStateChanged += () => unsavedChangesText.gameObject.SetActive(newGroup.unsavedChanges);
            newGroup.unsavedChangesStateChanged();
            flagGroups.Add(newGroup);

            Toggle toggle = newGroupToggle.GetComponent<FlagGroupToggle>().toggle;
            toggle.group = groupToggleGroup;
            toggle.onValueChanged.AddListener((bool isOn) =>
            {
                // Captures this iteration's group, so each toggle selects its own group.
                FlagGroup group = newGroup;
                if(isOn)
                {
                    SelectGroup(group);
                }
            });

            newGroup.onGroupDeleted += () =>
            {
                FlagGroup group = newGroup;
                ModalConfirmWindow.Show(Localization.Get("DELETE"), string.Format(Localization.Get("MODAL_FLAGS_DELETE"), group.groupName), delegate
                {
                    // Clearing the selection first makes the rebuild below pick the first group,
                    // which SelectDefaultFlag then needs.
                    selectedGroup = null;
                    flagGroups.Remove(group);
                    // Removes every Land.defaultFlags key that contains the group name anywhere in
                    // it.
                    List<string> newDict = Land.defaultFlags.Where(c => c.Key.Contains(group.groupName)).Select(c => c.Key).ToList();
                    foreach (string key in newDict)
                    {
                        Land.defaultFlags.Remove(key);
                    }
                    // File.Delete does not throw when the file is absent.
                    System.IO.File.Delete(Land.CustomPackPath(group.groupName));
                    flagGroupsLoaded = false;
                    LoadFlagGroups();

                    SelectDefaultFlag("LE FLAG");
                    if (ModalFlagWindow.instance.nation == GameManager.instance.playerNation)
                        Land.ApplyDefaultFlag();
                    // Throws if no group is left after the rebuild.
                    SelectGroup(flagGroups[0]);
                    toggle.isOn = true;
                }, null, null, Localization.Get("CONFIRM"), Localization.Get("BACK"));
            };

            // Throws if the pack has no icons.
            newGroupToggle.GetComponent<FlagGroupToggle>().nationImage.sprite = Land.defaultFlags[flags.name].icons.First();
        }
        // An existing selection is kept; the first group is picked only when nothing is selected.
        if (selectedGroup == null && flagGroups.Count > 0) SelectGroup(flagGroups[0]);
    }

    public void SelectGroup(FlagGroup group)
    {
        if (group == null) return;
        Nation nation = ModalFlagWindow.instance.nation;
        // Only the player's nation gets its flag applied as soon as a group is chosen. "LE FLAG"
        // is applied directly, WORKSHOP_FLAG with the "a1" variant, and any other name only when a
        // pack of that name exists.
        if ((nation == GameManager.instance.playerNation))
            switch (group.groupName)
            {
                case "LE FLAG":
                    Land.ApplyDefaultFlag(group.groupName);
                    break;
                case "WORKSHOP_FLAG":
                    for (int i = 0; i < Land.defaultFlags.Count; ++i)
                    if (Land.defaultFlags.Values.ElementAt(i).name == group.groupName)
                        Land.ApplyDefaultFlag(Land.defaultFlags.Values.ElementAt(i).name, "a1");
                    break;
                default:
                    for (int i = 0; i < Land.defaultFlags.Count; ++i)
                    if (Land.defaultFlags.Values.ElementAt(i).name == group.groupName)
                        Land.ApplyDefaultFlag(Land.defaultFlags.Values.ElementAt(i).name);
                    break;
            }
        selectedGroup = group;
        selectedGroupTitle.text = group.groupName;
        // The title, unsaved text and apply label colours all come from Land.GetTextColor of the
        // group texture's first pixel.
        selectedGroupTitle.color = Land.GetTextColor(group.groupTexture.GetPixel(0, 0));
        unsavedChangesText.gameObject.SetActive(group.unsavedChanges);
        unsavedChangesText.color = Land.GetTextColor(group.groupTexture.GetPixel(0, 0));
        Texture2D preview = group.groupTexture.GetPixel(0, 0) == STRING_FLAG_MARKER.ToColor() ? emptyFlag : group.groupTexture;
        previewImage.sprite = Sprite.Create(preview, new Rect(0, 0, preview.width, preview.height), new Vector2(0.5f, 0.5f));
        applyFlagButton.transform.GetChild(0).GetComponent<TextMeshProUGUI>().color = Land.GetTextColor(group.groupTexture.GetPixel(0, 0));
        // The share button's first child is hidden for the two fixed groups, and its label text is
        // chosen per group.
        switch (group.groupName)
        {
            case "LE FLAG":
                shareGroupBtn.transform.GetChild(0).gameObject.SetActive(false);
                shareGroupBtn.transform.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text = Localization.Get("MODAL_FLAGS_CANT_REMOVE");
                break;
            case "WORKSHOP_FLAG":
                shareGroupBtn.transform.GetChild(0).gameObject.SetActive(false);
                shareGroupBtn.transform.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text = Localization.Get("MODAL_FLAGS_LOADED_ID");
                break;
            default:
                shareGroupBtn.transform.GetChild(0).gameObject.SetActive(true);
                shareGroupBtn.transform.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text = Localization.Get("MODAL_FLAGS_CANT_UPLOAD");
                break;
        }
        if (group.groupTexture == null)
            group.groupTexture = GetNewFlagCanvas(group.flagNames.Count);

        painter.flag = painter.flag == null ? GetNewFlagCanvas(group.flagNames.Count) : painter.flag;
        painter.flag.PixelsFromTexture(group.groupTexture);
        // Each call flips every grid child, so the second call flips them back after the painter's
        // texture has changed.
        painter.ToggleGrid();
        painter.ToggleGrid();
        // Every group switch resets the flag choice to "LE FLAG".
        SelectDefaultFlag("LE FLAG");
        LoadFlagTogglesForCurrentGroup();
    }

    /// <summary>
    /// Sets the selection and sizes the painter around painter.flag. A non-empty name needs a
    /// non-null selectedGroup, and it must be a key of Land.deprecatedFlags unless the group is
    /// WORKSHOP_FLAG.
    /// </summary>
    public void SelectDefaultFlag(string name)
    {
        selectedName = name;
        // The flag rect becomes a square whose side, in UI units, equals the texture height in
        // pixels.
        painter.flagRect.sizeDelta = new Vector2(
            painter.flag.height,
            painter.flag.height
        );

        // The brush grows in whole steps of height/64 per brush unit. Example: height 128 and
        // brushSize 3 give a 6×6 brush, and a texture under 64 pixels high gives size 0.
        painter.brush.sizeDelta = new Vector2((int)(painter.flagRect.sizeDelta.y / 64) * painter.brushSize, (int)(painter.flagRect.sizeDelta.y / 64) * painter.brushSize);
        painter.brushImage.transform.localPosition =
        painter.brushBorder.transform.localPosition =
        new Vector3(0, 0, -5);
        defaultFlag = new Texture2D(painter.flag.width, painter.flag.height, TextureFormat.ARGB32, false, true)
        { filterMode = FilterMode.Point };
        // The PNG round trip makes defaultFlag a separate copy of the painter's current pixels.
        defaultFlag.LoadImage(painter.flag.EncodeToPNG());
        if (name != "")
        {
            defaultFlag = new Texture2D(painter.flag.width, painter.flag.height, TextureFormat.ARGB32, false, true)
                { filterMode = FilterMode.Point };
            painter.flag.filterMode = FilterMode.Point;
            painter.flag.Apply();
            painter.flagImage.sprite = Sprite.Create(painter.flag,
                new Rect(0, 0, painter.flag.width, painter.flag.height), new Vector2(0.5f, 0.5f));
            defaultFlag.LoadImage(painter.flag.EncodeToPNG());
            // Workshop groups reload the base texture. Other groups load the named flag's texture,
            // or a 1×1 blank when it has none. OverrideFlag copies it, so painting never changes
            // the stored texture.
            painter.OverrideFlag(
                selectedGroup.groupName == "WORKSHOP_FLAG" ?
                painter.baseFlagTexture :
                Land.deprecatedFlags[name].texture != null ?
                Land.deprecatedFlags[name].texture :
                new Texture2D(1, 1, TextureFormat.ARGB32, false, false)
            );

            painter.flagImage.sprite = Sprite.Create(painter.flag, new Rect(0, 0, painter.flag.width, painter.flag.height), new Vector2(0.5f, 0.5f));
        }
    }

    public void OnSearchInput(string filter)
    {
        // The filter is stored for the list rebuild, and the list is rebuilt at once.
        textFilter = filter;
        LoadFlagTogglesForCurrentGroup();
    }

    public void SaveFlagAsNewGroup(string name)
    {
        name = GetNewFlagName(name);
        ModalInputPanel.instance.ShowLoc(
            "MODAL_FLAGS_SAVEAS_TITLE",
            "MODAL_FLAGS_SAVEAS_DESC",
            "",
            1,
            delegate(string groupName)
            {
                if (groupName != null)
                {
                    // The copy becomes a group of its own only after the forced reload. The flag
                    // selected afterwards is the name returned by GetNewFlagName.
                    FlagGroup newGroup = selectedGroup.CopyAsNewGroup(groupName);
                    flagGroupsLoaded = false;
                    LoadFlagGroups();
                    SelectGroup(flagGroups.FirstOrDefault(c => c.groupName == groupName));
                    SelectDefaultFlag(name);
                }
            }
        );
    }

    public void DeleteSelectedFlag()
    {
        ModalConfirmWindow.Show(Localization.Get("DELETE"), string.Format(Localization.Get("MODAL_FLAGS_DELETE_DESC"), selectedName), delegate
        {
            // Captured before SelectDefaultFlag overwrites selectedName.
            string flagName = selectedName;
            SelectDefaultFlag(GetNewFlagName(selectedName));
            Land.ApplyDefaultFlag();
            // Only custom groups record the deletion; for built-in groups the dialog just moves
            // the selection and reapplies the default flag.
            if (selectedGroup.IsCustom())
            {
                selectedGroup.deletedNames.Add(flagName);
                selectedGroup.UnsavedChanges(true);
            }

            previewImage.sprite = Sprite.Create(selectedGroup.groupTexture, new Rect(0, 0, selectedGroup.groupTexture.width, selectedGroup.groupTexture.height), new Vector2(0.5f, 0.5f));
            LoadFlagTogglesForCurrentGroup();

        });
    }

    public void CreateFlagToggle(string name)
    {
        // -1 when the name is not in the group.
        int newIndex = selectedGroup.flagNames.IndexOf(name);

        GameObject newFlagToggle = Instantiate(flagTogglePrefab, flagListContent);
        Toggle toggle = newFlagToggle.GetComponent<Toggle>();
        toggle.group = flagToggleGroup;
        toggle.onValueChanged.AddListener((bool isOn) =>
        {
            if (isOn)
            {
                SelectDefaultFlag(name);
            }
        });
        Texture2D flag = selectedGroup.groupTexture;
        // First tries to cut this flag's slice out of the group canvas. When that throws, it
        // rebuilds the image from the pack's own entry at the same index. When that throws too, it
        // logs and returns, leaving the toggle without an image or label.
        try 
        {
            flag = GetFlagColorsAtIndex(newIndex, selectedGroup.groupTexture).GetFlagTexture();
        }
        catch
        {
            try
            {
                flag = ((Texture2D)Land.defaultFlags[selectedGroup.groupName][selectedGroup.flagNames.IndexOf(name)])
                .GetFlagColorsFromPixelData(3, 3, 7, 17, 40, 6)
                .GetFlagTexture();
            }
            catch
            {
                Debug.LogError("Texture data in invalid format.");
                return;
            }
        }
        flag.Apply();
        newFlagToggle.GetComponent<FlagToggle>().image.texture = flag;
        // Keeps the image's proportions: 64 by 32 gives 2.
        newFlagToggle.GetComponent<FlagToggle>().image.aspectRatio = (float)(flag.width) / (flag.height);
        switch (selectedGroup.groupName)
        {
            // "LE FLAG" toggles show no name.
            case "LE FLAG":
                newFlagToggle.GetComponent<FlagToggle>().nationText.gameObject.SetActive(false);
                break;
            default:
                newFlagToggle.GetComponent<FlagToggle>().nationText.text = name;
                break;
        }
        
    }
}
