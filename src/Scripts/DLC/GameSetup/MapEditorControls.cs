/*
 * Handles cursor and click input in the map editor. Each frame, Update converts the cursor to
 * world space through mainCamera, tints the tile selector with the colour of the hovered tile's
 * owner, and classifies the click target. A left click that starts off UI paints or bucket-fills
 * terrain through TerrainEditor at the position stored by the latest Update. The click and Z
 * handlers are attached only when EnableInputs is called, which MapEditorHandler.Start does.
 */
using DLCV2;
using DLCV2.Modals;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Instead of manage the designation toggles. This does it all. And let the manager just handle the 
/// </summary>
public class MapEditorControls : MySingleton<MapEditorControls>
{
    public InputControls inputs;
    /// <summary>
    /// Used for the screen-to-world conversion instead of Camera.main.
    /// </summary>
    [SerializeField] public Camera mainCamera;

    public MapUtils.ClickTarget clickTarget;
    public Vector3 mouseWorldPosition;

    public bool clickStartedOnMap;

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

    public void EnableInputs()
    {
        inputs.Land.Click.started += OnLeftClickStarted;
        inputs.Land.Z.performed += OnZPressed;
    }

    public void Update()
    {
        GetClickTargetAndMousePosition();
    }

    public void GetClickTargetAndMousePosition()
    {
        mouseWorldPosition = mainCamera.ScreenToWorldPoint(inputs.Land.Mouse.ReadValue<Vector2>());
        Vector2 pos = new Vector2(mouseWorldPosition.x, mouseWorldPosition.y);
        // A 3x3 box cast used only to decide whether the selector should be reset when the point
        // query finds nothing.
        RaycastHit2D hit = Physics2D.BoxCast(pos, Vector2.one * 3f, 0f, Vector2.zero, 100f, MapUtils.possibleLayers);
        RaycastHit2D otherthings = Physics2D.Raycast(pos, Vector2.zero, 1f, MapUtils.possibleLayers);

        RaycastHit2D otherHit = Physics2D.Raycast(pos, Vector2.zero, 1f, MapUtils.possibleLayers);
        // A tile owned by a Nation tints the selector with that nation's colour; any other owner
        // gives white. A collider without a LandTile leaves the selector unchanged.
        if(otherthings.collider != null)
        {
            LandTile lt = otherthings.collider.GetComponent<LandTile>();
            if (lt != null)
            {
                if (lt.owner is Nation nation)
                    UIElementHandler.UpdateSelector(UIElementHandler.selectedTileSelected, null, null, nation.color);
                else
                    UIElementHandler.UpdateSelector(UIElementHandler.selectedTileSelected, null, null, Color.white);
            }
        }
        else if(hit.collider == null)
        {
            // Nothing is near the cursor, so the selector is updated with only its selection
            // argument.
            UIElementHandler.UpdateSelector(UIElementHandler.selectedTileSelected);
        }

        // A hover-layer hit ends the method early, and clickTarget keeps its previous value.
        if (otherHit.collider != null && otherHit.collider.gameObject.layer == MapUtils.hoverLayerIndex)
        {
            return;
        }

        // Grab click target. Some kind of a hover? But it does exist. 
        if (otherHit.collider != null)
        {
            if (otherHit.collider.gameObject.layer == MapUtils.capitalNodeLayer) { clickTarget = MapUtils.ClickTarget.CapitalNode; }
            else if (otherHit.collider.gameObject.layer == MapUtils.effectLayer) { clickTarget = MapUtils.ClickTarget.Effect; }
            else if (otherHit.collider.gameObject.layer == MapUtils.unionDeclarationLayer) { clickTarget = MapUtils.ClickTarget.UnionDeclaration; }
            else { clickTarget = MapUtils.ClickTarget.Map; }
        }
        else
        {
            // If nothing is hit at the point, a 1x1 box against the map layer decides between Map
            // and OutOfMap.
            RaycastHit2D hitMap = Physics2D.BoxCast(pos, Vector2.one, 0f, Vector2.zero, 1f, MapUtils.mapLayer);
            clickTarget = hitMap.collider != null ? MapUtils.ClickTarget.Map : MapUtils.ClickTarget.OutOfMap;
        }
    }

    #region Click
    public void OnLeftClickStarted(InputAction.CallbackContext context)
    {

        // This may need to be expanded in the future. 
        if (EventSystem.current.IsPointerOverGameObject())
        {
            // Clicks on UI never paint.
            return;
        }

        // A click on the map paints with the brush when it is out, else fills with the bucket (map x, y is the editor's x, z).
        Vector3 editorPosition = new Vector3(mouseWorldPosition.x, 0f, mouseWorldPosition.y);
        if (TerrainEditor.Inst.brush.gameObject.activeSelf) TerrainEditor.Inst.Paint(editorPosition);
        else TerrainEditor.Inst.Bucket(editorPosition);
        
        
    }

    public void OnZPressed(InputAction.CallbackContext context)
    {

    }
    #endregion
}
