/*
 * Both overloads pass the dialog on to ModalWindowPanel.current.Show, moving the image to the
 * second argument and the description to the third, with null in the sixth slot.
 */
using System;
using UnityEngine;

/// <summary>A confirm dialog: the ModalWindowPanel with its confirm and decline buttons.</summary>
public static class ModalConfirmWindow
{
    /// <summary>
    /// With no alternate action, only confirm and decline callbacks reach the panel.
    /// </summary>
    public static void Show(string title, string description, Action confirmAction, Action declineAction = null, Sprite image = null, string confirmText = "CONFIRM", string declineText = "CANCEL")
        => ModalWindowPanel.current.Show(title, image, description, confirmText, declineText, null, confirmAction, declineAction);

    /// <summary>
    /// The alternate action goes last, as the ninth argument. This overload has no defaults, so
    /// shorter calls bind to the first one.
    /// </summary>
    public static void Show(string title, string description, Action confirmAction, Action declineAction, Sprite image, Action alternateAction, string confirmText, string declineText)
        => ModalWindowPanel.current.Show(title, image, description, confirmText, declineText, null, confirmAction, declineAction, alternateAction);
}
