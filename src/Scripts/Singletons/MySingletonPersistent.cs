/// <summary>
/// One instance for the whole run: the first one survives scene loads, later copies destroy themselves.
/// </summary>
public class MySingletonPersistent<T> : MySingleton<T> where T : MySingletonPersistent<T>
{
    public override void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = (T)this;
        DontDestroyOnLoad(gameObject);
    }
}
