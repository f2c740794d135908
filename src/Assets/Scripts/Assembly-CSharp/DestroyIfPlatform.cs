/*
 * Holds one inspector flag, destroyIfDesktop; the class itself defines no behaviour.
 */
using UnityEngine;

public class DestroyIfPlatform : MonoBehaviour
{
	public bool destroyIfDesktop;
}
