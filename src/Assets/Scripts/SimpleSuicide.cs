/*
 * Destroys its own GameObject once Time.fixedTime reaches destroyTime, an absolute time.
 */
using UnityEngine;

public class SimpleSuicide : MonoBehaviour
{
    public float destroyTime;

    public void Update()
    {
        if (Time.fixedTime >= destroyTime) Destroy(gameObject);
    }
}
