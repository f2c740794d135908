using DG.Tweening;
using UnityEngine;

/// <summary>Short effects for the screens.</summary>
public static class UIEffects
{
    /// <summary>The object swells to <paramref name="scale"/> times its size and settles back, over <paramref name="duration"/> seconds.</summary>
    public static void Pulse(Transform target, float scale, float duration)
    {
        // The rest size is read before the tween, so the second half returns to it. A pulse
        // started during another takes the swollen size as its rest size.
        Vector3 size = target.localScale;
        // Each half takes half the time: 0.4 s gives 0.2 s up and 0.2 s back.
        target.DOScale(size * scale, duration / 2f).OnComplete(() => target.DOScale(size, duration / 2f));
    }
}
