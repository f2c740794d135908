/*
 * Moves a sword effect from pos1 to pos2. Init plays its sound and particles. LateUpdate advances
 * lerpValue by twice the frame time, about half a second in all. On arrival it stops the particles
 * and destroys the object 0.75 seconds later.
 */
using UnityEngine;

public class MapSword : MonoBehaviour
{
    public Vector3 pos1;
    public Vector3 pos2;

    public float lerpValue = 0;

    public void Init(Vector3 pos1, Vector3 pos2)
    {
        this.pos1 = pos1;
        this.pos2 = pos2;
        SwingHit();
    }
    public void SwingHit()
    {
        gameObject.GetComponent<AudioSource>().Play();
        gameObject.GetComponent<ParticleSystem>().Play();
    }

    public void SwingOver()
    {
        gameObject.GetComponent<ParticleSystem>().Stop();
    }

    public void LateUpdate()
    {
        transform.position = Vector3.Lerp(pos1, pos2, lerpValue);
        lerpValue += Time.deltaTime * 2;
        if (lerpValue > 1)
        {
            lerpValue = 1;
            SwingOver();
            Destroy(gameObject, 0.75f);
        }
    }
}
