/*
 * Keeps the attached Button's interactable state matched to full-version access, listening for
 * changes only while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class LockButton : MonoBehaviour
{

    // Start is called before the first frame update
    public void Start()
    {

    }

    public void OnEnable()
    {
        // Pairing this subscription with the one in OnDisable stops a disabled object from
        // receiving updates.
        Analytics.onPlayerHasAccessToFullVersion += UpdateLock;
    }

    public void OnDisable()
    {
        Analytics.onPlayerHasAccessToFullVersion -= UpdateLock;
    }

    public void UpdateLock(bool hasAccessToFullVersion)
    {
        // Needs a Button on the same GameObject.
        GetComponent<Button>().interactable = hasAccessToFullVersion;
    }


}
