// Stand-in for LeanTween: value tweens on an object, run on the engine's frame clock (through the DOTween
// stand-in's clock), each calling its update with the value and landing on the end value.
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class LTDescr
{
    internal readonly GameObject target;
    internal readonly Tweener tween;
    Action<float> onUpdate;
    float value;

    internal LTDescr(GameObject target, float from, float to, float time)
    {
        this.target = target;
        value = from;
        tween = DOTween.To(() => value, v => { value = v; onUpdate?.Invoke(v); }, to, time);
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        this.onUpdate = onUpdate;
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        tween.SetDelay(delay);
        return this;
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> running = new List<LTDescr>();

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        running.RemoveAll(d => !d.tween.IsActive());
        var descr = new LTDescr(gameObject, from, to, time);
        running.Add(descr);
        return descr;
    }

    /// <summary>Stops every tween on the object where it is.</summary>
    public static void cancel(GameObject gameObject)
    {
        foreach (var d in running.FindAll(d => d.target == gameObject)) d.tween.Kill();
        running.RemoveAll(d => d.target == gameObject);
    }
}
