/*
 * Drives the map editor camera: each frame it applies keyboard movement, drag and scroll zoom to
 * CameraFollowZoom, with the same state fields as the game's camera input. Here the keyboard step
 * is scaled by frame time and clamped to the move limits. A drag continues only while
 * MapUtils.GetNearestTileWithSlices returns a non-zero position for the cursor, and the onZoom
 * velocity is a tenth of the game's value. InitializeCamera must set the limits before move or
 * drag clamping makes sense; EnableInputs subscribes to nothing.
 */
using DLCV2;
using DLCV2.Modals;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Instead of manage the designation toggles. This does it all. And let the manager just handle the 
/// </summary>
public class MapEditorCameraControl : MySingleton<MapEditorCameraControl>
{
    /// <summary>
    /// Receives the follow position and the zoom; its zoom also scales the keyboard step.
    /// </summary>
    [SerializeField] public CameraFollowZoom cameraFollowZoom;
    public InputControls inputs;

    /// <summary>
    /// Gates only keyboard movement; drag and zoom ignore it.
    /// </summary>
    public bool allowCameraMovement;
    public float zoom; public Vector3 cameraFollowPosition;
    public bool drag; public Vector3 dragOrigin; public Vector3 cameraDifference;


    public static event Action<float, Vector2> onZoom;

    public List<System.Object> movementBlockers;

    #region Camera Movement Params

    public Vector2 moveLimitX;
    public Vector2 moveLimitY;
    public Vector2 zoomLimit;

    #endregion

    public MapUtils.ClickTarget clickTarget;
    public Vector3 mouseWorldPosition;

    public override void Awake()
    {
        base.Awake();
        inputs = new InputControls();
        inputs.Enable();
    }

    public void OnEnable()
    {
        inputs.Enable();
    }

    public void OnDisable()
    {
        inputs.Disable();
    }

    public void Update()
    {
        HandleCameraMoveInput();
        HandleCameraDragInput();
        HandleCameraZoomInput();
    }

    /// <summary>
    /// Example: width 20, height 15, centre (0,0), cellSize 1 gives x limits (-9.5, 9.5), y limits
    /// (-7, 7) and zoom limits (5, 8).
    /// </summary>
    public void InitializeCamera(int width, int height, Vector2 mapCenter, float cellSize)
    {
        moveLimitX = new Vector2(-(cellSize * (width - 1)) / 2 + mapCenter.x, (cellSize * (width - 1)) / 2 + mapCenter.x);
        moveLimitY = new Vector2(-(cellSize * (height - 1)) / 2 + mapCenter.y, (cellSize * (height - 1)) / 2 + mapCenter.y);
        zoomLimit = new Vector2(5f, cellSize * Mathf.Max(width, height) * 0.4f);
    }

    public void EnableInputs()
    {

    }

    #region Inputs for Camera Movement

    public void HandleCameraMoveInput()
    {
        if (!allowCameraMovement)
        {
            return;
        }
        Vector2 moveInput = inputs.Land.Move.ReadValue<Vector2>();
        // The step is scaled by frame time. Example: input (1,0), zoom 10 and a deltaTime of 0.02
        // move the target 0.2 units.
        cameraFollowPosition += new Vector3(moveInput.x, moveInput.y, 0f) * cameraFollowZoom.zoom * Time.deltaTime;
        cameraFollowPosition.x = Mathf.Clamp(cameraFollowPosition.x, moveLimitX.x, moveLimitX.y);
        cameraFollowPosition.y = Mathf.Clamp(cameraFollowPosition.y, moveLimitY.x, moveLimitY.y);
        cameraFollowZoom.SetCameraFollowPosition(cameraFollowPosition);
    }
    public void HandleCameraDragInput()
    {
        if (inputs.Land.Drag.IsPressed())
        {
            if (!drag)
            {
                drag = true;

                // The origin is captured only on the first pressed frame of a drag.
                dragOrigin = Camera.main.ScreenToWorldPoint(inputs.Land.Mouse.ReadValue<Vector2>());
            }
        }
        else
        {
            drag = false;
            dragOrigin = Vector3.zero;
        }

        if (!drag)
        {
            return;
        }

        Vector2 mouseScreenPosition = inputs.Land.Mouse.ReadValue<Vector2>();
        Vector3 worldMove = Camera.main.ScreenToWorldPoint(mouseScreenPosition);
        Vector2 newPos = new Vector2(worldMove.x, worldMove.y);
        RaycastHit2D other = Physics2D.Raycast(newPos, Vector2.zero, 1f, MapUtils.possibleLayers);

        // A zero vector from this call is read as no tile under the cursor.
        Vector3 tilePosition = MapUtils.GetNearestTileWithSlices(mouseScreenPosition);
        bool hittingAnything = tilePosition != Vector3.zero;

        if (hittingAnything)
        {
            cameraDifference = (Camera.main.ScreenToWorldPoint(mouseScreenPosition)) - Camera.main.transform.localPosition;
            cameraDifference.z = 0;
            // Keeps the grabbed world point under the cursor, then clamps the target to the map
            // limits.
            cameraFollowPosition = dragOrigin - cameraDifference;
            cameraFollowPosition.x = Mathf.Clamp(cameraFollowPosition.x, moveLimitX.x, moveLimitX.y);
            cameraFollowPosition.y = Mathf.Clamp(cameraFollowPosition.y, moveLimitY.x, moveLimitY.y);
            cameraFollowZoom.SetCameraFollowPosition(cameraFollowPosition);
        }
        else
        {
            // With the button still held, the next frame restarts the drag from a fresh origin.
            drag = false;
        }
    }

    public void HandleCameraZoomInput()
    {
        if (ScrollWheel().y != 0)
        {
            // Each scroll adds a tenth of the axis value to the accumulated zoom.
            SetZoom(zoom += ScrollWheel().y * 0.1f);
            Analytics.LogZoom(cameraFollowZoom.zoom > 0 ? cameraFollowZoom.zoom : (cameraFollowZoom.zoomDefault + 8), Time.timeSinceLevelLoad);
        }
    }
    public void SetZoom(float zoomAmount)
    {
        cameraFollowZoom.SetZoom(zoomAmount);
        if (onZoom != null)
        {
            // Example: zoom 10 and sensitivity 2 give a velocity of (2, 2).
            Vector2 velocity = cameraFollowZoom.zoom * Vector2.one * Settings.scrollSensitivity / 10f;
            onZoom(cameraFollowZoom.zoom, velocity);
        }
    }
    #endregion

    /// <summary>The scroll wheel: y zooms.</summary>
    public Vector3 ScrollWheel() => new Vector2(0f, Input.GetAxis("Mouse ScrollWheel"));
    /// <summary>
    /// Reads the Move action as a single float.
    /// </summary>
    public float mz() => inputs.Land.Move.ReadValue<float>();
}
