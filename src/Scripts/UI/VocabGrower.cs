using UnityEngine;

/// <summary>The glossary panel that explains the words on screen.</summary>
public class VocabGrower : MySingleton<VocabGrower>
{
    public bool active;

    public void HideCanvas()
    {
        active = false;
        gameObject.SetActive(false);
    }
}
