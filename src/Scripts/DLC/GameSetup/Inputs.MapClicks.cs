using DLCV2;
using UnityEngine;

/// <summary>What a tap or click on the map does, the map hit test, and the start-up.</summary>
public partial class Inputs
{
    /// <summary>How a left click paints in god mode.</summary>
    public enum InputType { Explorer, Bucket, LostBall }

    public InputType inputType = InputType.Explorer;
    /// <summary>God-mode tools are armed: clicks paint instead of selecting.</summary>
    public bool godModeArmed;
    public bool alt, wasAlt;
    /// <summary>Another system takes the map's clicks first.</summary>
    public bool overridePRIORITY_LAND_INPUT_SYSTEM;
    /// <summary>The city icons follow the main camera rather than the world camera.</summary>
    public bool mainCamera = true;

    /// <summary>The map's actions start, and the camera follows this script's position and zoom within the map.</summary>
    public void Start()
    {
        EnableInputs();
        // The current camera size becomes the starting zoom, so the view does not jump on the
        // first frame.
        zoom = Camera.main.orthographicSize;
        // The camera reads through these lambdas, so later changes to the position and zoom are
        // followed without calling Setup again.
        cameraMovement.Setup(() => cameraFollowPosition, () => zoom);
        allowCameraMovement = true;
        if (Map.instance != null && Map.instance.mainTexture != null)
        {
            int width = Map.instance.mainTexture.width, height = Map.instance.mainTexture.height;
            // The centre of the cells: a map 512 wide with cellSize 1 gives x = 255.5, midway
            // between cells 0 and 511.
            InitializeCamera(width, height, new Vector2(width - 1, height - 1) * MapUtils.cellSize / 2f, MapUtils.cellSize);
        }
    }

    /// <summary>The map under the mouse, if any.</summary>
    public RaycastHit2D GetMapHit()
    {
        // A 1 by 1 box at the mouse with zero cast distance, hitting only the map layer.
        return Physics2D.BoxCast(mouseWorldPosition, Vector2.one, 0f, Vector2.zero, 1f, MapUtils.mapLayer);
    }

    /// <summary>A tap on the map selects the nation that holds the tile (none off the map or on free land).</summary>
    public void ActionForTap(MapUtils.ClickTarget target)
    {
        // Any target other than the map clears the selection. Free land gives no owner, so it
        // clears it too.
        GameLogic.instance.selectedNation = target == MapUtils.ClickTarget.Map ? tileUnderMouse?.owner : null;
        if (target == MapUtils.ClickTarget.Map) MapManager.InvokeLeftClick();
        // The whole map is redrawn after every tap, even one off the map.
        Map.instance.UpdateWholeMap();
    }

    public void ActionForClick(MapUtils.ClickTarget target) => ActionForTap(target);

    public void PerformLeftTapAndClickActions() => ActionForTap(clickTarget);

    /// <summary>A finished tap ends any drag.</summary>
    public void UnclickMatters()
    {
        drag = false;
        dragOrigin = Vector3.zero;
    }
}
