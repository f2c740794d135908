using UnityEngine;

public class GameManager : MySingleton<GameManager>
{
    public static bool IsMobile() => Application.isMobilePlatform;
}
