using UnityEngine;

public class BiggestNationHighlight : MonoBehaviour
{
    [SerializeField]
    public SpriteRenderer spriteRenderer;
    public float updateFrequency;
    public float timer;

    // Update is called once per frame
    public void Update()
    {
        // The check runs once per updateFrequency seconds of fixed time.
        if (Time.fixedTime >= timer)
        {
            Nation biggest = Nation.GetHighestProvinceCount(false);

            if (biggest != null && biggest.isActive == true && biggest.id != 0 && !biggest.IsEmpty())
            {
                LandTile newTile = biggest.center;

                // The highlight is set up for a new biggest nation only while it is disabled. A
                // change of leader hides it on one tick and sets it up again on the next.
                if (spriteRenderer.name != ("Highlight of " + biggest.name) && spriteRenderer.gameObject.activeSelf == false) // While disabled
                {
                    // Tiles with a city raise the highlight by 0.02.
                    float heightOffset = 0.02f * (newTile.city != null ? 1 : 0);

                    spriteRenderer.name = "Highlight of " + biggest.name;
                    spriteRenderer.color = biggest.DisplayColor;
                    spriteRenderer.enabled = !biggest.IsEmpty(); // To hide highlight when all cities of the nation are sold.

                    spriteRenderer.transform.position = newTile.GetCenter();
                    spriteRenderer.transform.localPosition += Vector3.up * 0.35f + Vector3.up * heightOffset; //Apply Heightoffset to Sprite
                    spriteRenderer.material = MapManager.instance.flagMaterial;

                    spriteRenderer.gameObject.SetActive(true);
                }
                else if (spriteRenderer.name == ("Highlight of " + biggest.name))
                {
                    spriteRenderer.color = biggest.DisplayColor;

                    spriteRenderer.transform.position = newTile.GetCenter();

                    float zOffset = 0.35f + (0.02f * (newTile.city != null ? 1 : 0)); // Fix Z Offset values for tiles with a city
                    spriteRenderer.transform.position += Vector3.up * zOffset;
                }
                else // Another nation has become the biggest: set up again while disabled
                {
                    spriteRenderer.gameObject.SetActive(false);
                }
            }
            else if (spriteRenderer.gameObject.activeSelf == true)
            {
                spriteRenderer.gameObject.SetActive(false);
            }

            // The next check is scheduled whether or not a biggest nation was found.
            timer = Time.fixedTime + updateFrequency;
        }
    }
}
