using UnityEngine;

public class CanvasMatchModeManager : MonoBehaviour
{
    /// <summary>
    /// When set, portrait screens match width and square or landscape screens match height. It is
    /// read only in Start.
    /// </summary>
    [SerializeField] public bool inverted;
    // Start is called before the first frame update
    public void Start()
    {
        //Grabs the canvas' scaler component
        UnityEngine.UI.CanvasScaler canvasScaler = gameObject.GetComponent<UnityEngine.UI.CanvasScaler>();

        //If the height is more than the width, the background will fill the height of the screen depending on Invert.
        //If the screen is square or landscape, background will fill the width, both depending on invert.
        if (Screen.height > Screen.width)
            canvasScaler.matchWidthOrHeight = inverted ? 0 : 1;
        else
            canvasScaler.matchWidthOrHeight = inverted ? 1 : 0;
    }
}
