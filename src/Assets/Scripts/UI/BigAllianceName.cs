/*
 * Map label for an alliance. Initialize sets the text and a darkened colour, and keeps the label
 * hidden until it has been measured. While the alliance exists and has members, UpdateTextPosition
 * measures the alliance's territory bounds whenever the city count changes, and again every 5 to
 * 14 seconds. The label hides when either extent is under 10 tiles; otherwise it moves to the tile
 * at the rounded average of the largest connected chunk of territory. UpdateZoom then subscribes
 * to camera zoom once, so the alpha follows an AnimationCurve of the zoom level.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class BigAllianceName : MonoBehaviour
{
    [SerializeField]
    public AnimationCurve curve;
    [SerializeField]
    public TextMeshProUGUI text;
    [SerializeField]
    public FontSwitcher fontSwitcher;

    /// <summary>
    /// Time.fixedTime deadline for the next periodic re-measure.
    /// </summary>
    public float updateTimer;
    public Alliance alliance;
    /// <summary>
    /// Starts at 0, so the first Update re-measures as soon as the alliance has cities.
    /// </summary>
    public int cachedCityCount;
    public bool allianceTooSmall;
    public Color textColor;
    public void Initialize(Alliance a)
    {
        alliance = a;
        allianceTooSmall = true;
        cachedCityCount = 0;
        name = "AlliancelabelOf " + a.ToString();
        text.name = name;
        text.text = a.ToString();
        // Each channel is scaled to 80%: a red of 1.0 becomes 0.8. Alpha is forced to 1.
        text.color = new Color(alliance.color.r * 0.8f, alliance.color.g * 0.8f, alliance.color.b * 0.8f, 1);
        textColor = new Color(text.color.r, text.color.g, text.color.b, 1.0f);
        text.enabled = !allianceTooSmall;
        transform.position = (alliance.center).Vector3(3.5f);
    }

    /// <summary>A label Events spawned for an alliance (its display name) takes that alliance; it goes if the alliance already has.</summary>
    public void Start()
    {
        // An alliance that already exists keeps the setup Initialize gave it.
        if (alliance.exists)
            return;
        Alliance spawnedFor = Events.alliances.Find(a => a.displayName == text);
        if (spawnedFor != null)
            Initialize(spawnedFor);
        else
            Destroy(gameObject);
    }

    /// <summary>
    /// Unsubscribes from the zoom event so it never calls into a destroyed label.
    /// </summary>
    public void OnDestroy()
    {
        if (MapManager.instance)
        {
            if (MapManager.instance.cameraBoarders.OnZoom != null)
            {
                MapManager.instance.cameraBoarders.OnZoom -= OnZoom;
            }
        }
    }

    public void OnZoom(float value, Vector2 limits)
    {
        HideDueZoomValue(value, limits);
    }

    // Update is called once per frame
    public void Update()
    {
        // An alliance that is gone or has no members is skipped, and its label keeps its last
        // state.
        if (!alliance.exists || alliance.members.Count == 0)
        {
            return;
        }

        UpdateTextPosition();
        UpdateZoom();
    }

    public void UpdateTextPosition()
    {
        bool refreshed = false;
        // Only the x of the width extremes and the y of the height extremes are used. Example: x
        // from 3 to 15 and y from 4 to 10 give dimensions (12, 6), which hides the label because 6
        // < 10.
        if (alliance.cities.Count != cachedCityCount)
        {
            // Smallest 
            Vector2Int smallestWidth = new Vector2Int(int.MaxValue, int.MaxValue);
            Vector2Int smallestHeight = new Vector2Int(int.MaxValue, int.MaxValue);

            // Biggest
            Vector2Int biggestWidth = new Vector2Int(int.MinValue, int.MinValue);
            Vector2Int biggestHeight = new Vector2Int(int.MinValue, int.MinValue);

            // Get Width and Height
            alliance.ProcessTiles(tile =>
            {
                Vector2Int t = tile.Coordinates;

                if (t.x < smallestWidth.x)
                {
                    smallestWidth = t;
                }

                if (t.x > biggestWidth.x)
                {
                    biggestWidth = t;
                }

                if (t.y < smallestHeight.y)
                {
                    smallestHeight = t;
                }

                if (t.y > biggestHeight.y)
                {
                    biggestHeight = t;
                }

            }, alliance.territory);

            Vector2Int dimensions = new Vector2Int(biggestWidth.x - smallestWidth.x, biggestHeight.y - smallestHeight.y);

            allianceTooSmall = dimensions.x < 10 || dimensions.y < 10;

            if(!allianceTooSmall)
            {
                // Finds the territory tile whose coordinates equal the rounded averages of the
                // biggest chunk. GetBiggestChunk runs inside the predicate, once per tile tested.
                // If no tile sits exactly at that point, the label keeps its position.
                LandTile found = (alliance.territory.FirstOrDefault(x => x.Coordinates.x == GetBiggestChunk(alliance.territory.Select(x => x.Coordinates).ToList()).Average(x => x.x).Round() && x.Coordinates.y == GetBiggestChunk(alliance.territory.Select(x => x.Coordinates).ToList()).Average(x => x.y).Round()));

                if (found != null)
                {
                    transform.position = found.GetCenter().Vector2(transform.position.z);
                }
            }

            cachedCityCount = alliance.cities.Count;

            refreshed = true;
            UpdateZoom();
        }

        if(!refreshed && updateTimer < Time.fixedTime)
        {
            // allianceTooSmall is set before measuring, so an alliance with no cities stays
            // hidden.
            allianceTooSmall = true; // To make sure we are able to detect if removing a tile/city changed the alliance size

            // Random.Range with ints gives 5 to 14 whole seconds.
            updateTimer = Time.fixedTime + Random.Range(5, 15);
            if (alliance.cities.Count != 0)
            {
                // Smallest 
                Vector2Int smallestWidth = new Vector2Int(int.MaxValue, int.MaxValue);
                Vector2Int smallestHeight = new Vector2Int(int.MaxValue, int.MaxValue);

                // Biggest
                Vector2Int biggestWidth = new Vector2Int(int.MinValue, int.MinValue);
                Vector2Int biggestHeight = new Vector2Int(int.MinValue, int.MinValue);

                // Get Width and Height
                alliance.ProcessTiles(tile =>
                {
                    Vector2Int t = tile.Coordinates;

                    if (t.x < smallestWidth.x)
                    {
                        smallestWidth = t;
                    }

                    if (t.x > biggestWidth.x)
                    {
                        biggestWidth = t;
                    }

                    if (t.y < smallestHeight.y)
                    {
                        smallestHeight = t;
                    }

                    if (t.y > biggestHeight.y)
                    {
                        biggestHeight = t;
                    }

                }, alliance.territory);

                Vector2Int dimensions = new Vector2Int(biggestWidth.x - smallestWidth.x, biggestHeight.y - smallestHeight.y);

                allianceTooSmall = dimensions.x < 10 || dimensions.y < 10;

                if (!allianceTooSmall)
                {
                    LandTile found = (alliance.territory.FirstOrDefault(x => x.Coordinates.x == GetBiggestChunk(alliance.territory.Select(x => x.Coordinates).ToList()).Average(x => x.x).Round() && x.Coordinates.y == GetBiggestChunk(alliance.territory.Select(x => x.Coordinates).ToList()).Average(x => x.y).Round()));
                    if (found != null)
                    {
                        transform.position = found.GetCenter().Vector2(transform.position.z);
                    }
                }
            }

            UpdateZoom();
        }
    }
    /// <summary>
    /// Breadth-first flood fill over the 8 surrounding cells. A point is removed from remaining
    /// when it is queued, so it joins exactly one chunk, and duplicates in the input are skipped.
    /// OrderByDescending is stable, so among chunks of equal size the first found wins. Empty input
    /// returns the input list.
    /// </summary>
    public List<Vector2Int> GetBiggestChunk(List<Vector2Int> points)
    {
        List<List<Vector2Int>> chunks = new List<List<Vector2Int>>();
        HashSet<Vector2Int> remaining = new HashSet<Vector2Int>(points);

        Vector2Int[] directions = new Vector2Int[]
        {
        new Vector2Int(0, 1),
        new Vector2Int(1, 0),
        new Vector2Int(-1, 0),
        new Vector2Int(0, -1),
        new Vector2Int(1, 1),
        new Vector2Int(-1, -1),
        new Vector2Int(1, -1),
        new Vector2Int(-1, 1)
        };

        foreach (var point in points)
        {
            if (!remaining.Contains(point)) continue;

            List<Vector2Int> chunk = new List<Vector2Int>();
            Queue<Vector2Int> queue = new Queue<Vector2Int>();
            queue.Enqueue(point);
            remaining.Remove(point);

            while (queue.Count > 0)
            {
                Vector2Int current = queue.Dequeue();
                chunk.Add(current);

                foreach (var dir in directions)
                {
                    Vector2Int neighbor = current + dir;
                    if (remaining.Contains(neighbor))
                    {
                        queue.Enqueue(neighbor);
                        remaining.Remove(neighbor);
                    }
                }
            }

            chunks.Add(chunk);
        }
        // Return the biggest chunk found.
        return chunks.Count > 0 ? chunks.OrderByDescending(c => c.Count).ElementAt(0) : points;
    }
    /// <summary>
    /// Alpha is the curve evaluated at the main camera's orthographic size divided by
    /// BoarderManager's zoomMax. Example: size 30 and max 60 use curve(0.5).
    /// </summary>
    private void HideDueZoomValue(float value, Vector2 limits)
    {
        float currentZoom = Camera.main.orthographicSize;
        float maxZoom = BoarderManager.instance.zoomMax;

        Color newColor = new Color(textColor.r, textColor.g, textColor.b, curve.Evaluate(currentZoom / maxZoom));

        if (newColor.a <= 0.0f)
        {
            newColor = new Color(textColor.r, textColor.b, textColor.g, 0.0f);
        }

        text.color = newColor;
    }
    /// <summary>
    /// Removing the handler before adding it keeps exactly one subscription, however often this
    /// runs. The current fade is applied at once without waiting for a zoom.
    /// </summary>
    private void UpdateZoom()
    {
        text.enabled = !allianceTooSmall;
        if (MapManager.instance)
        {
            if (MapManager.instance.cameraBoarders.OnZoom != null)
            {
                MapManager.instance.cameraBoarders.OnZoom -= OnZoom;
            }

            MapManager.instance.cameraBoarders.OnZoom += OnZoom;

            HideDueZoomValue(Camera.main.orthographicSize, new Vector2(MapManager.instance.cameraBoarders.zoomMin, MapManager.instance.cameraBoarders.zoomMax));
        }
    }
}
