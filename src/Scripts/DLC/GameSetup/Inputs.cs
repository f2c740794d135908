/*
 * Reads mouse and keyboard input for the game map, works out what lies under the cursor, and moves
 * and zooms the camera through CameraFollowZoom. Update first refreshes mouseWorldPosition,
 * clickTarget and tileUnderMouse, then runs keyboard movement, drag and scroll zoom in that order,
 * so the input-system callbacks for clicks read the state stored by the latest frame. Awake
 * creates and enables the InputControls and hooks only the focus-nation action. The click, tap,
 * hold, right-click, Esc, Alt and screenshot handlers are attached only when EnableInputs is
 * called. InitializeCamera has to run first, because it sets the clamp limits used by drag and the
 * zoom limit read on focus regain.
 */
using DLCV2;
using DLCV2.Effects;
using DLCV2.Modals;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Interactions;
using UnityEngine.InputSystem.UI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Instead of manage the designation toggles. This does it all. And let the manager just handle the 
/// </summary>
public partial class Inputs : MySingleton<Inputs>
{
    /// <summary>
    /// The input action wrapper; it is created in Awake and enabled or disabled together with this
    /// component.
    /// </summary>
    public InputControls inputs;

    /// <summary>
    /// Receives the follow position and the zoom. Its zoom value also scales the keyboard movement
    /// step.
    /// </summary>
    [SerializeField] public CameraFollowZoom cameraMovement;

    /// <summary>
    /// Gates only keyboard movement; drag and scroll zoom do not read it. FocusPoint sets it to
    /// false.
    /// </summary>
    public bool allowCameraMovement;
    /// <summary>
    /// zoom collects the scroll input and is passed to SetZoom without clamping here.
    /// cameraFollowPosition is the camera target, written by move, drag and focus.
    /// </summary>
    public float zoom; public Vector3 cameraFollowPosition;
    /// <summary>
    /// drag is true while the drag button is held and the cursor is over something. dragOrigin is
    /// the world point under the cursor when the drag began and returns to zero on release.
    /// cameraDifference is the offset from the camera to the cursor.
    /// </summary>
    public bool drag; public Vector3 dragOrigin; public Vector3 cameraDifference;


    /// <summary>
    /// Raised by SetZoom with the new zoom and a velocity whose two components both equal zoom
    /// times the scroll sensitivity.
    /// </summary>
    public static event Action<float, Vector2> onZoom;

    public List<System.Object> movementBlockers;

    /// <summary>
    /// While any toggle in this group is on, a left click is diverted: the toggle's event is logged
    /// and the tile is passed to leftClickWhileToggleOn instead of running the normal click action.
    /// </summary>
    [SerializeField] public UnityEngine.UI.ToggleGroup leftClickPreventerToggles;

    public static event Action<LandTile> leftClickWhileToggleOn;

    /// <summary>
    /// Raised at the start of every right click and of every left click that is not a tap or hold,
    /// before any check of whether the pointer is over UI.
    /// </summary>
    public static event Action onNonUIClick; 

    #region Camera Movement Params

    /// <summary>
    /// For each limit, x holds the minimum and y holds the maximum.
    /// </summary>
    public Vector2 moveLimitX;
    public Vector2 moveLimitY;
    /// <summary>
    /// x is the fixed lower bound 5; y grows with the larger map side.
    /// </summary>
    public Vector2 zoomLimit;

    #endregion

    /// <summary>
    /// These three fields are recomputed every frame by GetClickTargetAndMousePosition.
    /// </summary>
    public MapUtils.ClickTarget clickTarget;
    public Vector3 mouseWorldPosition;
    public LandTile tileUnderMouse;

    /// <summary>
    /// When true, regaining application focus resets the zoom to zoomLimit.x.
    /// </summary>
    public bool doubleCheckOnFocus;

    public override void Awake()
    {
        base.Awake();
        inputs = new InputControls();
        inputs.Enable();
        // Focus nation is hooked here, so it works before EnableInputs is called.
        inputs.Land.FocusNation.performed += OnFocusNation;
        Logger.LogApi("Setup Inputs", Logger.Category.SteamAPI);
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
        // Runs first, so the click handlers and the camera code in this frame see the current
        // target.
        GetClickTargetAndMousePosition();

        HandleCameraMoveInput();
        HandleCameraDragInput();
        HandleCameraZoomInput();
    }

    /// <summary>
    /// The limits span the centres of the first and last cells. Example: width 20, height 15,
    /// centre (0,0), cellSize 1 gives moveLimitX (-9.5, 9.5), moveLimitY (-7, 7) and zoomLimit (5,
    /// 8).
    /// </summary>
    public void InitializeCamera(int width, int height, Vector2 mapCenter, float cellSize)
    {
        moveLimitX = new Vector2(-(cellSize * (width - 1)) / 2 + mapCenter.x, (cellSize * (width - 1)) / 2 + mapCenter.x);
        moveLimitY = new Vector2(-(cellSize * (height - 1)) / 2 + mapCenter.y, (cellSize * (height - 1)) / 2 + mapCenter.y);
        zoomLimit = new Vector2(5f, cellSize * Mathf.Max(width, height) * 0.4f);
    }

    public void EnableInputs()
    {
        inputs.Land.Click.started += OnLeftStarted;
        // The Click performed callback can also arrive for tap and hold interactions. OnLeftClick
        // ignores those, so they are handled only by OnLeftTap and OnLeftHold.
        inputs.Land.Click.performed += OnLeftClick;
        inputs.Land.Hold.started += OnLeftHold;
        inputs.Land.Tap.performed += OnLeftTap;
        inputs.Land.RightClick.performed += OnRightClick;
        inputs.Land.Esc.started += OnEscStarted;
        inputs.Land.Alt.canceled += OnAltCanceled;
        inputs.Land.Alt.started += OnAltStarted;
        inputs.Land.ScreenshotF11.started += OnScreenshotF11;
    }

    public void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            // Mouse should have been moved back to its original location. 
            if(doubleCheckOnFocus)
            {
                // zoomLimit.x is the lower bound 5 set by InitializeCamera.
                SetZoom(zoomLimit.x); //maximum zoom.
            }
        }
        else
        {
            // Mouse left the application. 
        }
    }

    #region Click

    public void GetClickTargetAndMousePosition()
    {
        // Converts the screen cursor position into world space through the main camera.
        mouseWorldPosition = Camera.main.ScreenToWorldPoint(inputs.Land.Mouse.ReadValue<Vector2>());
        Vector2 pos = new Vector2(mouseWorldPosition.x, mouseWorldPosition.y);
        // A zero-direction raycast acts as a point query at the cursor against the
        // MapUtils.effectLayer mask.
        RaycastHit2D others = Physics2D.Raycast(pos, Vector2.zero, 1f, MapUtils.effectLayer);

        // Grab click target.
        if (others.collider != null)
        {
            if (others.collider.gameObject.layer == MapUtils.capitalNodeLayer) { clickTarget = MapUtils.ClickTarget.CapitalNode; }
            else if (others.collider.gameObject.layer == MapUtils.effectLayer) { clickTarget = MapUtils.ClickTarget.Effect; }
            else if (others.collider.gameObject.layer == MapUtils.unionDeclarationLayer) { clickTarget = MapUtils.ClickTarget.UnionDeclaration; }
            else { clickTarget = MapUtils.ClickTarget.Map; }

            // The tile comes from the map grid at the cursor, even when the hit is an effect or a
            // node.
            tileUnderMouse = Map.instance.GetTileAt(mouseWorldPosition);
        }
        else
        {
            // If nothing is hit at the point, a 1x1 box at the cursor is tested against the map
            // layer. No hit there means OutOfMap and a null tileUnderMouse.
            RaycastHit2D hitMap = Physics2D.BoxCast(pos, Vector2.one, 0f, Vector2.zero, 1f, MapUtils.mapLayer);
            clickTarget = hitMap.collider != null ? MapUtils.ClickTarget.Map : MapUtils.ClickTarget.OutOfMap;
            tileUnderMouse = hitMap.collider != null ? Map.instance.GetTileAt(mouseWorldPosition) : null;
        }
    }

    /// <summary>
    /// Left, original click at the start. OnLeftStarted happens each frame. We call this function, every frame this
    /// input is happening, or the left key is being pressed. (ie. this context returns true always) 
    /// So, check if this is your first frame only. And do things here. Things that can now happen simultaneously. 
    /// </summary>
    /// <param name="context"></param>
    public void OnLeftStarted(InputAction.CallbackContext context)
    {
        if (EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }
    }

    /// <summary>
    /// Left tap. A little bit quicker than a click. But if you press hold for too long, it computes dragdistance and resets. 
    /// </summary>
    /// <param name="context"></param>
    public void OnLeftTap(InputAction.CallbackContext context)
    {
        // Over UI, the stored target is not used; the target is Map if a tile lies under the
        // cursor and OutOfMap if not.
        if (EventSystem.current.IsPointerOverGameObject())
        {
            if (tileUnderMouse != null)
                ActionForTap(MapUtils.ClickTarget.Map);
            else
            {
                ActionForTap(MapUtils.ClickTarget.OutOfMap);
            }
        }
        else
        {
            ActionForTap(clickTarget);
        }
        UnclickMatters();
    }

    /// <summary>
    /// Left, holding click. Whenever a certain duration passed, all these actions happen. 
    /// What can you do then? And what will we actually use this for? The action to keep up is continuous reminding? 
    /// </summary>
    public void OnLeftHeld()
    {

    }

    /// <summary>
    /// When the pointer is off UI, a right click only hides the active VocabGrower canvas while the
    /// cursor is over the map. Over UI, it runs the left tap and click actions.
    /// </summary>
    public void OnRightClick(InputAction.CallbackContext context)
    {
        // Preventer. Or switch. Nothing happens on the map. 
        onNonUIClick?.Invoke();
        Logger.Log("Right click performed", Logger.Category.SteamAPI);
        if(!EventSystem.current.IsPointerOverGameObject())
        {
            if(VocabGrower.Instance.active && clickTarget == MapUtils.ClickTarget.Map)
            {
                VocabGrower.Instance.HideCanvas();
            }
            return;
        }


        PerformLeftTapAndClickActions();
    }



    public void OnLeftHold(InputAction.CallbackContext context)
    {
        // Refreshes the target so the hold works with the cursor position at the moment the hold
        // fires.
        GetClickTargetAndMousePosition();

        if (EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }
    }

    /// <summary>
    /// Left, mouse is lifted and simply that event as calculated. 
    /// </summary>
    /// <param name="context"></param>
    public void OnLeftClick(InputAction.CallbackContext context)
    {
        if(context.interaction is  TapInteraction || context.interaction is HoldInteraction)
        {
            return;
        }

        // Preventer. Or switch. Nothing happens on the map. 
        onNonUIClick?.Invoke();

        // Toggle mode takes priority over both UI and map handling and always ends the click here.
        if(leftClickPreventerToggles != null && leftClickPreventerToggles.AnyTogglesOn())
        {
            Toggle activeToggle = leftClickPreventerToggles.GetFirstActiveToggle();
            if(activeToggle != null)
            {
                if(activeToggle.GetComponent<ButtonInfo>() != null)
                {
                    // A missing event label is replaced with a placeholder string and stored on
                    // the button, so the analytics call always gets a label.
                    if(activeToggle.GetComponent<ButtonInfo>().logEvent == null)
                    {
                        activeToggle.GetComponent<ButtonInfo>().logEvent = "Did not fill out";
                    }
                    // defaults. 
                    Analytics.LogWinConButtonEvent(activeToggle.GetComponent<ButtonInfo>().logEvent, Time.timeSinceLevelLoad, 1);
                }
            }

            // Send the clicked tile to the explanation manager. 
            if(tileUnderMouse != null)
            {
                // Only fires when a tile is under the cursor; a click off the map is still
                // consumed.
                leftClickWhileToggleOn?.Invoke(tileUnderMouse);
            }
            return;
        }

        if (EventSystem.current.IsPointerOverGameObject())
        {
            if(mouseWorldPosition.x == 0f && mouseWorldPosition.y == 0f)
            {
                return; // This can happen when it has not loaded onto the main world yet. 
            }
            // Over UI, the target is chosen by whether a tile lies under the cursor, as in
            // OnLeftTap.
            if(tileUnderMouse != null)
                ActionForClick(MapUtils.ClickTarget.Map);
            else
            {
                ActionForClick(MapUtils.ClickTarget.OutOfMap);
            }
            return;
        }

        ActionForClick(clickTarget);
    }

    /// <summary>
    /// Switches the player to the owner of t, but only when the current frame's target is Map, t is
    /// not null and t is owned by another nation.
    /// </summary>
    public void ClickAndSwitchNation(LandTile t)
    {
        if(clickTarget != MapUtils.ClickTarget.Map)
        {
            return;
        }
        if(t == null)
        {
            return;
        }

        if(t.owner == GameManager.instance.playerNation)
        {
            return;
        }
        Nation nation = t.owner;
        GameManager.SwitchPlayerNation(nation);
    }

    // End

    #region Main_Menu_Inputs
    public void OnEscStarted(InputAction.CallbackContext context)
    {
        // One Esc press closes at most one thing: the most recent modal first, and only if none
        // closed, the input panel's cancel.
        if(UIElementHandler.Instance)
        {
            if(UIElementHandler.Instance.TryHideMostRecentModal())
            {
                return;
            }
        }

        if(ModalInputPanel.instance)
        {
            if(ModalInputPanel.instance.TryClickCancel())
            {
                return;
            }
        }
    }
    #endregion

    public void OnAltCanceled(InputAction.CallbackContext context)
    {

    }

    public void OnAltStarted(InputAction.CallbackContext context)
    {
        
    }

    public void OnScreenshotF11(InputAction.CallbackContext context)
    {
        Map.instance.SaveMapScreenshot();
    }

    public bool isPressingShift()
    {
        // True while either the Control1 or the Control2 action is pressed.
        return inputs.Land.Control1.IsPressed() || inputs.Land.Control2.IsPressed();
    }

    public bool isPressingAlt()
    {
        // True while either the Alt or the Esc action is pressed.
        return inputs.Land.Alt.IsPressed() || inputs.Land.Esc.IsPressed();
    }

    #endregion

    #region Inputs for Camera Movement

    public void HandleCameraMoveInput()
    {
        if (!allowCameraMovement)
        {
            return;
        }
        Vector2 moveInput = inputs.Land.Move.ReadValue<Vector2>();
        // The step is per frame and is not clamped here. Example: input (1,0) with zoom 10 moves
        // the target 10 units right each frame.
        cameraFollowPosition += new Vector3(moveInput.x, moveInput.y, 0f) * cameraMovement.zoom;
        cameraMovement.SetCameraFollowPosition(cameraFollowPosition);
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

        // The drag keeps going while the cursor hits a possible layer or the map.
        RaycastHit2D hitMap = GetMapHit();
        bool hittingAnything = other.collider != null || hitMap.collider != null;

        if (hittingAnything)
        {
            // The grabbed world point stays under the cursor. Example: camera at (0,0), dragOrigin
            // (2,0), cursor at world (3,0) gives a difference of (3,0) and a target of (-1,0).
            cameraDifference = (Camera.main.ScreenToWorldPoint(mouseScreenPosition)) - Camera.main.transform.localPosition;
            cameraDifference.z = 0;
            cameraFollowPosition = dragOrigin - cameraDifference;
            cameraFollowPosition.x = Mathf.Clamp(cameraFollowPosition.x, moveLimitX.x, moveLimitX.y);
            cameraFollowPosition.y = Mathf.Clamp(cameraFollowPosition.y, moveLimitY.x, moveLimitY.y);
            cameraMovement.SetCameraFollowPosition(cameraFollowPosition);
        }
        else
        {
            // Leaving all colliders ends the drag. While the button is still held, the next frame
            // starts a new drag with a fresh origin.
            drag = false;
        }
    }

    public void HandleCameraZoomInput()
    {
        if (ScrollWheel().y != 0)
        {
            // Each scroll notch adds a tenth of the axis value. Example: an axis value of 1 raises
            // zoom by 0.1 before SetZoom.
            SetZoom(zoom += ScrollWheel().y * 0.1f);
            // When the camera's zoom is not positive, zoomDefault + 8 is logged instead.
            Analytics.LogZoom(cameraMovement.zoom > 0 ? cameraMovement.zoom : (cameraMovement.zoomDefault+8), Time.timeSinceLevelLoad);
            if(GameManager.IsCurrentlyMultiplayer() && MultiplayerTracker.Instance != null)
            {
                MultiplayerTracker.Instance.SelfZoomed(cameraMovement.zoom);
            }
        }
    }
    public void SetZoom(float zoomAmount)
    {
        cameraMovement.SetZoom(zoomAmount);
        if(onZoom != null)
        {
            // The velocity is only computed when someone is subscribed. Example: zoom 10 and
            // sensitivity 2 give (20, 20).
            Vector2 velocity = cameraMovement.zoom * Vector2.one * Settings.scrollSensitivity; 
            onZoom(cameraMovement.zoom, velocity);  
        }
    }
    #endregion


    #region Focus Nation
    public void OnFocusNation(InputAction.CallbackContext context)
    {
        // Inputs that are not multi-tap count as a single tap.
        int tapCount = context.interaction.GetType() == typeof(MultiTapInteraction) ? ((MultiTapInteraction)context.interaction).tapCount : 1;
        // A single tap centres on the player nation. Any other tap count centres on the nation
        // that owns the player's capital.
        FocusNationCamera(tapCount == 1 ? GameManager.instance.playerNation : GameManager.instance.playerNation.capital.owner);
        Analytics.LogFocusNationInput(
            context.control.device.displayName,
            (GameManager.instance.playerNation.capital.owner != GameManager.instance.playerNation) ? "capital" : "nation",
            Time.timeSinceLevelLoad);
    }

    public void FocusNationCamera(Nation nation)
    {
        // A null nation is ignored; otherwise the camera focuses on its capital's map position.
        if (nation == null)
        {
            return;
        }
        FocusPoint(nation.capital.position);
    }

    public void FocusPoint(Vector2Int position)
    {
        // During a battle the focus does nothing: there is no camera move and no turn lock.
        if(BattleRenderer.Instance != null && BattleRenderer.Instance.inBattle)
        {
            return; // Focus doesn't really do anything for a battle. 
        }
        // Keyboard movement is switched off here and is not switched back on in this method.
        allowCameraMovement = false;
        ChangingTurns.Instance.LockForEffect();
        cameraFollowPosition = MapUtils.ConvertMapSquareToWorld(position.x, position.y);
        // The move takes a random 0.5 to 0.7 seconds, and the same duration is used for the zoom
        // animation.
        float cameraMoveDuration = UnityEngine.Random.Range(0.5f, 0.7f);
        cameraMovement.SmoothTo(cameraFollowPosition, cameraMoveDuration);
        GameManager.InvokeFocusCameraEvent(position);
        // Sets a random vector with x in 5 to 15 and y in 4 to 7, animated over the move duration.
        CooldownZoom.ForceSet(new Vector2(UnityEngine.Random.Range(5f, 15f), UnityEngine.Random.Range(4f, 7f)), 1, animDuration: cameraMoveDuration); 

        // Turn changes wait until the player can interact, the camera has stopped smoothing and no
        // battle is running.
        ChangingTurns.Instance?.BlockUntil(delegate
        {
            return GameManager.CanPlayerInteract() && !cameraMovement.smoothing && (BattleRenderer.Instance == null || !BattleRenderer.Instance.inBattle);
        });
    }

    #endregion

    public void DebugColors()
    {
        // Writes the player colour as an RGB hex string inside two text snippets. The second also
        // embeds the active nation count minus one, followed by "/2".
        Debug.Log("c({'" + ColorUtility.ToHtmlStringRGB(GameManager.instance.playerNation.color) + "', '#ffffff'}) ");
        Debug.Log("c(rep({'" + ColorUtility.ToHtmlStringRGB(GameManager.instance.playerNation.color) + "', '#ffffff'}, times =" + (Events.activeNations.Count - 1) + "/2), '#ffffff')");
    }

    /// <summary>The scroll wheel: y zooms.</summary>
    public Vector3 ScrollWheel() => new Vector2(0f, Input.GetAxis("Mouse ScrollWheel"));
    /// <summary>
    /// Reads the Move action as a single float.
    /// </summary>
    public float mz() => inputs.Land.Move.ReadValue<float>();
}
