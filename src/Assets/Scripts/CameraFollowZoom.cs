/*
 * Moves and zooms an orthographic camera toward whatever two delegates return, read again every
 * frame. Update does nothing until Setup installs both delegates and sets setupDone. The other
 * setters swap one delegate for a constant or, in SmoothTo, for a timed glide. HandleFollow eases
 * x and y toward the target, and HandleZoom sends the zoom to both Map.instance.TileResize and the
 * camera size.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CameraFollowZoom : MonoBehaviour {
    
    public Camera mainCamera;
    
    public Func<Vector3> GetFollowPosition;
    public Func<float> GetZoom;

    public bool setupDone;

    /// <summary>
    /// Setup also assigns GetZoom, so whichever of the two runs later decides the zoom. In the Game
    /// scene the highest tile times 10 is kept within 3..80: 5 gives 50, and 12 gives 80.
    /// </summary>
    public void Start() {
        if (SceneManager.GetActiveScene().name == "Game") {
            SetZoom(
                Mathf.Clamp(Map.instance.heighestTile * 10, 3, 80)
            );
        }
        else {
            // scenario editor
            SetZoom(8);
        }
    }

    // Update is called once per frame
    public void Update() {
        if (!setupDone) {
            return;
        }

        HandleFollow();
        HandleZoom();
    }

    public void Setup(Func<Vector3> GetFollowPosition_Func, Func<float> GetZoom_Func) {
        this.GetFollowPosition = GetFollowPosition_Func;
        this.GetZoom = GetZoom_Func;

        setupDone = true;
    }

    public void SetFollowPosition_Func(Func<Vector3> FollowPosition_Func) {
        this.GetFollowPosition = FollowPosition_Func;
    }

    public void SetFollowPosition(Vector3 followPosition) {
        SetFollowPosition_Func(() => { return followPosition; });
    }

    public void SetZoom_Func(Func<float> Zoom_Func) {
        this.GetZoom = Zoom_Func;
    }

    public void SetZoom(float zoom) {
        SetZoom_Func(() => { return zoom; });
    }

    public void HandleFollow() {
        Vector3 followPosition = GetFollowPosition();
        followPosition.z = transform.position.z;

        // The ref velocity is rebuilt each frame from the remaining offset, and a speed of 2 gives
        // a smooth time of 0.5 s.
        Vector3 cameraFollowDirection =
            (followPosition - transform.position);
        float cameraMoveSpeed = 2f;

        transform.position = Vector3.SmoothDamp(transform.position, followPosition, ref cameraFollowDirection,
            1.0f / cameraMoveSpeed);
    }

    public void HandleZoom() {
        float cameraZoom = GetZoom();
        
        #region Clamping with additional tile exiting stuff
        // Tile edition passes the zoom through unclamped. Otherwise the zoom is raised to the
        // fixed minimum first, so 3 becomes about 6.4.
        if (Map.instance.isTileEdition == true) {
            Map.instance.TileResize(cameraZoom);
            mainCamera.orthographicSize = cameraZoom;
            mainCamera.orthographic = true;
            return;
        }
        else if (Map.instance.isTileEdition == false) {
            cameraZoom = Mathf.Clamp(cameraZoom, 6.4024390243902439024390243902439f, float.MaxValue);
            Map.instance.TileResize(cameraZoom);
        }
        #endregion First clamp then change the camera size for others

        mainCamera.orthographicSize = cameraZoom;
        mainCamera.orthographic = true;
    }

    /// <summary>The zoom the camera follows now; 0 before it has one.</summary>
    public float zoom => GetZoom == null ? 0f : GetZoom();
    /// <summary>The zoom of the editor when nothing set it.</summary>
    public float zoomDefault = 8f;
    public bool smoothing;

    public void SetCameraFollowPosition(Vector3 followPosition) => SetFollowPosition(followPosition);

    /// <summary>Glides the camera to the position over the duration, then follows it.</summary>
    public void SmoothTo(Vector3 position, float duration)
    {
        smoothing = true;
        Vector3 from = transform.position;
        float elapsed = 0f;
        // elapsed lives in the closure and grows each time the delegate is read. Lerp clamps at 1,
        // so with duration 2 the target is a quarter of the way after 0.5 s and then rests at
        // position.
        SetFollowPosition_Func(() =>
        {
            elapsed += Time.deltaTime;
            if (elapsed >= duration) smoothing = false;
            return Vector3.Lerp(from, position, elapsed / duration);
        });
    }
}
