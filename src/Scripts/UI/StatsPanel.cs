/// <summary>The world's statistics panel in god mode.</summary>
public class StatsPanel : MySingleton<StatsPanel>
{
    public void SetActive(bool shown) => gameObject.SetActive(shown);
}
