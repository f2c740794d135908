/*
 * Pixel editor for one Texture2D, `flag`, shown through flagImage. Pointer events become texel
 * coordinates through GetPixelPos and ImagePosToTexturePos. The tool picked in OnPointerDown
 * (circle, bucket, pipette or brush) writes pixels straight into the texture, and EndDraw or the
 * tool itself then applies them and rebuilds the sprite. Undo history is a list of steps, each
 * mapping a touched texel to its colour before the step, and the last step is always the one being
 * filled. ModalFlagDefaultFlags swaps textures in through OverrideFlag and sizes flagRect and
 * brush, while RandomFlag and ClearFlag replace or wipe the texture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using static Utilities;
using static Services;

public class ModalFlagPainter : MonoBehaviour
{
    /// <summary>
    /// OverrideFlag and RandomFlag replace this reference rather than editing it, so code holding
    /// the old reference keeps the old pixels.
    /// </summary>
    public Texture2D flag;
    public RectTransform flagRect;

    [Header("Flag")]
    [SerializeField] public Texture2D baseFlagTexture;
    [SerializeField] public Image flagImage;

    [Header("Tools")]
    [SerializeField] public ColorPicker colorPicker;
    [SerializeField] public Slider brushSizeSlider;
    /// <summary>
    /// Brush side in texels; the brush paints a square of brushSize × brushSize texels.
    /// </summary>
    public int brushSize;
    [SerializeField] public Toggle brushToggle;
    [SerializeField] public Toggle eraserToggle;
    [SerializeField] public Toggle bucketToggle;
    [SerializeField] public Toggle pipetteToggle;
    [SerializeField] public Button undoButton;
    [SerializeField] public Toggle circleToggle;
    [SerializeField] public Toggle vLineToggle;
    [SerializeField] public Toggle hLineToggle;
    [SerializeField] public RectTransform brush;
    [SerializeField] public Image brushImage;
    [SerializeField] public Image brushBorder;
    [SerializeField] public GameObject gridParent;
    [SerializeField] public Button randomFlagButton;
    [SerializeField] public Button clearFlagButton;
    [SerializeField] public Button toggleGridButton;
    public enum LineDirection
    {
        Undefined, Horizontal, Vertical
    }

    /// <summary>
    /// Set on each press from the line toggles and read by Paint to bend the stroke onto a line.
    /// </summary>
    public LineDirection lineDirection = LineDirection.Undefined;
    /// <summary>
    /// Texel of the last press; line mode draws from here.
    /// </summary>
    public Vector2Int lineOrigin;

    /// <summary>
    /// Starts with one empty step so tools can always write to the last entry. Each step records
    /// only the first colour seen for a texel, and that is the colour Undo restores.
    /// </summary>
    public List<Dictionary<Vector2Int, Color>> undoSections = new List<Dictionary<Vector2Int, Color>>() {new Dictionary<Vector2Int, Color>()};

    public InputControls inputs;

    public void Start()
    {
        inputs = new InputControls();
        inputs.Enable();
        // Ctrl+Z runs the same Undo as the button.
        inputs.Flags.CtrlZ.started += OnCtrlZ;
    }

    public void RandomFlag()
    {
        // Reseeds UnityEngine.Random from Land.newSeed before any of the draws below.
        UnityEngine.Random.seed = Land.newSeed;
        int w = flag.width, h = flag.height;
        Texture2D randomFlag = new Texture2D(w, h);

        // Each of the five patterns covers four of the twenty values 0 to 19.
        int rng = UnityEngine.Random.Range(0, 20), x, y;

        if(rng < 4) // Horizontal bands
        {
            Color[] bandColorsH = PullNextColors(h, 1, 6);
            for (y = 0; y < h; y++)           
                for (x = 0; x < w; x++)
                {
                    randomFlag.SetPixel(x, y, bandColorsH[y]);
                    // While a row is walked, each texel has a 1 in 20 chance of switching that
                    // row's colour for the rest of the row.
                    if(UnityEngine.Random.Range(0, 20) == 0)
                    {
                        bandColorsH[y] = PullNextColors(1, 2)[0];
                    }
                }
        }
        else if(rng < 8) // Vertical bands
        {
            Color[] bandColorsV = PullNextColors(w, 1, 6);
            for (y = 0; y < h; y++)           
                for (x = 0; x < w; x++)
                {
                    randomFlag.SetPixel(x, y, bandColorsV[x]);
                    // Random.Range(0, y) returns 0 whenever y is 0 or 1, so the first two rows
                    // change every column's colour. From then on the chance is 1 in y, and a new
                    // colour carries down the column.
                    if(UnityEngine.Random.Range(0, y) == 0)
                    {
                        bandColorsV[x] = PullNextColors(1, 2)[0];
                    }
                }
        }
        else if(rng < 12) // Vertical Gradients
        {
            Color[] gradientColorsV = PullNextColors(w, 2, 6);
            for (y = 0; y < h; y++)           
                for (x = 0; x < w; x++)
                {
                    // Each column blends between its own pair of colours by x/w, so the pair array
                    // needs 2 × w entries.
                    randomFlag.SetPixel(x, y, Color.Lerp(gradientColorsV[2*x], gradientColorsV[2*x + 1], 1f*x / w));
                }
        } 
        else if(rng < 16) // Horizontal Gradients
        {
            Color[] gradientColorsH = PullNextColors(h, 2, 6);
            for (y = 0; y < h; y++)           
                for (x = 0; x < w; x++)
                {
                    // Same for rows: each row blends its own pair by y/h.
                    randomFlag.SetPixel(x, y, Color.Lerp(gradientColorsH[2*y], gradientColorsH[2*y + 1], 1f*y / h));
                }
        }
        else  // Poles
        {
            Color[] poleColorsV = PullNextColors(w, 2, 6);

            Vector2 center = new Vector2(
                UnityEngine.Random.Range(0, w),
                UnityEngine.Random.Range(0, h)
                );
            for (y = 0; y < h; y++)           
                for (x = 0; x < w; x++)
                {
                    // Measures the angle between a fixed reference vector and the direction from
                    // the random centre to the texel, split into 90° sectors and taken modulo 2.
                    // Below 90° gives colour 0; from 90° up to, but not including, 180° gives
                    // colour 1.
                    int angle = (int)(Vector2.Angle(center - (Vector2.up * h), new Vector2(x, y) - center) / 90) % 2;
                    randomFlag.SetPixel(x, y, poleColorsV[angle]);
                }
        }
        // One flag in twenty also gets an emblem at a random centre, which may lie outside the
        // texture.
        if(UnityEngine.Random.Range(0, 20) == 0)
        {
            int size = UnityEngine.Random.Range(1, 3);
            (Color, Color, Color)? figure = PullNextFigures(1)[0];
            Color bot = figure.Value.Item1;
            Color mid = figure.Value.Item2;
            Color top = figure.Value.Item3;
            int cx = UnityEngine.Random.Range(-w + UnityEngine.Random.Range(0, w), w - UnityEngine.Random.Range(0, w)), 
                cy = UnityEngine.Random.Range(-h + UnityEngine.Random.Range(0, h), h - UnityEngine.Random.Range(0, h));
            for (y = 0; y < h; y++)           
                for (x = 0; x < w; x++)
                {
                    // With both outer colours set, the emblem is three nested rings. With exactly
                    // one set, it is a disc and a ring in that colour with a gap between. With
                    // neither set, the else branch paints every texel in mid.
                    if (top != default && bot != default)
                    {
                        if (((cx - x) * (cx - x)) + ((cy - y) * (cy - y)) <= (size / 64 * w * h / 6) * (size / 64 * w * h / 6))
                        {
                            randomFlag.SetPixel(x, y, top); 
                            continue;
                        }
                        else if(((cx - x) * (cx - x)) + ((cy - y) * (cy - y)) <= (size / 64 * w * h / 3) * (size / 64 * w * h / 3))
                        {
                            randomFlag.SetPixel(x, y, mid);
                            continue; 
                        }
                        else if(((cx - x) * (cx - x)) + ((cy - y) * (cy - y)) <= (size / 64 * w * h / 2) * (size / 64 * w * h / 2))
                        {
                            randomFlag.SetPixel(x, y, bot); 
                            continue;
                        }
                    } else if (top == default ^ bot == default)
                    {
                        Color circle = top != default ? top : (bot != default ? bot : randomFlag.GetPixel(x, y));
                        if (((cx - x) * (cx - x)) + ((cy - y) * (cy - y)) <= (size / 64 * w * h / 6) * (size / 64 * w * h / 6))
                        {
                            randomFlag.SetPixel(x, y, circle); 
                            continue;
                        }
                        else if(((cx - x) * (cx - x)) + ((cy - y) * (cy - y)) <= (size / 64 * w * h / 4) * (size / 64 * w * h / 4))
                        {
                            continue;
                        }
                        else if(((cx - x) * (cx - x)) + ((cy - y) * (cy - y)) <= (size / 64 * w * h / 2) * (size / 64 * w * h / 2))
                        {
                            randomFlag.SetPixel(x, y, circle); 
                            continue;
                        }
                    } else
                    {
                        randomFlag.SetPixel(x, y, mid);
                        continue;
                    }
                    randomFlag.SetPixel(x, y, randomFlag.GetPixel(x, y));
                } 
        }
        randomFlag.filterMode = FilterMode.Point;
        randomFlag.Apply();
        // The old undo steps refer to the previous texture's pixels, so they are dropped before
        // the swap.
        ClearUndoSteps();
        flag = randomFlag;
        flagImage.sprite = Sprite.Create(flag, new Rect(0, 0, flag.width, flag.height), new Vector2(0.5f, 0.5f));
    }

    public void OnCtrlZ(InputAction.CallbackContext context)
    {
        Undo();
    }

    public void Undo()
    {
        // An empty open step is discarded first, so Undo reverts the last step that changed
        // something.
        if (undoSections.Count > 0 && undoSections.Last().Count == 0)
            undoSections.RemoveAt(undoSections.Count-1);
        if (undoSections.Count == 0)
        {
            // With nothing to undo, only a fresh open step is added.
            NewUndoStep();
            return;
        }
        // Restores the pre-step colour of every texel the step touched. Example: with steps [A,
        // empty], the empty one is dropped and A's texels are restored. The list is then empty, so
        // the button turns off and NewUndoStep opens a new step.
        foreach (var undoStep in undoSections.Last())
        {
            flag.SetPixel(undoStep.Key.x, undoStep.Key.y, undoStep.Value);
        }
        undoSections.RemoveAt(undoSections.Count-1);
        if (undoSections.Count == 0) undoButton.interactable = false;
        flag.Apply();
        flagImage.sprite = Sprite.Create(flag, new Rect(0, 0, flag.width, flag.height), new Vector2(0.5f, 0.5f));
        NewUndoStep();
    }

    public void Initialize(Nation n)
    {
        LoadPool();
        NewUndoStep();
        // Rounds the slider to a whole number before copying it into brushSize.
        brushSizeSlider.value = (int) brushSizeSlider.value;
        brushSize = (int)brushSizeSlider.value;
    }

    public void UpdateLoop()
    {
        // Line mode is cancelled while the pipette is on.
        lineDirection = pipetteToggle.isOn ? LineDirection.Undefined : lineDirection;
    }

    public Color[] GetFlagColors()
    {
        // Row-major, with index i + j × width. Each texel is sampled at coordinates scaled by
        // texture size over flagRect size; a 64-wide texture in a 128-wide rect samples x at i ×
        // 0.5, truncated.
        Color[] flagColors = new Color[flag.width * flag.height];
        
        for(int i = 0; i < flag.width; ++i)
        for(int j = 0; j < flag.height; j++)
        {
            flagColors[i + (j * flag.width)] = flag.GetPixel(
                (int)(i * (flag.width / flagRect.sizeDelta.x)), 
                (int)(j * (flag.height / flagRect.sizeDelta.y))
                );
        }
        
        return flagColors;
    }

    public void OnDrag (PointerEventData eventData)	{
        Paint(eventData, true);
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        Vector2Int pos = GetPixelPos(eventData);
        lineOrigin = pos;
        // The pressed texel's old colour opens the step's record; Dictionary.Add throws if the
        // open step already holds that texel.
        undoSections.Last().Add(new Vector2Int(pos.x, pos.y), flag.GetPixel(pos.x, pos.y));
        // Only one tool runs per press, checked in the order circle, bucket, pipette, then brush.
        if (circleToggle.isOn)
        {
            DrawCircle(pos);
            return;
        }
        else if (bucketToggle.isOn)
        {
            Bucket(eventData);
            return;
        }
        else if (pipetteToggle.isOn)
        {
            PickColor(eventData);
            return;
        }
        Paint(eventData, false);
    }

    public void OnPointerUp (PointerEventData eventData)
    {
        EndDraw(eventData);
        // Releasing the pointer closes the step, so one undo reverts one press-to-release stroke.
        NewUndoStep();
    }

    public void EndDraw (PointerEventData eventData)
    {
        flag.Apply();
        flagImage.sprite = Sprite.Create(flag, new Rect(0, 0, flag.width, flag.height), new Vector2(0.5f, 0.5f));
    }

    public void Draw (PointerEventData eventData, bool drag = false)
    {
        Vector2Int pos = GetPixelPos(eventData);
        // The brush preview takes the picker colour. The outline is derived from it below by
        // shifting each HSL component by half its range, so it contrasts with the fill.
        brushImage.color = 
        colorPicker.GetColor();
        Vector3 borderColor =
        brushImage.color.ToHSLVector();
        if ((colorPicker.GetColor().ToHSLVector() - brushImage.color.ToHSLVector()).magnitude < 0.2f || colorPicker.GetColor() == new Color(1, 1, 1, 0))
        {
            borderColor = new Vector3(Mathf.Abs(borderColor.x - 0.5f), borderColor.y > 0.5f ? borderColor.y - 0.5f : borderColor.y + 0.5f, Mathf.Abs(borderColor.z - 0.5f));
        }
        borderColor.x = borderColor.x > 0.5f ? borderColor.x - 0.5f : borderColor.x + 0.5f;
        borderColor.z = borderColor.z > 0.5f ? borderColor.z - 0.5f : borderColor.z + 0.5f;
        brushBorder.color = borderColor.ToHSLColor();
        // Clamps only the preview's position, to [brushSize/2, size − brushSize/2]; that is [2,
        // 62] for brush 4 on 64 texels. Paint reads the pointer again and is not clamped.
        pos.x = (int)Mathf.Clamp(pos.x, brushSize - brushSize * 0.5f, flag.width - brushSize + brushSize * 0.5f);
        pos.y = (int)Mathf.Clamp(pos.y, brushSize - brushSize * 0.5f, flag.height - brushSize + brushSize * 0.5f);
        // Converts the texel to the image's local units, with a half-texel shift for odd brush
        // sizes and a 0.1-unit nudge toward the centre. The z of −5 matches the reset in
        // SelectDefaultFlag.
        brush.localPosition = new Vector3(
            (pos.x + (0.5f - flagImage.rectTransform.pivot.x)) * (flagImage.rectTransform.sizeDelta.x / flag.width) - flagImage.rectTransform.sizeDelta.x / 2 + (uint)(brushSize & 1) * flagImage.rectTransform.sizeDelta.x / flag.width * 0.5f,
            (pos.y - 0.5f) * (flagImage.rectTransform.sizeDelta.y / flag.height) - flagImage.rectTransform.sizeDelta.y / 2 + (uint)(brushSize & 1) * flagImage.rectTransform.sizeDelta.y / flag.height * 0.5f, 
            -5
        ) - new Vector3(
            (brushSize & 1) * 0.1f * Mathf.Sign((pos.x + (0.5f - flagImage.rectTransform.pivot.x)) * (flagImage.rectTransform.sizeDelta.x / flag.width) - flagImage.rectTransform.sizeDelta.x / 2),
            (brushSize & 1) * 0.1f * Mathf.Sign((pos.y - 0.5f) * (flagImage.rectTransform.sizeDelta.y / flag.height) - flagImage.rectTransform.sizeDelta.y / 2),
            0
        );
        brush.sizeDelta = new Vector2(
            flagImage.rectTransform.sizeDelta.x / flag.width * brushSize,
            flagImage.rectTransform.sizeDelta.y / flag.height * brushSize
        );

        // A drag keeps the direction chosen on press. A press resets it, then takes vertical
        // before horizontal when both toggles are on.
        if (!drag)
        {
            lineDirection = LineDirection.Undefined;
            if (vLineToggle.isOn && lineDirection != LineDirection.Horizontal)
            {
                lineDirection = LineDirection.Vertical;
            } else
            if (hLineToggle.isOn && lineDirection != LineDirection.Vertical)
            {
                lineDirection = LineDirection.Horizontal;
            }
        }
    }

    public Vector2Int GetPixelPos(PointerEventData eventData)
    {
        Vector2 offset = new Vector2(flagImage.rectTransform.sizeDelta.x, flagImage.rectTransform.sizeDelta.y);
        offset *= 0.5f * flagImage.rectTransform.localScale;
        // The raycast screen position is taken relative to the image transform's position, which
        // ImagePosToTexturePos treats as the pivot.
        var pos = ImagePosToTexturePos(eventData.pointerCurrentRaycast.screenPosition - (Vector2)flagImage.transform.position);
        return pos;
    }

    public Vector2Int ImagePosToTexturePos(Vector3 pos)
    {
        var imageSize = flagImage.rectTransform.sizeDelta;
        // Adding pivot × size × scale moves the origin from the pivot to the image's lower-left
        // corner; the result is then unscaled and mapped to texels. Example: a 256-unit image with
        // pivot 0.5, scale 1 and a 64-texel flag maps −128 to texel 0, and maps 127 to 63.75,
        // truncated to 63.
        pos.x += flagImage.rectTransform.pivot.x * imageSize.x * flagImage.rectTransform.localScale.x;
        pos.y += flagImage.rectTransform.pivot.y * imageSize.y * flagImage.rectTransform.localScale.y;
        pos.x /= flagImage.rectTransform.localScale.x;
        pos.y /= flagImage.rectTransform.localScale.y;
        pos.x *= flag.width / imageSize.x;
        pos.y *= flag.height / imageSize.y;
        // Truncation goes toward zero, so points up to one texel left of or below the image still
        // give 0 rather than −1.
        return new Vector2Int((int)pos.x, (int)pos.y);
    }

    public void Paint (PointerEventData eventData, bool drag)
    {
        Draw(eventData, drag);
        Color color = brush.GetComponent<Image>().color;
        Vector2Int pos = GetPixelPos(eventData);

        // The brush square extends up and to the right of the pointer texel rather than being
        // centred on it.
        for (int i = 0; i < brushSize; ++i)
            for (int j = 0; j < brushSize; ++j)
            {
                
                int x = pos.x + i, y = pos.y + j;
                switch (lineDirection)
                {
                    case LineDirection.Vertical:
                        // In vertical mode the column is recomputed so the texel lies on the line
                        // from lineOrigin to the pointer, rounded to the nearest column. Example:
                        // origin (10, 10) and pointer (14, 18) put row 12 at column 10 + 2 × 4 / 8
                        // = 11.
                        x = lineOrigin.x + Mathf.RoundToInt((y - lineOrigin.y) * -1f * (pos.x - lineOrigin.x) / (lineOrigin.y - pos.y));
                    break;
                    case LineDirection.Horizontal:
                        // Horizontal mode does the same per column but truncates instead of
                        // rounding.
                        y = lineOrigin.y + (int)((x - lineOrigin.x) * -1f * (pos.y - lineOrigin.y) / (lineOrigin.x - pos.x));
                    break;
                }
                
                // Texels outside the texture are skipped, and a texel's old colour is stored only
                // the first time the step touches it.
                if (0 <= x && x < flag.width && 0 <= y && y < flag.height)
                {
                    if (!undoSections.Last().ContainsKey(new Vector2Int(x, y))) {
                        undoSections.Last().Add(new Vector2Int(x, y), flag.GetPixel(x, y));
                        undoButton.interactable = true;
                    }
                    flag.SetPixel(x, y, color);
                }
            }
    }
    public void DrawCircle(Vector2Int pos)
    {
        // Midpoint circle of radius brushSize/2 that draws only the outline, using eight-fold
        // symmetry; d is the decision value that decides when y steps inward.
        int x = 0;
        int y = brushSize / 2;
        int d = 3 - 2 * (brushSize / 2);
        Color color = brush.GetComponent<Image>().color;
        while (y >= x)
        {
            int posx = pos.x, negx = pos.x, posy = pos.y, negy = pos.y;
            // For even brush sizes, the right and top halves are centred on the even neighbour of
            // the pointer and the left and bottom halves on the odd one. The two centres are one
            // texel apart, which gives an even width; pointer x 5 gives posx 6 and negx 5.
            if (brushSize % 2 == 0)
            {
                posx = pos.x + (pos.x % 2 != 0 ? 1 : 0);
                negx = pos.x - (pos.x % 2 == 0 ? 1 : 0);
                posy = pos.y + (pos.y % 2 != 0 ? 1 : 0);
                negy = pos.y - (pos.y % 2 == 0 ? 1 : 0);
            }
            // Odd brush sizes shift every row up by one.
            TryDraw(posx + x, negy - y + (brushSize % 2));
            TryDraw(posx + x, posy + y + (brushSize % 2));
            TryDraw(negx - x, negy - y + (brushSize % 2));
            TryDraw(negx - x, posy + y + (brushSize % 2));

            TryDraw(posx + y, negy - x + (brushSize % 2));
            TryDraw(posx + y, posy + x + (brushSize % 2));
            TryDraw(negx - y, negy - x + (brushSize % 2));
            TryDraw(negx - y, posy + x + (brushSize % 2));

            void TryDraw(int px, int py)
            {
                if (0 <= px && px < flag.width && 0 <= py && py < flag.height)
                {
                    if (!undoSections.Last().ContainsKey(new Vector2Int(px, py))) {
                        undoSections.Last().Add(new Vector2Int(px, py), flag.GetPixel(px, py));
                        undoButton.interactable = true;
                    }
                    flag.SetPixel(px, py, color);
                }
            }
            x++;
          
            if (d > 0) {
                y--;
                d = d + 4 * (x - y) + 10;
            }
            else
                d = d + 4 * x + 6;
        }
    }

    public void Bucket(PointerEventData eventData)
    {
        // Caps the loop at 101 filled runs, so a region needing more runs than that is left partly
        // filled.
        int maxSteps = 100;
        Vector2Int pos = GetPixelPos(eventData);
        if (pos.x < 0 || pos.x >= flag.width || pos.y < 0 || pos.y >= flag.height)
            return;
        Color color = brush.GetComponent<Image>().color;
        Color orig = flag.GetPixel(pos.x, pos.y);
        Stack<Vector2Int> testPixels = new Stack<Vector2Int>();
        Stack<Vector2Int> changedPixels = new Stack<Vector2Int>();
        // Colours match when their summed absolute RGBA difference is at most 0.1. Two colours
        // 0.04 apart in each of r, g and b differ by 0.12 and do not match.
        bool test(Color foo, Color bar)
        {
            return Mathf.Abs(foo.r - bar.r) +
                Mathf.Abs(foo.g - bar.g) +
                Mathf.Abs(foo.b - bar.b) +
                Mathf.Abs(foo.a - bar.a) <= 0.1f;
        }
        testPixels.Push(pos);
        int steps = 0;
        while (steps <= maxSteps && testPixels.Count > 0)
        {
            Vector2Int testPixel = testPixels.Pop();
            // changedPixels stops revisits. This matters when the fill colour itself matches orig,
            // since filled texels would otherwise keep testing true.
            if (!test(flag.GetPixel(testPixel.x, testPixel.y), orig) || changedPixels.Contains(testPixel))
                continue;
            int left = testPixel.x;
            // Walks left to the start of the matching run, then fills rightward until a mismatch,
            // pushing matching texels above and below as new seeds.
            while (left > 0 && test(flag.GetPixel(left - 1, testPixel.y), orig) && !changedPixels.Contains(new Vector2Int(left - 1, testPixel.y)))
                --left;
            for (int i = left; i < flag.width; ++i)
            {
                Vector2Int current = new Vector2Int(i, testPixel.y);
                if (!test(flag.GetPixel(i, testPixel.y), orig) || changedPixels.Contains(current))
                    break;
                if (!undoSections.Last().ContainsKey(current)) 
                {
                    undoSections.Last().Add(current, flag.GetPixel(i, testPixel.y));
                    undoButton.interactable = true;
                }
                flag.SetPixel(i, testPixel.y, color);
                changedPixels.Push(current);
                if (testPixel.y + 1 < flag.height && test(flag.GetPixel(i, testPixel.y + 1), orig) && !changedPixels.Contains(new Vector2Int(i, testPixel.y + 1)))
                {
                    testPixels.Push(new Vector2Int(i, testPixel.y + 1));
                }
                if (testPixel.y > 0 && test(flag.GetPixel(i, testPixel.y - 1), orig) && !changedPixels.Contains(new Vector2Int(i, testPixel.y - 1)))
                {
                    testPixels.Push(new Vector2Int(i, testPixel.y - 1));
                }
            }
            // Seeds that were skipped do not count toward the cap.
            ++steps;
        }
        flag.Apply();
        flagImage.sprite = Sprite.Create(flag, new Rect(0, 0, flag.width, flag.height), new Vector2(0.5f, 0.5f));
    }

    public void PickColor(PointerEventData eventData)
    {
        colorPicker.OverhaulColor(
            flag.GetPixel(
                GetPixelPos(eventData).x, 
                GetPixelPos(eventData).y
            )
        );
    }
    public void OverrideFlag(Texture2D defaultFlag)
    {
        // Copies through a PNG round trip into a new linear ARGB32 texture, so painting never
        // changes the texture passed in; LoadImage also takes the size from the image.
        flag = new Texture2D(defaultFlag.width, defaultFlag.height, TextureFormat.ARGB32, false, true)
        { filterMode = FilterMode.Point };
        flag.LoadImage(defaultFlag.EncodeToPNG());
        flag.filterMode = FilterMode.Point;
        flag.Apply();
        flagImage.sprite = Sprite.Create(flag, new Rect(0, 0, flag.width, flag.height), new Vector2(0.5f, 0.5f));
    }

    public void ClearFlag()
    {
        // Starts a fresh step if the open one holds changes, so those changes stay undoable
        // separately from the clear.
        NewUndoStep();
        Dictionary<Vector2Int, Color> changedPixels = new Dictionary<Vector2Int, Color>();
        
        for (int i = 0; i < flag.width; ++i)
        {
            for (int j = 0; j < flag.height; ++j)
            {
                // Only non-transparent texels are cleared and recorded.
                if (flag.GetPixel(i, j).a > 0)
                {
                    changedPixels.Add(new Vector2Int(i, j), flag.GetPixel(i, j));
                    flag.SetPixel(i, j, Color.clear);
                }
            }
            
        }
        flag.Apply();
        flagImage.sprite = Sprite.Create(flag, new Rect(0, 0, flag.width, flag.height), new Vector2(0.5f, 0.5f));
        // The whole clear becomes one step, so a single undo restores every cleared texel; the
        // NewUndoStep after it opens the next step.
        undoSections[undoSections.Count - 1] = changedPixels;
        
        NewUndoStep();
    }

    public void ClearUndoSteps()
    {
        // Resets the history to one empty open step and turns the undo button off.
        undoSections.Clear();
        undoSections.Add(new Dictionary<Vector2Int, Color>());
        undoButton.interactable = false;
    }

    public void NewUndoStep()
    {
        // A new step is added only when the list is empty or the last step has changes, so empty
        // steps never stack.
        if (undoSections.Count == 0 || undoSections.Last().Count > 0)
            undoSections.Add(new Dictionary<Vector2Int, Color>());
    }

    public void ToggleGrid()
    {
        foreach (Transform child in gridParent.transform)
        {
            // Uses activeInHierarchy, so while gridParent is inactive every child reads as
            // inactive and is switched on.
            child.gameObject.SetActive(!child.gameObject.activeInHierarchy);
        }
    }
}
