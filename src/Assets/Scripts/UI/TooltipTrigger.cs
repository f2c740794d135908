using UnityEngine;

/// <summary>What a UI element's tooltip says when the pointer rests on it.</summary>
public class TooltipTrigger : MonoBehaviour
{
    public string content;
}
