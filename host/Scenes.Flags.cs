// The "Flags" scene: the flag window (painter, colour picker and flag packs), the random flag generator, the
// random names modal and the dialogs (message, text input, alert banner), with the listeners the scene sets.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Makes a new child object under the parent through Child, so the button has a zero size, and
    /// adds the action to its onClick. It returns the button so that a caller can store it in a
    /// field and wire it in one expression. Each call makes a new object, so two calls with the
    /// same name give two separate buttons.
    /// </summary>
    static Button Pressing(GameObject parent, string name, UnityEngine.Events.UnityAction action)
    {
        var button = Child<Button>(parent, name);
        button.onClick.AddListener(action);
        return button;
    }

    /// <summary>
    /// The sprite covers the whole new texture, and its pivot is at the centre. For example,
    /// Blank(30, 20) gives a rect from (0, 0) to (30, 20) with its pivot at (15, 10).
    /// </summary>
    static Sprite Blank(int width, int height) => Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));

    /// <summary>The dialogs (message, text input, alert banner), as the scenes that show them hold them.</summary>
    static void Dialogs(GameObject canvas)
    {
        // The window sits on its backdrop.
        var windowPanel = Child<ModalWindowPanel>(canvas, "Modal Window Panel");
        // The backdrop must be assigned before the next line, because the window is created as a
        // child of the backdrop's object and not of the panel.
        windowPanel.darkBackground = Child<Image>(windowPanel.gameObject, "Dark Background");
        windowPanel.modalWindow = Child<RectTransform>(windowPanel.darkBackground.gameObject, "Window");
        // The three buttons sit directly under the panel, beside the backdrop rather than inside
        // the window, and each one calls the panel's own method.
        windowPanel.confirmButton = Pressing(windowPanel.gameObject, "Confirm", windowPanel.Confirm);
        windowPanel.declineButton = Pressing(windowPanel.gameObject, "Decline", windowPanel.Decline);
        windowPanel.alternateButton = Pressing(windowPanel.gameObject, "Alternate", windowPanel.Alternate);

        var inputPanel = Child<ModalInputPanel>(canvas, "Modal Input Panel");
        inputPanel._inputField = Child<TMP_InputField>(inputPanel.gameObject, "Input");
        // The input panel's confirm button is made with Child, not Pressing, so it gets no onClick
        // listener here. The TextValidator only receives a reference to it, and submitting goes
        // through the field's onSubmit on the line below.
        inputPanel._confirmButton = Child<Button>(inputPanel.gameObject, "Confirm");
        inputPanel._inputField.gameObject.AddComponent<TextValidator>().submitButton = inputPanel._confirmButton;
        inputPanel._inputField.onSubmit.AddListener(inputPanel.OnSubmit);

        var alert = Child<ModalAlertPanel>(canvas, "Modal Alert Panel");
        // Only the banner's RectTransform is stored; the Image component itself is not kept in any
        // field.
        alert._modalWindow = Child<Image>(alert.gameObject, "Banner").rectTransform;
        // These colours use the three-argument Color constructor, so both have an alpha of 1.
        alert._greenTextBackground = new Color(0.2f, 0.6f, 0.3f);
        alert._redTextBackground = new Color(0.7f, 0.15f, 0.15f);
    }

    static void Flags()
    {
        // The managers and the random names object exist before any part of the canvas is built.
        new GameObject("Managers", typeof(GameManager), typeof(TempManager));
        new GameObject("Random Names", typeof(RandomNamesV2));
        var canvas = new GameObject("Canvas", typeof(Canvas));
        // The canvas is centred on the screen: a 1920 x 1080 screen puts it at (960, 540, 0).
        canvas.transform.localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);

        Child<Image>(canvas, "Nation Flag").gameObject.AddComponent<FlagImage>();

        Dialogs(canvas);
        // The trigger's fields are all set before SetActive(false), so they are already in place
        // whenever the object is next activated.
        var trigger = Child<ModalWindowTrigger>(canvas, "Welcome");
        trigger.triggerOnEnable = true;
        trigger.title = "Welcome";
        trigger.message = "A new world awaits";
        trigger.gameObject.SetActive(false);

        // The names modal gets its buttons through Pressing, like the window panel, with each
        // button calling the modal's own method.
        var names = Child<ModalRandomNames>(canvas, "Modal Random Names");
        names.confirmButton = Pressing(names.gameObject, "Confirm", names.Confirm);
        names.declineButton = Pressing(names.gameObject, "Decline", names.Decline);

        FlagWindow(canvas);
    }


    /// <summary>The flag window (painter, colour picker and flag packs) and the random flag generator.</summary>
    static void FlagWindow(GameObject canvas)
    {
        // The generator gets one 30 x 20 base, one 8 x 8 icon, one colour scheme and three base
        // colours, so each of its lists has at least one entry.
        var generator = new GameObject("Flag Generator").AddComponent<FlagGenerator>();
        generator.flagBases = new List<Sprite> { Blank(30, 20) };
        generator.icons = new List<Sprite> { Blank(8, 8) };
        var scheme = ScriptableObject.CreateInstance<SO_ColorScheme>();
        scheme.patternColor = Color.white;
        scheme.iconColor = new Color(1f, 0.84f, 0f);
        generator.colorSchemes = new List<SO_ColorScheme> { scheme };
        generator.colorBases = new List<Color> { new Color(0.8f, 0.1f, 0.15f), new Color(0f, 0.2f, 0.6f), new Color(0f, 0.5f, 0.25f) };

        // The flag window: painter, colour picker and flag packs.
        var window = Child<ModalFlagWindow>(canvas, "Modal Flag Window");
        // The chained assignment stores the painter both in the window's field and in a local that
        // the lines below use.
        var painter = window.painter = Child<ModalFlagPainter>(window.gameObject, "Painter");
        painter.baseFlagTexture = new Texture2D(Utilities.FLAG_WIDTH, Utilities.FLAG_HEIGHT);
        // The painter's flag image is 240 x 160, while its base texture uses the Utilities flag
        // size.
        painter.flagImage = Child<Image>(painter.gameObject, "Flag", new Vector2(240, 160));
        painter.flagImage.gameObject.AddComponent<FlagPainterFlag>().flagPainterModal = painter;
        painter.brush = Child<Image>(painter.gameObject, "Brush").rectTransform;
        // This fetches the same Image component that Child added on the line above.
        painter.brushImage = painter.brush.GetComponent<Image>();
        painter.brushSizeSlider = Child<Slider>(painter.gameObject, "Brush Size");
        // The range is set before the value, so the starting value of 3 falls inside 1 to 8 and is
        // not clamped by the slider.
        painter.brushSizeSlider.minValue = 1;
        painter.brushSizeSlider.maxValue = 8;
        painter.brushSizeSlider.wholeNumbers = true;
        painter.brushSizeSlider.value = 3;
        var tools = painter.gameObject.AddComponent<ToggleGroup>();
        // Every tool toggle joins the one ToggleGroup on the painter. Brush is the first one made
        // and the only one switched on.
        Toggle Tool(string name) { var t = Child<Toggle>(painter.gameObject, name); t.group = tools; return t; }
        (painter.brushToggle = Tool("Brush")).isOn = true;
        painter.eraserToggle = Tool("Eraser");
        painter.bucketToggle = Tool("Bucket");
        painter.pipetteToggle = Tool("Pipette");
        painter.circleToggle = Tool("Circle");
        painter.vLineToggle = Tool("Vertical Line");
        painter.hLineToggle = Tool("Horizontal Line");
        painter.gridParent = new GameObject("Grid");
        // The grid is parented under the flag image, not the painter, with false keeping its local
        // values. It holds three empty line objects.
        painter.gridParent.transform.SetParent(painter.flagImage.transform, false);
        for (int i = 0; i < 3; i++) new GameObject("Grid Line").transform.SetParent(painter.gridParent.transform, false);
        painter.undoButton = Pressing(painter.gameObject, "Undo", painter.Undo);
        painter.randomFlagButton = Pressing(painter.gameObject, "Random Flag", painter.RandomFlag);
        painter.clearFlagButton = Pressing(painter.gameObject, "Clear", painter.ClearFlag);
        painter.toggleGridButton = Pressing(painter.gameObject, "Grid", painter.ToggleGrid);

        painter.colorPicker = Picker(painter.gameObject);
        // The picker's onColorChanged is joined with += rather than AddListener, and every colour
        // it reports recolours the brush image.
        painter.colorPicker.onColorChanged += color => painter.brushImage.color = color;

        var packs = window.defaultFlags = Child<ModalFlagDefaultFlags>(window.gameObject, "Flag Packs");
        packs.painter = painter;
        // The empty flag has the same size as the painter's base texture.
        packs.emptyFlag = new Texture2D(Utilities.FLAG_WIDTH, Utilities.FLAG_HEIGHT);
        packs.applyFlagButton = Pressing(packs.gameObject, "Apply", packs.ApplyFlag);
        // The label is not stored in any field; it only exists as a child of the Apply button.
        Child<TextMeshProUGUI>(packs.applyFlagButton.gameObject, "Label");
        packs.shareGroupBtn = Pressing(packs.gameObject, "Share", packs.ShareGroup);
        Child<Image>(packs.shareGroupBtn.gameObject, "Icon");
        // The share button holds an icon and a tooltip image, and the tooltip image holds its own
        // label.
        Child<TextMeshProUGUI>(Child<Image>(packs.shareGroupBtn.gameObject, "Tooltip").gameObject, "Label");
        packs.addFlagBtn = Pressing(packs.gameObject, "Add", packs.AddFlag);
        packs.removeFlagBtn = Pressing(packs.gameObject, "Remove", packs.RemoveFlag);
        packs.saveGroupBtn = Pressing(packs.gameObject, "Save", packs.SaveGroup);
        packs.revertChangesBtn = Pressing(packs.gameObject, "Revert", packs.RevertChanges);
        packs.deleteGroupBtn = Pressing(packs.gameObject, "Delete Group", packs.DeleteGroup);
        packs.newGroupBtn = Pressing(packs.gameObject, "New Group", packs.NewGroup);
        packs.toggleViewBtn = Pressing(packs.gameObject, "Toggle View", packs.DisplayToggle);
        // The Delete Flag button is the only pack button not kept in a field; only its listener
        // refers to it.
        Pressing(packs.gameObject, "Delete Flag", packs.DeleteSelectedFlag);
        packs.search = Child<TMP_InputField>(packs.gameObject, "Search");
        // OnSearchInput runs on every change to the text, not only when editing ends.
        packs.search.onValueChanged.AddListener(packs.OnSearchInput);

        // Prefabs the packs list instantiates (kept out of the scene's live objects).
        var prefabs = new GameObject("Prefabs");
        // This root is its own object, separate from the one that Prefab() makes. It is
        // deactivated before anything is added, so every toggle built under it is inactive in the
        // hierarchy.
        prefabs.SetActive(false);
        var groupToggle = Child<FlagGroupToggle>(prefabs, "Flag Group Toggle");
        groupToggle.toggle = groupToggle.gameObject.AddComponent<Toggle>();
        packs.groupTogglePrefab = groupToggle.gameObject;
        var flagToggle = Child<FlagToggle>(prefabs, "Flag Toggle");
        flagToggle.gameObject.AddComponent<Image>();
        flagToggle.toggle = flagToggle.gameObject.AddComponent<Toggle>();
        // The flag picture starts 0 wide and 40 high. Setting its aspectRatio sets the width from
        // that height, so a ratio of 1.5 makes it 60 x 40.
        flagToggle.image = Child<AspectRawImage>(flagToggle.gameObject, "Flag", new Vector2(0, 40));
        packs.flagTogglePrefab = flagToggle.gameObject;
        WorkshopShare(canvas);
    }

    /// <summary>A colour picker: hue slider, hex field and saturation-value square.</summary>
    static ColorPicker Picker(GameObject parent)
    {
        var picker = Child<ColorPicker>(parent, "Color Picker");
        picker.hueSlider = Child<Slider>(picker.gameObject, "Hue");
        // The hue slider's listener ignores the value it is passed; OnHueSliderMoved is called
        // with no arguments.
        picker.hueSlider.onValueChanged.AddListener(_ => picker.OnHueSliderMoved());
        picker.hexInputField = Child<TMP_InputField>(picker.gameObject, "Hex");
        // The hex field is read only when editing ends, not on every keystroke.
        picker.hexInputField.onEndEdit.AddListener(_ => picker.OnTextInput());
        // The square is 100 x 100. With its pivot set to zero on the next line, its local area
        // runs from (0, 0) to (100, 100).
        var square = picker.pickerDotControl = Child<ColorPickerSVControl>(picker.gameObject, "SV Square", new Vector2(100, 100));
        ((RectTransform)square.transform).pivot = Vector2.zero;
        // This stores the same transform as a RectTransform. The dot image and the back reference
        // to the picker follow.
        square.rectTransform = (RectTransform)square.transform;
        square.pickerImage = Child<Image>(square.gameObject, "Picker Dot");
        square.pickerTransform = square.pickerImage.rectTransform;
        square.mainColorPicker = picker;
        return picker;
    }
}
