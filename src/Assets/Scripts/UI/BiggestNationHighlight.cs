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
        if (Time.fixedTime >= timer)
        {
            Nation biggest = Nation.GetHighestProvinceCount(false);

            if (biggest != null && biggest.isActive == true && biggest.id != 0 && !biggest.IsEmpty())
            {
                LandTile newTile = biggest.center;

                if (spriteRenderer.name != ("Highlight of " + biggest.name) && spriteRenderer.gameObject.activeSelf == false) // While disabled
                {
                    BrilanixTile t = newTile as BrilanixTile;
                    float heightOffset = 0.02f * t.currentSettlements.Count;

                    spriteRenderer.name = "Highlight of " + biggest.name;
                    spriteRenderer.color = Opponent.GetGroup(biggest).color;
                    spriteRenderer.enabled = !biggest.IsEmpty(); // To hide highlight when all cities of the nation are sold.

                    spriteRenderer.transform.position = t.GetCenter();
                    spriteRenderer.transform.localPosition += Vector3.up * 0.35f + Vector3.up * heightOffset; //Apply Heightoffset to Sprite
                    spriteRenderer.material = MapManager.instance.flagMaterial;

                    spriteRenderer.gameObject.SetActive(true);
                }
                else if (spriteRenderer.name == ("Highlight of " + biggest.name))
                {
                    spriteRenderer.color = Opponent.GetGroup(biggest).color;

                    spriteRenderer.transform.position = newTile.GetCenter();

                    BrilanixTile t = newTile as BrilanixTile;
                    float zOffset = 0.35f + (0.02f * ((t.type != Settlement.SettlementType.Castle) ? t.sizeFactor : 1)); // Fix Z Offset values for higher sizeFactors / bigger settlement types
                    spriteRenderer.transform.position += Vector3.up * zOffset;
                }
            }
            else if (spriteRenderer.gameObject.activeSelf == true)
            {
                spriteRenderer.gameObject.SetActive(false);
            }

            timer = Time.fixedTime + updateFrequency;
        }
    }
}
