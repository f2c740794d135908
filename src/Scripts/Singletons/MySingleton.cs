using UnityEngine;

/// <summary>
/// One instance per scene, registered on Awake. Callers reach it under several names.
/// </summary>
public class MySingleton<T> : MonoBehaviour where T : MySingleton<T>
{
    public static T instance;
    public static T Instance => instance;
    public static T Inst => instance;
    public static T i => instance;
    public static T current => instance;

    public virtual void Awake()
    {
        instance = (T)this;
    }
}
