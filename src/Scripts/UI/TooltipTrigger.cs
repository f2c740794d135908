using UnityEngine;

/// <summary>The text the tooltip shows while the pointer is over this object.</summary>
public class TooltipTrigger : MonoBehaviour
{
    public string content;
}
