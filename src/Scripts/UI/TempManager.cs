using UnityEngine;

/// <summary>The interface's passing state shared by the modal windows.</summary>
public class TempManager : MySingleton<TempManager>
{
    /// <summary>How dark the backdrop behind a modal window gets (1: fully).</summary>
    public float redDarknessModifier = 1f;

    /// <summary>The frame a modal window last opened or closed: the click that did it is not a click on the map.</summary>
    public int modalChangedFrame = -1;

    public void ModalClosed()
    {
        modalChangedFrame = Time.frameCount;
    }
}
