using System;
using UnityEngine;

/// <summary>
/// The map screen's state: the selected nation (GameLogic holds it), the camera's zoom
/// borders (BoarderManager) and the material the map's flags are drawn with.
/// </summary>
public partial class MapManager : MySingleton<MapManager>
{
    public Nation selectedNation => GameLogic.instance.selectedNation;
    public Nation nationToDev => GameLogic.instance.selectedNation;
    public BoarderManager cameraBoarders => BoarderManager.instance;
    [SerializeField] public Material flagMaterial;
}

/// <summary>The camera's zoom borders; tells its listeners when the camera's zoom changes.</summary>
public class BoarderManager : MySingleton<BoarderManager>
{
    public float zoomMin = 3f, zoomMax = 80f;
    public Action<float, Vector2> OnZoom;
    float lastZoom;

    public void LateUpdate()
    {
        Camera camera = Camera.main;
        // Listeners hear only when the zoom has changed since the last frame; with no main camera,
        // nothing is sent.
        if (camera == null || camera.orthographicSize == lastZoom) return;
        lastZoom = camera.orthographicSize;
        // The zoom range travels with every call, so listeners need not read zoomMin and zoomMax
        // themselves.
        OnZoom?.Invoke(lastZoom, new Vector2(zoomMin, zoomMax));
    }
}
