/*
 * Animates a coin from start to a point 0.2 above end. Init plays the hit effect (particles,
 * sound, sprite hidden). LateUpdate advances lerpValue by twice the frame time, so the flight
 * takes about half a second. FinishFlight then shows the sprite and destroys the object one second
 * later.
 */
using UnityEngine;

public class MapCoin : MonoBehaviour
{
    public Vector3 start;
    public Vector3 end;

    public float lerpValue = 0;
    [SerializeField] public ParticleSystem particles;
    [SerializeField] public GameObject coinSprite;

    public void Init(Vector3 start, Vector3 end)
    {
        this.start = start;
        this.end = end;
        SwingHit();
    }

    public void SwingHit()
    {
        particles.Play();
        coinSprite.SetActive(false);
        gameObject.GetComponent<AudioSource>().Play();
    }

    public void SwingOver()
    {
        coinSprite.SetActive(true);
    }

    public void LateUpdate()
    {
        transform.position = Vector3.Lerp(start, end + new Vector3(0, 0.2f, 0), lerpValue);
        lerpValue += Time.deltaTime * 2;
        if (lerpValue > 1)
        {
            lerpValue = 1;
            FinishFlight();
        }
    }

    public void FinishFlight()
    {
        SwingOver();
        Destroy(gameObject, 1);
    }
}
