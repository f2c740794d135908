using UnityEngine;

namespace BriveTor.UI
{
    /// <summary>The icon that marks a puppet's chosen city on the map.</summary>
    public class PuppetHandleIcon : MonoBehaviour
    {
    }

    /// <summary>A city's icon on the map; it appears over <see cref="transitionTime"/> seconds.</summary>
    public class FullCityIcon : MonoBehaviour
    {
        public City city;
        public float transitionTime = 0.3f;
        public float shown;

        public void Update()
        {
            shown = Mathf.Min(1f, shown + Time.deltaTime / transitionTime);
        }

        /// <summary>Shows the icon at once.</summary>
        public void SkipTransition() => shown = 1f;
    }

    public static class UIUtils
    {
        /// <summary>Keeps the interface object over a world position (or a city) as the camera sees it.</summary>
        public class FollowGameWorldPosition : MonoBehaviour
        {
            public Camera screenCamera;
            public Transform inputWorldPosition;
            public City inputCity;

            public void LateUpdate()
            {
                if (screenCamera == null) return;
                Vector3 world = inputWorldPosition != null ? inputWorldPosition.position
                    : inputCity != null ? new Vector3(inputCity.tile.x, inputCity.tile.y, 0) : transform.position;
                transform.position = screenCamera.WorldToScreenPoint(world);
            }
        }
    }
}
