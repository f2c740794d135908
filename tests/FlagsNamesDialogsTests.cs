using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class FlagsNamesDialogsTests
{
    static void Shows(Color expected, Color actual) => Assert.Equal((Color32)expected, (Color32)actual);

    // The flag window opened on a nation's flag, as the nation screen opens it.
    static ModalFlagPainter OpenPainter(Nation nation)
    {
        Play.Start("Flags");
        Play.Frames(1);
        ModalFlagWindow.instance.Initialize(nation);
        ModalFlagWindow.instance.Show(nation, ModalFlagWindow.instance.Close);
        Play.Frames(30);
        return ModalFlagWindow.instance.painter;
    }

    // A press on flag pixel (x, y), where the screen shows it.
    static PointerEventData At(ModalFlagPainter painter, int x, int y)
    {
        RectTransform rect = painter.flagImage.rectTransform;
        Vector2 corner = (Vector2)rect.position - rect.pivot * rect.sizeDelta;
        Vector2 texel = new Vector2(rect.sizeDelta.x / painter.flag.width, rect.sizeDelta.y / painter.flag.height);
        return new PointerEventData { pointerCurrentRaycast = new RaycastResult { screenPosition = corner + new Vector2((x + 0.5f) * texel.x, (y + 0.5f) * texel.y) } };
    }

    static void Stroke(ModalFlagPainter painter, params (int x, int y)[] points)
    {
        var surface = painter.flagImage.GetComponent<FlagPainterFlag>();
        surface.OnPointerDown(At(painter, points[0].x, points[0].y));
        foreach (var (x, y) in points.Skip(1)) surface.OnDrag(At(painter, x, y));
        surface.OnPointerUp(At(painter, points[^1].x, points[^1].y));
    }

    // The player types into a field and leaves it.
    static void Type(TMP_InputField field, string text)
    {
        field.text = text;
        field.onEndEdit.Invoke(text);
    }

    [Fact]
    public void G1_APaintedFlagBecomesTheNationsFlagOnClosing()
    {
        Nation nation = World.Nation("Karvia", Color.red);
        ModalFlagPainter painter = OpenPainter(nation);
        Type(painter.colorPicker.hexInputField, "0000FF");
        Stroke(painter, (2, 2), (5, 2));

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
        Type(painter.colorPicker.hexInputField, "0000FF");
        Stroke(painter, (0, 0));

        painter.circleToggle.isOn = true;
        Stroke(painter, (12, 8));
        foreach (var (x, y) in new[] { (11, 9), (13, 9), (12, 8), (12, 10) }) Shows(Color.blue, painter.flag.GetPixel(x, y));
        Shows(Color.white, painter.flag.GetPixel(12, 9));

        Type(painter.colorPicker.hexInputField, "FF0000");
        painter.vLineToggle.isOn = true;
        Stroke(painter, (20, 2), (20, 6), (22, 10));
        Shows(Color.red, painter.flag.GetPixel(20, 6));
        Shows(Color.red, painter.flag.GetPixel(22, 10));   // on the line from the press to the pointer
        Shows(Color.white, painter.flag.GetPixel(21, 6));  // one pixel wide, whatever the brush

        painter.bucketToggle.isOn = true;
        Stroke(painter, (5, 12));
        Shows(Color.red, painter.flag.GetPixel(23, 15));
        Shows(Color.white, painter.flag.GetPixel(12, 9));  // walled in by the circle
        Shows(Color.blue, painter.flag.GetPixel(11, 9));
    }

    [Fact]
    public void G1_PipetteClearUndoRandomFlagAndGrid()
    {
        ModalFlagPainter painter = OpenPainter(World.Nation("Karvia", Color.red));
        Type(painter.colorPicker.hexInputField, "00FF00");
        Stroke(painter, (2, 2));
        Type(painter.colorPicker.hexInputField, "FFFFFF");
        painter.pipetteToggle.isOn = true;
        Stroke(painter, (3, 3));
        Assert.Equal("00FF00", painter.colorPicker.hexInputField.text);
        Shows(Color.green, painter.colorPicker.GetColor());

        painter.clearFlagButton.onClick.Invoke();
        Assert.Equal(0f, painter.flag.GetPixel(3, 3).a);
        painter.inputs.Flags.CtrlZ.Trigger();           // Ctrl+Z
        Shows(Color.green, painter.flag.GetPixel(3, 3));
        Shows(Color.white, painter.flag.GetPixel(10, 10));
        painter.undoButton.onClick.Invoke();             // the pipette's press is a step of its own
        painter.undoButton.onClick.Invoke();             // and the stroke before it
        Shows(Color.white, painter.flag.GetPixel(3, 3));

        Texture2D before = painter.flag;
        painter.randomFlagButton.onClick.Invoke();
        Assert.NotSame(before, painter.flag);
        Assert.Same(painter.flag, painter.flagImage.sprite.texture);
        Assert.Equal(1f, painter.flag.GetPixel(0, 0).a);
        Assert.False(painter.undoButton.interactable);

        Transform line = painter.gridParent.transform.GetChild(0);
        painter.toggleGridButton.onClick.Invoke();
        Assert.False(line.gameObject.activeSelf);
        painter.toggleGridButton.onClick.Invoke();
        Assert.True(line.gameObject.activeSelf);
    }
}
