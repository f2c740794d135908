/*
 * Shows a texture on an Image. It fetches the Image component on the first UpdateFlag and keeps
 * the texture for later reads.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlagImage : MonoBehaviour
{
    public Texture2D flagTexture;
    public Image image;

    public bool initialized;

    public void UpdateFlag(Texture2D flag)
    {
        if (!initialized)
        {
            Initialize();
        }
        flagTexture = flag;
        image.sprite = flag.SpriteFromTexture();
    }

    public void Initialize()
    {
        image = GetComponent<Image>();
        initialized = true;
    }
}
