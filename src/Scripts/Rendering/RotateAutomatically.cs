using UnityEngine;

namespace BriveTor
{
    /// <summary>Turns its object around the view axis at a steady speed while enabled.</summary>
    public class RotateAutomatically : MonoBehaviour
    {
        public float degreesPerSecond = 5f;

        public void Update()
        {
            transform.Rotate(new Vector3(0, 0, degreesPerSecond * Time.deltaTime));
        }
    }
}
