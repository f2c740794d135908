/*
 * Exercises the flag painter, flag packs, colour picker, random names and modal dialogs through
 * their public fields, mostly inside the Flags scene. OpenPainter starts that scene and opens the
 * flag window on a nation. At turns a flag pixel into the screen point a pointer would hit, and
 * Stroke feeds a press, drags and a release to the painting surface, so tool tests name pixels
 * rather than screen coordinates. Type and Press act as a player typing into a field and clicking
 * a button. Saved packs and name lists are checked by starting the scene again and reading them
 * back.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class FlagsNamesDialogsTests
{
    /// <summary>
    /// Compares the byte channels of Color32, so two colours pass when they convert to the same
    /// bytes even if their floats differ slightly.
    /// </summary>
    static void Shows(Color expected, Color actual) => Assert.Equal((Color32)expected, (Color32)actual);

    // The flag window opened on a nation's flag, as the nation screen opens it.
    static ModalFlagPainter OpenPainter(Nation nation)
    {
        Play.Start("Flags");
        Play.Frames(60);                                  // the windows have closed themselves
        ModalFlagWindow.instance.Initialize(nation);
        ModalFlagWindow.instance.Show(nation, ModalFlagWindow.instance.Close);
        Play.Frames(30);
        return ModalFlagWindow.instance.painter;
    }

    // A press on flag pixel (x, y), where the screen shows it.
    static PointerEventData At(ModalFlagPainter painter, int x, int y)
    {
        RectTransform rect = painter.flagImage.rectTransform;
        // The on-screen size is the rect's size times its scale, which keeps presses on the right
        // pixel when a test enlarges the image.
        Vector2 size = rect.sizeDelta * (Vector2)rect.localScale;
        // Subtracting pivot times size from the position gives the lower-left corner, whatever
        // pivot the image uses.
        Vector2 corner = (Vector2)rect.position - rect.pivot * size;
        Vector2 texel = new Vector2(size.x / painter.flag.width, size.y / painter.flag.height);
        // Aims at the centre of the pixel. With a 240 by 160 on-screen flag of 24 by 16 pixels,
        // each texel is 10 by 10, so pixel (2, 2) is hit at corner plus (25, 25).
        return new PointerEventData { pointerCurrentRaycast = new RaycastResult { screenPosition = corner + new Vector2((x + 0.5f) * texel.x, (y + 0.5f) * texel.y) } };
    }

    static void Stroke(ModalFlagPainter painter, params (int x, int y)[] points)
    {
        // The events go straight to the FlagPainterFlag on the image. The first point is the
        // press, the others are drags, and the last is also where the pointer is released, so a
        // single point is a press and release in place.
        var surface = painter.flagImage.GetComponent<FlagPainterFlag>();
        surface.OnPointerDown(At(painter, points[0].x, points[0].y));
        foreach (var (x, y) in points.Skip(1)) surface.OnDrag(At(painter, x, y));
        surface.OnPointerUp(At(painter, points[^1].x, points[^1].y));
    }

    // The player types into a field and leaves it.
    static void Type(TMP_InputField field, string text)
    {
        field.text = text;
        // onEndEdit is raised by hand after the text is set, as leaving the field would raise it.
        field.onEndEdit.Invoke(text);
    }

    [Fact]
    public void G1_APaintedFlagBecomesTheNationsFlagOnClosing()
    {
        Nation nation = World.Nation("Karvia", Color.red);
        ModalFlagPainter painter = OpenPainter(nation);
        Type(painter.colorPicker.hexInputField, "0000FF");
        // Pixel (6, 3) lies off the stroke's row and past its end, so the check below counts on
        // the brush being wider than one pixel.
        Stroke(painter, (2, 2), (5, 2));

        // Confirming and waiting sixty frames lets the window close and hand the painted flag to
        // the nation; the rest of the flag stays white at its 24 by 16 size.
        ModalFlagWindow.instance.confirmButton.onClick.Invoke();
        Play.Frames(60);

        Shows(Color.blue, nation.flag.GetPixel(6, 3));
        Shows(Color.white, nation.flag.GetPixel(10, 10));
        Assert.Equal((24, 16), (nation.flag.width, nation.flag.height));
    }

    [Fact]
    public void G1_CircleLineAndBucketToolsPaintWithTheBrushColour()
    {
        ModalFlagPainter painter = OpenPainter(World.Nation("Karvia", Color.red));
        Type(painter.colorPicker.hexInputField, "0000FF");   // no stroke first: the picked colour is the brush's

        painter.circleToggle.isOn = true;
        // A single press with the circle tool turns the ring of four pixels around (12, 9) blue
        // while its middle stays white. That white middle is used later to show the bucket
        // stopping at the ring.
        Stroke(painter, (12, 8));
        foreach (var (x, y) in new[] { (11, 9), (13, 9), (12, 8), (12, 10) }) Shows(Color.blue, painter.flag.GetPixel(x, y));
        Shows(Color.white, painter.flag.GetPixel(12, 9));

        Type(painter.colorPicker.hexInputField, "FF0000");
        painter.vLineToggle.isOn = true;
        Stroke(painter, (20, 2), (20, 6), (22, 10));
        Shows(Color.red, painter.flag.GetPixel(20, 6));
        Shows(Color.red, painter.flag.GetPixel(22, 10));   // on the line from the press to the pointer
        Shows(Color.white, painter.flag.GetPixel(21, 6));  // one pixel wide, whatever the brush

        Type(painter.colorPicker.hexInputField, "00FF00");
        painter.bucketToggle.isOn = true;
        // The bucket started at (5, 12) floods the white area as far as the corner (23, 15) but
        // not past the circle's ring.
        Stroke(painter, (5, 12));
        Shows(Color.green, painter.flag.GetPixel(23, 15));
        Shows(Color.white, painter.flag.GetPixel(12, 9));  // walled in by the circle
        Shows(Color.blue, painter.flag.GetPixel(11, 9));

        Type(painter.colorPicker.hexInputField, "0000FF");
        painter.brushToggle.isOn = true;                   // the line ended with its stroke: the brush paints where pressed
        Stroke(painter, (2, 12));
        Shows(Color.blue, painter.flag.GetPixel(3, 13));
        painter.hLineToggle.isOn = true;
        Stroke(painter, (2, 2), (6, 2), (10, 4));
        Shows(Color.blue, painter.flag.GetPixel(10, 4));   // on the line from the press to the pointer
        Shows(Color.green, painter.flag.GetPixel(10, 5));
    }

    [Fact]
    public void G1_AFlagShownLargerIsPaintedWherePressed()
    {
        ModalFlagPainter painter = OpenPainter(World.Nation("Karvia", Color.red));
        painter.flagImage.rectTransform.localScale = new Vector3(2, 2, 1);
        Type(painter.colorPicker.hexInputField, "0000FF");
        Stroke(painter, (3, 3));
        Shows(Color.blue, painter.flag.GetPixel(3, 3));
        Shows(Color.white, painter.flag.GetPixel(7, 7));
    }

    [Fact]
    public void G1_PipetteClearUndoRandomFlagAndGrid()
    {
        ModalFlagPainter painter = OpenPainter(World.Nation("Karvia", Color.red));
        Type(painter.colorPicker.hexInputField, "00FF00");
        // The green dab at (2, 2) must reach (3, 3) for the pipette below to pick green, again
        // relying on a brush wider than one pixel.
        Stroke(painter, (2, 2));
        Type(painter.colorPicker.hexInputField, "FFFFFF");
        painter.pipetteToggle.isOn = true;
        Stroke(painter, (3, 3));
        // The pipette writes the colour back into the hex field as well as into the picker.
        Assert.Equal("00FF00", painter.colorPicker.hexInputField.text);
        Shows(Color.green, painter.colorPicker.GetColor());

        painter.clearFlagButton.onClick.Invoke();
        // Clearing makes pixels transparent rather than white.
        Assert.Equal(0f, painter.flag.GetPixel(3, 3).a);
        painter.inputs.Flags.CtrlZ.Trigger();           // Ctrl+Z
        Shows(Color.green, painter.flag.GetPixel(3, 3));
        Shows(Color.white, painter.flag.GetPixel(10, 10));
        painter.undoButton.onClick.Invoke();             // the pipette's press is a step of its own
        painter.undoButton.onClick.Invoke();             // and the stroke before it
        Shows(Color.white, painter.flag.GetPixel(3, 3));

        // A random flag is a new texture, shown by the image's sprite, opaque at (0, 0), and it
        // leaves nothing to undo.
        Texture2D before = painter.flag;
        painter.randomFlagButton.onClick.Invoke();
        Assert.NotSame(before, painter.flag);
        Assert.Same(painter.flag, painter.flagImage.sprite.texture);
        Assert.Equal(1f, painter.flag.GetPixel(0, 0).a);
        Assert.False(painter.undoButton.interactable);

        // The grid parent's first child stands for the whole grid; two presses hide it and show it
        // again.
        Transform line = painter.gridParent.transform.GetChild(0);
        painter.toggleGridButton.onClick.Invoke();
        Assert.False(line.gameObject.activeSelf);
        painter.toggleGridButton.onClick.Invoke();
        Assert.True(line.gameObject.activeSelf);
    }

    // The player clicks a pack in the pack list, then one of its flags.
    static void Pick(ModalFlagDefaultFlags packs, string group, string flag = null)
    {
        // The pack list's toggles are taken in flagGroups order, so the named group's index picks
        // its toggle. The frame after turning it on lets the flag list fill before a flag is
        // picked by its shown name.
        packs.groupListContent.GetComponentsInChildren<FlagGroupToggle>()[packs.flagGroups.FindIndex(g => g.groupName == group)].toggle.isOn = true;
        Play.Frames(1);
        if (flag != null) packs.flagListContent.GetComponentsInChildren<FlagToggle>().First(t => t.nationText.text == flag).toggle.isOn = true;
    }

    static void Press(Button button)
    {
        // Unlike a bare onClick.Invoke, this Press first fails the test if the button could not be
        // clicked.
        Assert.True(button.interactable);
        button.onClick.Invoke();
        Play.Frames(1);
    }

    [Fact]
    public void G2_APackFlagAppliedGoesToThePlayersNation()
    {
        Nation player = World.Nation("Karvia", Color.red);
        var errors = new System.Collections.Generic.List<string>();
        // Only errors count, gathered through Debug.logged while the scene loads and the window
        // opens; the handler comes off right after, so later logs are ignored.
        System.Action<string, LogType> log = (message, type) => { if (type == LogType.Error) errors.Add(message); };
        Debug.logged += log;
        ModalFlagPainter painter = OpenPainter(player);
        Debug.logged -= log;
        Assert.Empty(errors);                             // no broken group among the game's own packs
        GameManager.instance.playerNation = player;
        ModalFlagDefaultFlags packs = ModalFlagWindow.instance.defaultFlags;

        Pick(packs, "FLAG", "FLAG_2");
        // Pixel (0, 15) is the top-left of the 24 by 16 flag, since row 0 is the bottom.
        Shows(new Color32(0xC8, 0x10, 0x2E, 255), painter.flag.GetPixel(0, 15));   // the picked flag, previewed
        Press(packs.applyFlagButton);

        Shows(new Color32(0xC8, 0x10, 0x2E, 255), player.flag.GetPixel(0, 15));
        // The white at (0, 8) and its match in the painter show that the whole picked flag, not
        // one band, reached both the nation and the painter.
        Shows(Color.white, player.flag.GetPixel(0, 8));
        Shows(player.flag.GetPixel(0, 8), painter.flag.GetPixel(0, 8));
        Assert.Equal("FLAG", packs.selectedGroupTitle.text);

        // The list toggle's image holds the pack flag's own texture, whose bottom-left and
        // top-right pixels differ in colour.
        var first = (Texture2D)packs.flagListContent.GetComponentsInChildren<FlagToggle>().First(t => t.nationText.text == "FLAG").image.texture;
        Shows(new Color32(0xCE, 0x11, 0x26, 255), first.GetPixel(0, 0));           // the pack's first flag, bottom band up
        Shows(new Color32(0xFC, 0xD1, 0x16, 255), first.GetPixel(23, 15));
        Press(packs.toggleViewBtn);
        Press(packs.toggleViewBtn);                                                // the packs hidden and shown again
        Shows(new Color32(0xFC, 0xD1, 0x16, 255), packs.previewImage.sprite.texture.GetPixel(0, 15));   // the pack's picture
    }

    [Fact]
    public void G2_ANewPackIsEditedSavedRevertedAndDeletedWhileDefaultPacksStayAsTheyAre()
    {
        OpenPainter(World.Nation("Karvia", Color.red));
        ModalFlagDefaultFlags packs = ModalFlagWindow.instance.defaultFlags;
        Pick(packs, "FLAG");
        // The built-in FLAG pack can't be changed: adding, removing and deleting are all disabled.
        Assert.False(packs.addFlagBtn.interactable || packs.removeFlagBtn.interactable || packs.deleteGroupBtn.interactable);

        // A new pack takes two steps: its name in the input dialog, then a confirmation in the
        // message dialog.
        Press(packs.newGroupBtn);
        Assert.Equal("The new flag pack's name", ModalInputPanel.instance._description.text);
        Type(ModalInputPanel.instance._inputField, "Mine");
        Press(ModalInputPanel.instance._confirmButton);
        Press(ModalWindowPanel.instance.confirmButton);
        Assert.Equal("Mine", packs.selectedGroup.groupName);
        Press(packs.addFlagBtn);
        // One add leaves five flags named after the pack, the first without a suffix and the
        // others _1 to _4, with the unsaved-changes note shown.
        Assert.Equal(new[] { "Mine", "Mine_1", "Mine_2", "Mine_3", "Mine_4" }, packs.selectedGroup.flagNames);
        Assert.Equal(5, packs.flagListContent.childCount);
        Assert.True(packs.unsavedChangesText.gameObject.activeSelf);
        Press(packs.removeFlagBtn);
        // After one flag is removed and the pack saved, the four left are what revert goes back to
        // later, and the pack's file exists.
        Press(packs.saveGroupBtn);
        Assert.False(packs.selectedGroup.unsavedChanges);
        Assert.True(File.Exists(Land.CustomPackPath("Mine")));

        Pick(packs, "Mine", "Mine_1");
        Press(packs.transform.Find("Delete Flag").GetComponent<Button>());
        Press(ModalWindowPanel.instance.confirmButton);
        // Deleting Mine_1 moves the selection on to the next flag, Mine_2.
        Assert.Equal("Mine_2", packs.selectedName);
        Press(packs.revertChangesBtn);
        FlagGroup mine = packs.flagGroups.Single(g => g.groupName == "Mine");
        // Revert drops the unsaved delete, bringing back the saved four names and emptying
        // deletedNames.
        Assert.Equal(new[] { "Mine", "Mine_1", "Mine_2", "Mine_3" }, mine.flagNames);
        Assert.Empty(mine.deletedNames);

        Pick(packs, "Mine");
        Press(packs.deleteGroupBtn);
        Press(ModalWindowPanel.instance.confirmButton);
        // Deleting the pack leaves only the two built-in packs, in this order, and removes its
        // file.
        Assert.Equal(new[] { "LE FLAG", "FLAG" }, packs.flagGroups.Select(g => g.groupName));
        Assert.False(File.Exists(Land.CustomPackPath("Mine")));
        Assert.Equal(2, packs.groupListContent.childCount);
    }

    [Fact]
    public void G2_ASavedPackOfFiveFlagsIsListedOnTheNextRunAndAnEmptiedPackIsCopied()
    {
        Nation karvia = World.Nation("Karvia", Color.red);
        OpenPainter(karvia);
        ModalFlagDefaultFlags packs = ModalFlagWindow.instance.defaultFlags;
        void NewPack(string name)
        {
            Press(packs.newGroupBtn);
            Type(ModalInputPanel.instance._inputField, name);
            Press(ModalInputPanel.instance._confirmButton);
            Press(ModalWindowPanel.instance.confirmButton);
        }
        Pick(packs, "FLAG");
        NewPack("Mine");
        Press(packs.addFlagBtn);
        Press(packs.saveGroupBtn);

        // Starting the scene again and reopening the window reads the saved pack back with all
        // five names.
        Scenes.Start("Flags");                                                     // the next run reads it back
        Play.Frames(60);
        ModalFlagWindow.instance.Initialize(karvia);
        ModalFlagWindow.instance.Show(karvia, ModalFlagWindow.instance.Close);
        Play.Frames(30);
        packs = ModalFlagWindow.instance.defaultFlags;
        Assert.Equal(new[] { "Mine", "Mine_1", "Mine_2", "Mine_3", "Mine_4" }, packs.flagGroups.Single(g => g.groupName == "Mine").flagNames);

        Pick(packs, "Mine", "Mine");
        // Four removals and a delete of the remaining flag leave the saved pack with no flags at
        // all.
        for (int i = 0; i < 4; i++) Press(packs.removeFlagBtn);
        Press(packs.transform.Find("Delete Flag").GetComponent<Button>());
        Press(ModalWindowPanel.instance.confirmButton);
        Press(packs.saveGroupBtn);
        Assert.Empty(packs.selectedGroup.flagNames);
        // A new pack made while the emptied pack is selected starts with that pack's picture.
        Texture2D picture = packs.selectedGroup.groupTexture;
        NewPack("Copy");
        Assert.Equal("Copy", packs.selectedGroup.groupName);
        Shows(picture.GetPixel(0, 15), packs.selectedGroup.groupTexture.GetPixel(0, 15));
    }

    [Fact]
    public void G3_HueSquareAndHexGiveTheColourOut()
    {
        ColorPicker picker = OpenPainter(World.Nation("Karvia", Color.red)).colorPicker;
        Color told = default;
        picker.onColorChanged += c => told = c;

        Type(picker.hexInputField, "FF0000");
        Shows(Color.red, picker.outputImage.color);
        picker.hueSlider.value = 1 / 3f;
        Shows(Color.green, picker.GetColor());
        Assert.Equal("00FF00", picker.hexInputField.text);
        // Texel (15, 15) of the square is expected at saturation and value 15/16 in the new hue,
        // so the square is redrawn as soon as the slider moves.
        Shows(Color.HSVToRGB(1 / 3f, 15 / 16f, 15 / 16f), ((Texture2D)picker.satValImage.texture).GetPixel(15, 15));   // the square in the new hue
        var square = (RectTransform)picker.pickerDotControl.transform;
        // With green's hue, a click 50 right of and 100 above the square's position gives
        // saturation 0.5 and value 1, the colour (0.5, 1, 0.5). 0.5 of 255 is 127.5, written as 80
        // in hex, so the field shows 80FF80.
        picker.pickerDotControl.OnPointerClick(new PointerEventData { position = (Vector2)square.position + new Vector2(50, 100) });

        // The new colour reaches the output image, the onColorChanged listener and the hex field,
        // and the dot sits where the click was.
        Shows(new Color(0.5f, 1f, 0.5f), picker.GetColor());
        Shows(picker.GetColor(), picker.outputImage.color);
        Shows(picker.GetColor(), told);
        Assert.Equal("80FF80", picker.hexInputField.text);
        Assert.Equal(new Vector3(50, 100, 0), picker.pickerDotControl.pickerTransform.localPosition);
        // Typing blue moves the hue to 2/3, and the square follows.
        Type(picker.hexInputField, "0000FF");
        Shows(Color.HSVToRGB(2 / 3f, 15 / 16f, 15 / 16f), ((Texture2D)picker.satValImage.texture).GetPixel(15, 15));
    }

    /// <summary>
    /// Gives a nation a capital name in its city list, so names built from a nation can use both
    /// names, as the alliance test expects.
    /// </summary>
    static Nation WithCapital(string name, string capital)
    {
        Nation nation = World.Nation(name, Color.black);
        nation.cities.Add(new City { name = capital, nation = nation });
        return nation;
    }

    [Fact]
    public void G4_RandomNationCityAllianceAndUnionNamesAreUnique()
    {
        Play.Start("Flags");
        Play.Frames(1);
        Events.NewWorld();
        RandomNamesV2 names = RandomNamesV2.instance;
        // Each round adds a generated nation through World.Nation and a city to the shared list,
        // 150 of each.
        for (int i = 0; i < 150; i++)
        {
            World.Nation(names.GenerateAnyNationName(out _), Color.black);
            Events.allCities.Add(new City { name = names.GenerateAnyCityName() });
        }
        Nation karvia = WithCapital("Karvia", "Tarn");
        for (int i = 0; i < 8; i++)
            Events.alliances.Add(new Alliance { name = i % 2 == 0 ? names.GetAllianceName(karvia) : names.GetUnionName(karvia) });

        // The expected 151 is the 150 generated nations plus Karvia, so no generated nation name
        // repeats.
        Assert.Equal(151, Events.allNations.Select(n => n.name).Distinct().Count());
        Assert.Equal(150, Events.allCities.Select(c => c.name).Distinct().Count());
        Assert.All(Events.allNations.Concat<object>(Events.allCities).Select(o => o.ToString()), n => Assert.False(string.IsNullOrWhiteSpace(n)));
        Assert.Equal(8, Events.alliances.Select(a => a.name).Distinct().Count());
        Assert.All(Events.alliances, a => Assert.Matches("Karvia|Tarn|Army|Armies|Principality", a.name));
    }

    [Fact]
    public void G4_CustomNameListsAreSavedAndUsed()
    {
        Play.Start();                                    // the menu's Settings open the lists
        Play.Frames(1);
        MenuTests.Press(MenuTests.Menu.settingsTgl);
        var settings = Play.Find<SettingsMenu>();
        MenuTests.Press(settings.rnCustomEdit);
        var modal = ModalRandomNames.instance;
        Assert.True(modal.isActive);
        Assert.Equal((true, General.CUSTOM_CULTURE), (Settings.randomCityNames, General.rngCulture));   // no lists yet: Edit turns to the custom names
        modal.prefixes.text = "Ar\nBel";
        modal.suffixes.text = "dor\nmun";
        modal.fullNames.text = "Old Realm";
        modal.allianceNames.text = "Iron Pact\nSun League";
        MenuTests.Press(modal.confirmButton);
        MenuTests.Press(settings.rn1);                   // back to a culture: alliances take the custom names (beside custom nation names, random ones)

        Scenes.Start("Flags");                           // the next run reads them back
        Play.Frames(1);
        Events.NewWorld();
        RandomNamesV2 names = RandomNamesV2.instance;
        // Two prefixes times two suffixes joined by a space, plus the one full name, give the five
        // nation names allowed.
        string[] nationNames = { "Ar dor", "Ar mun", "Bel dor", "Bel mun", "Old Realm" };
        for (int i = 0; i < 10; i++)
        {
            Assert.Contains(names.GenerateAnyNationName(out _, forCity: true), nationNames);
            Assert.Contains(names.GetAllianceName(WithCapital("Karvia", "Tarn")), new[] { "Iron Pact", "Sun League" });
        }
        General.rngCulture = -1;                         // the default cultures back
    }

    [Fact]
    public void G4_TheNamesDialogShowsOnEveryEditAndDeclineClosesIt()
    {
        Play.Start();
        Play.Frames(1);
        MenuTests.Press(MenuTests.Menu.settingsTgl);
        var settings = Play.Find<SettingsMenu>();
        MenuTests.Press(settings.rnCustom);
        MenuTests.Press(settings.rnCustomEdit);
        var modal = ModalRandomNames.instance;
        modal.prefixes.text = modal.suffixes.text = modal.fullNames.text = modal.allianceNames.text = "Ar";
        MenuTests.Press(modal.confirmButton);
        Assert.False(modal.modalWindow.gameObject.activeInHierarchy);

        MenuTests.Press(settings.rnCustomEdit);
        Assert.True(modal.isActive && modal.modalWindow.gameObject.activeInHierarchy);
        MenuTests.Press(modal.declineButton);
        Assert.False(modal.isActive || modal.modalWindow.gameObject.activeInHierarchy);
        General.rngCulture = -1;                         // the default cultures back
    }

    [Fact]
    public void G4_AListLeftEmptyIsRefusedAndCultureNamesAreUsed()
    {
        Play.Start("Flags");
        Play.Frames(1);
        RandomNamesV2 names = RandomNamesV2.instance;
        // A list holding only blanks and commas counts as empty: saving is refused and no user
        // settings are left, even after the earlier save succeeded, so alliance names come from
        // the cultures.
        Assert.True(names.SaveNewSettings("Ar, Bel", "dor", "Old Realm", "Iron Pact"));
        Assert.False(names.SaveNewSettings("Ar, Bel", " , ", "Old Realm", "Iron Pact"));
        Assert.Null(names.userSettings);
        Assert.DoesNotContain(names.GetAllianceName(WithCapital("Karvia", "Tarn")), new[] { "Iron Pact" });
    }

    [Fact]
    public void G4_HumanNamesHaveOneOrTwoCapitalisedWords()
    {
        Play.Start("Flags");
        Play.Frames(1);
        for (int i = 0; i < 20; i++)
            Assert.Matches("^[A-Z][a-z]+( [A-Z][a-z]+)?$", RandomNamesV2.instance.GenerateName(RandomNameCulture.Human));
        // A one-letter word is expected to come back empty.
        Assert.Equal("", RandomNamesV2.Capitalize("a"));
    }

    [Fact]
    public void G5_AMessageDialogRunsTheActionOfTheButtonPressed()
    {
        Play.Start("Flags");
        Play.Frames(60);
        var panel = ModalWindowPanel.instance;
        string pressed = null;
        // The two null arguments leave parts of the dialog unset. The test expects the alternate
        // button hidden and the last two actions tied to confirm and decline.
        panel.Show("Quit?", null, "Leave the game?", "CONFIRM", "CANCEL", null, () => pressed = "confirm", () => pressed = "decline");
        Play.Frames(30);
        Assert.True(panel.isActive && panel.darkBackground.gameObject.activeSelf);
        // Thirty frames are enough for the open animation to reach full scale with the dark
        // backdrop shown.
        Assert.Equal(Vector3.one, panel.modalWindow.localScale);
        Assert.Equal(("Quit?", "Leave the game?"), (panel.headerText.text, panel.contentText.text));
        Assert.False(panel.alternateButton.gameObject.activeSelf);

        panel.declineButton.onClick.Invoke();
        Play.Frames(30);
        Assert.Equal("decline", pressed);
        Assert.False(panel.isActive || panel.darkBackground.gameObject.activeSelf);

        panel.Show("Saved", "The map is saved", () => pressed = "continue");     // a message with its one button
        Play.Frames(30);
        Assert.True(panel.confirmButton.gameObject.activeSelf);
        panel.confirmButton.onClick.Invoke();
        Play.Frames(30);
        Assert.Equal("continue", pressed);
        Assert.False(panel.isActive || panel.darkBackground.gameObject.activeSelf);

        // Activating the ModalWindowTrigger's object opens its dialog at once, without a frame,
        // with a Welcome header and no confirm button.
        Play.Find<ModalWindowTrigger>().gameObject.SetActive(true);   // a screen with a dialog on enable
        Assert.True(panel.isActive);
        Assert.Equal("Welcome", panel.headerText.text);
        Assert.False(panel.confirmButton.gameObject.activeSelf);
    }

    [Fact]
    public void G5_TextInputNeedsItsMinimumLengthAndDropsControlCharacters()
    {
        Play.Start("Flags");
        Play.Frames(60);
        var panel = ModalInputPanel.instance;
        string entered = null;
        // A minimum length of 3 with an empty start keeps confirm disabled, and Enter on a
        // two-letter text does nothing.
        panel.ShowLoc("RENAME", "RENAME_DESC", "", 3, text => entered = text);
        Assert.False(panel._confirmButton.interactable);
        panel._inputField.text = "ab";
        panel._inputField.onSubmit.Invoke("ab");          // Enter
        Assert.False(panel._confirmButton.interactable);
        Assert.Null(entered);

        // The tab is dropped as soon as the text is set, so Abc meets the minimum and Enter
        // accepts it.
        panel._inputField.text = "Ab\tc";
        Assert.Equal("Abc", panel._inputField.text);
        panel._inputField.onSubmit.Invoke("Abc");
        Assert.Equal("Abc", entered);
        Assert.Equal("Confirm", panel._confirmText.text);
        Play.Frames(40);
        Assert.False(panel.isActive || panel.gameObject.activeSelf);     // an accepted confirm closes the dialog
    }

    [Fact]
    public void G5_AWindowOpenedAgainWhileItClosesStaysOpen()
    {
        OpenPainter(World.Nation("Karvia", Color.red));
        var window = ModalFlagWindow.instance;
        // Closing starts, and five frames later the window is shown again. After sixty frames the
        // test expects it still open at full scale, with the unfinished close not hiding it.
        window.confirmButton.onClick.Invoke();
        Play.Frames(5);
        window.Show(window.nation, window.Close);
        Play.Frames(60);
        Assert.True(window.isActive && window.gameObject.activeSelf);
        Assert.Equal(Vector3.one, window.transform.localScale);

        var panel = ModalInputPanel.instance;
        // The same check for the input dialog: a confirmed prompt, followed five frames later by
        // the next one.
        panel.ShowLoc("RENAME", "RENAME_DESC", "Karvia", 3, _ => { });
        Press(panel._confirmButton);
        Play.Frames(5);
        panel.ShowLoc("RENAME", "RENAME_DESC", "Tarn", 3, _ => { });             // the next prompt right after
        Play.Frames(60);
        Assert.True(panel.isActive && panel.gameObject.activeSelf);
        Assert.Equal(Vector3.one, panel.transform.localScale);
    }

    [Fact]
    public void G5_TheAlertBannerComesDownInItsColourAndGoesAway()
    {
        Play.Start("Flags");
        Play.Frames(1);
        var alert = ModalAlertPanel.instance;
        alert.Show("Not saved", "The disk is full", true);
        Play.Frames(60);
        // After sixty frames the red banner is down at y 177 with its texts. 120 frames later it
        // is hidden and back up at 227, 50 higher.
        Assert.True(alert._modalWindow.GetComponent<Image>().enabled);
        Assert.Equal(("Not saved", "The disk is full"), (alert._titleText.text, alert._description.text));
        Shows(alert._redTextBackground, alert._headerArea.color);
        Assert.Equal(177f, alert._modalWindow.localPosition.y);

        Play.Frames(120);
        Assert.False(alert._modalWindow.GetComponent<Image>().enabled || alert._titleText.enabled);
        Assert.Equal(227f, alert._modalWindow.localPosition.y);

        // ShowLoc fills the title and text from localisation keys, giving Notice and the flag
        // message.
        alert.ShowLoc("notice", "MODAL_FLAGS_CANT_REMOVE", true);
        Assert.Equal(("Notice", "This flag can't be removed."), (alert._titleText.text, alert._description.text));
        Play.Frames(60);
        alert.Show("Saved", "The map is saved", false);                           // a second alert while the first is down
        // Ninety frames after the second Show the banner is down again with its texts, and ninety
        // more take it away.
        Play.Frames(90);
        Assert.True(alert._modalWindow.GetComponent<Image>().enabled && alert._titleText.enabled);
        Assert.Equal(177f, alert._modalWindow.localPosition.y);
        Play.Frames(90);
        Assert.False(alert._modalWindow.GetComponent<Image>().enabled);
    }

    [Fact]
    public void G6_ARandomFlagIsMadeAndShown()
    {
        Play.Start("Flags");
        Play.Frames(1);
        FlagGenerator generator = FlagGenerator.Instance;
        Texture2D flag = generator.GetRandomFlag();
        var image = Play.Find<FlagImage>();
        image.UpdateFlag(flag);

        // A generated flag is 30 by 20, and its bottom-left pixel is one of the generator's base
        // colours. UpdateFlag puts that same texture on the image's sprite and keeps it as
        // flagTexture.
        Assert.Equal((30, 20), (flag.width, flag.height));
        Assert.Contains((Color32)flag.GetPixel(0, 0), generator.colorBases.Select(c => (Color32)c));
        Assert.Same(flag, image.image.sprite.texture);
        Assert.Same(flag, image.flagTexture);
    }
}
