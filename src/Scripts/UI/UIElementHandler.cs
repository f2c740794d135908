using UnityEngine;

namespace DLCV2.Modals
{
    /// <summary>The interface's open windows and the selector that marks the tile under the pointer.</summary>
    public class UIElementHandler : MySingleton<UIElementHandler>
    {
        /// <summary>The marker shown on the selected tile.</summary>
        public static GameObject selectedTileSelected;

        /// <summary>Closes the message dialog if it is open.</summary>
        public bool TryHideMostRecentModal()
        {
            if (ModalWindowPanel.current == null || !ModalWindowPanel.current.isActive) return false;
            ModalWindowPanel.current.Decline();
            return true;
        }

        /// <summary>Shows the selector over the target in its colour, or hides it when there is no target.</summary>
        public static void UpdateSelector(GameObject selector, Transform parent = null, SpriteRenderer target = null, Color color = default)
        {
            if (selector == null) return;
            selector.SetActive(target != null);
            if (target == null) return;
            selector.transform.position = target.transform.position;
            if (selector.GetComponent<SpriteRenderer>() is SpriteRenderer marker) marker.color = color;
        }
    }
}
