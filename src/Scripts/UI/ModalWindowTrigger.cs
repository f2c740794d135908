/*
 * When enabled with triggerOnEnable set, this opens ModalWindowPanel with the inspector's title,
 * sprite and message, and forwards the three actions to UnityEvents. All button keys are null, so
 * the panel shows no buttons.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ModalWindowTrigger : MonoBehaviour {
  public string title;
  public Sprite sprite;
  public string message;
  public bool triggerOnEnable;

  public UnityEvent onConfirmCallback;
  public UnityEvent onDeclineCallback;
  public UnityEvent onAlternateCallback;

  public void OnEnable() {
    if (triggerOnEnable) {
      ModalWindowPanel.current.Show(
        title,
        sprite,
        message,
        null, 
        null,
        null,
        onConfirmCallback.Invoke, 
        onDeclineCallback.Invoke,
        onAlternateCallback.Invoke
      );
    }
  }
}
