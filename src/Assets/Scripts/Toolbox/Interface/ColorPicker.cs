/*
 * Lets the user build a colour from hue, saturation and value. A hue slider, a saturation–value
 * square driven by ColorPickerSVControl and a six-character hex field all feed the current HSV
 * fields. After each change the output swatch is recoloured, onColorChanged receives the new
 * colour and the hex field is rewritten. SetupIfNeeded must run before first use, and
 * OverhaulColor calls it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ColorPicker : MonoBehaviour
{
    public Action<Color>onColorChanged;
    /// <summary>The nation whose colour is being picked.</summary>
    public Nation currentNation;

    public Color currentColor = Color.white;
    public float currentHue, currentSat, currentVal;

    [SerializeField] public RawImage hueImage, satValImage, outputImage;
    [SerializeField] public Slider hueSlider;
    [SerializeField] public TMPro.TMP_InputField hexInputField;
    [SerializeField] public ColorPickerSVControl pickerDotControl;

    public Texture2D hueTexture, svTexture, outputTexture;

    public bool setupCompleted;

    public Color GetColor() => Color.HSVToRGB(currentHue, currentSat, currentVal);

    public void OverhaulColor(Color newColor)
    {
        pickerDotControl.InitSVControl();
        SetupIfNeeded();
        // Moving the picker already reports the new saturation and value under the old hue, so
        // onColorChanged fires twice in this method.
        pickerDotControl.MovePickerToColor(newColor);

        Color.RGBToHSV(newColor, out float H, out float S, out float V);
        // CreateSVImage zeroes saturation and value, so they are assigned only after the square is
        // rebuilt for the new hue.
        currentHue = H;
        CreateSVImage();
        currentSat = S;
        currentVal = V;
        UpdateFinalColor();
        onColorChanged?.Invoke(GetColor());
        hexInputField.text = GetColor().ColorToHexString();
    }

    public void OnTextInput()
    {
        if (hexInputField.text.Length == 6)
        {
            OverhaulColor(hexInputField.text.HexStringToColor());
        }
    }

    public void OnSVPickerMoved(float S, float V)
    {
        currentSat = S;
        currentVal = V;
        UpdateFinalColor();
        onColorChanged?.Invoke(GetColor());
        hexInputField.text = GetColor().ColorToHexString();
    }
    public void OnHueSliderMoved()
    {
        currentHue = hueSlider.value;
        // Saved and restored around CreateSVImage for the same reason, so changing the hue keeps
        // the picked saturation and value.
        float sat = currentSat, val = currentVal;
        CreateSVImage();
        currentSat = sat;
        currentVal = val;
        UpdateFinalColor();
        onColorChanged?.Invoke(GetColor());
        hexInputField.text = GetColor().ColorToHexString();
    }

    public void UpdateFinalColor()
    {
        outputImage.color = Color.HSVToRGB(currentHue, currentSat, currentVal);
    }

    public void SetupIfNeeded()
    {
        if (setupCompleted)
            return;

        CreateHueImage();
        CreateSVImage();
        CreateOutputImage();
        pickerDotControl.InitSVControl();
        // Starts the picker at white, which reports saturation 0 and value 1 under hue 0, so the
        // swatch begins white.
        pickerDotControl.MovePickerToColor(Color.white);

        setupCompleted = true;
    }

    public void CreateHueImage()
    {
        hueTexture = new Texture2D(1, 16);
        hueTexture.wrapMode = TextureWrapMode.Clamp;
        hueTexture.name = "HueTexture";

        for (int i = 0; i < hueTexture.height; i++)
        {
            // Sixteen samples of the hue circle, with pixel i holding hue i/16, so the last pixel
            // is 15/16 rather than a full turn.
            hueTexture.SetPixel(0, i, Color.HSVToRGB((float)i / hueTexture.height, 1, 1));
        }

        hueTexture.Apply();
        currentHue = 0;

        hueImage.texture = hueTexture;
    }

    public void CreateSVImage()
    {
        svTexture = new Texture2D(16, 16);
        svTexture.wrapMode = TextureWrapMode.Clamp;
        svTexture.name = "SatValTexture";

        for (int y = 0; y < svTexture.height; y++)
        {
            for (int x = 0; x < svTexture.width; x++)
            {
                // Saturation grows left to right and value grows bottom to top, both in steps of
                // 1/16.
                svTexture.SetPixel(x, y, Color.HSVToRGB(currentHue, (float)x / svTexture.width, (float)y / svTexture.height));
            }
        }

        svTexture.Apply();

        currentSat = 0;
        currentVal = 0;

        satValImage.texture = svTexture;
    }

    public void CreateOutputImage()
    {
        outputTexture = new Texture2D(1, 16);
        outputTexture.wrapMode = TextureWrapMode.Clamp;
        outputTexture.name = "OutputTexture";

        Color currentColor = GetColor();
        // Reads hueTexture's height, so CreateHueImage must have run first, which SetupIfNeeded
        // ensures.
        for (int i = 0; i < hueTexture.height; i++)
        {
            outputTexture.SetPixel(0, i, currentColor);
        }

        outputTexture.Apply();

        outputImage.texture = outputTexture;
        outputImage.color = currentColor;
    }
}
