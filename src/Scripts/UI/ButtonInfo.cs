using UnityEngine;

/// <summary>What a button reports to analytics when pressed.</summary>
public class ButtonInfo : MonoBehaviour
{
    public string logEvent;
}
