/*
 * Any click on this object opens a modal with the localised titleLoc title and the
 * "BUTTON_IS_LOCKED" message.
 */
using DLCV2.Modals;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LockWithAd : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] public string titleLoc;

    public void OnPointerClick(PointerEventData eventData)
    {
        ModalWindowPanel.current.ShowLoc(titleLoc, "BUTTON_IS_LOCKED", null);
    }
}
