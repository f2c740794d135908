/*
 * Sets the attached LayoutElement's minimum height once at Start, choosing the mobile or desktop
 * value by platform.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(LayoutElement))]
public class LayoutElementPlatform : MonoBehaviour
{
    [SerializeField] public float minHeightDesktop;
    [SerializeField] public float minHeightMobile;

    // Start is called before the first frame update
    public void Start()
    {
        LayoutElement layoutElement = GetComponent<LayoutElement>();
        layoutElement.minHeight = (GameManager.IsMobile()) 
            ? minHeightMobile 
            : minHeightDesktop;
    }
}
