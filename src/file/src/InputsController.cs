/*
 * Turns Rewired input for player 0 into game-level queries and uses physics raycasts to work out
 * where the player character can hide against scenery. Subclasses provide the per-device parts,
 * such as cursor movement, dragging, raycasts and virtual keyboard keys, and a subclass is picked
 * from the last active device. Several pieces of shared state live here: the hovered UI, the click
 * count kept by CountClics, a forced click set by Interact, and a two-step cursor-off state.
 * CheckShortcuts sends each button press to the topmost open screen: main menu, annotation, stats,
 * language check, pause, in-game, journal or inventory. DetectHideConfiguration inspects a raycast
 * hit and fills a WalkSpotDefinition with a standing, crouched ("down") or corner ("onAngle")
 * position, together with the directions to face.
 */
using System;
using Rewired;
using UnityEngine;

public abstract class InputsController
{
    /// <summary>
    /// Mask for the "Decors" layer only, used by most geometry raycasts below.
    /// </summary>
    protected int decorsLayer;

    /// <summary>
    /// Mask for "Decors" plus "DecorsNonCliquable", used where any visible obstacle counts, as in
    /// the cover tests.
    /// </summary>
    protected int visuLayer;

    protected Camera mainCamera;

    protected Player player;


    /// <summary>
    /// A normal with |y| below this counts as a vertical wall, and one with y above 1 minus this
    /// counts as flat floor.
    /// </summary>
    private static float normalThreshold = .01f;
    /// <summary>
    /// Distances in world units for the hide search: how far the character stands out from a wall,
    /// how far down or sideways it probes, and the eye height used to look for corners.
    /// </summary>
    private static float playerRadius = 0.45f;
    private static float playerCornerRadius = 0.35f;
    private static float playerCornerDownRadius = 0.45f;
    private static float playerSize = 2.0f;
    private static float playerSizeMin = 0.8f;
    private static float borderDistMax = 0.9f;
    private static float borderBackTest = 0.5f;
    private static float outWallTest = 0.3f;
    private static float downSizeMax = 1.2f;
    private static float coverWallDistMax = 0.51f;

    /// <summary>
    /// Reach of the four horizontal probes SearchHideFlag casts from a floor hit.
    /// </summary>
    private static float hideDistMax = 1.2f;

    // Rewired actions of player 0
    protected const string ACTION = "Action";
    protected const string ESCAPE = "Escape";
    protected const string PAUSE = "Pause";
    protected const string JOURNAL = "Journal";
    protected const string INVENTORY = "Inventory";
    protected const string VALID = "Valid";
    protected const string PREV = "Prev";
    protected const string NEXT = "Next";
    protected const string PREV_ONGLET = "PrevOnglet";
    protected const string NEXT_ONGLET = "NextOnglet";
    protected const string ANNOTATION = "Annotation";
    protected const string DELETE_RUNE = "DeleteRune";
    protected const string FULL_VERSION = "FullVersion";
    protected const string RAPPEL = "Rappel";
    protected const string LOOK_VERTICAL = "LookVertical";
    /// <summary>
    /// Greatest gap in seconds between two Action presses for CountClics to chain them, measured
    /// from the previous press and not the first.
    /// </summary>
    private const float MULTI_CLIC_DELAY = 0.3f;

    /// <summary>
    /// Length of the current press chain, set by CountClics and read by OnDoubleClic and
    /// OnTripleClic.
    /// </summary>
    protected int nbClics;
    private float lastClicTime;
    // A click made by the game itself, taken as the next game click
    protected bool forceClic;

    protected Cursors cursors;
    protected PadStick padStick;
    protected OverableUI overUI;
    protected OverableUI previousOverUI;
    protected ItemReceiver itemReceiver;
    protected InteractiveCursorType cursorType;


    /// <summary>
    /// Set when SetCursorOff has been asked once for a value different from cursorOff. While it is
    /// set, IsCursorOff reports true and CanClick reports false.
    /// </summary>
    protected bool cursorHaveChanged;

    /// <summary>
    /// Masks built in the constructor. GetClicLayer picks one of them depending on whether the
    /// inventory or journal is open.
    /// </summary>
    private int clickLayer;
    private int inventoryClickLayer;


    private bool cursorOff;

    /// <summary>
    /// KEYBOARD, KEYBOARD_MOUSE and PC share the value of MOUSE, so any comparison with MOUSE also
    /// covers them.
    /// </summary>
    public enum ControllerType
    {
        MOUSE,
        XBOX,
        PS,
        NINTENDO,
        SWITCH,
        KEYBOARD = MOUSE, KEYBOARD_MOUSE = MOUSE, PC = MOUSE
    }

    /// <summary>
    /// Values run from 4 to 6, so HANDHELD has the same number as ControllerType.SWITCH.
    /// </summary>
    public enum JoystickImage { HANDHELD = 4, DOCKED, UNPLUGGED }

    public abstract void Loop();
    public abstract void PhysicLoop();

    /// <summary>
    /// Binds to Rewired player 0 and builds the layer masks by name. Cursors and padStick stay null
    /// unless the protected overload is used.
    /// </summary>
    public InputsController(Camera newMainCamera)
    {
        player = ReInput.players.GetPlayer(0);
        clickLayer = LayerMask.GetMask("Decors", "PNJ", "OnlyCliquable");
        inventoryClickLayer = LayerMask.GetMask(new string[] { "Journal" });


        decorsLayer = LayerMask.GetMask("Decors");
        visuLayer = LayerMask.GetMask("Decors", "DecorsNonCliquable");
        mainCamera = newMainCamera;
        cursorOff = false;
        cursorHaveChanged = false;
    }

    /// <summary>
    /// Runs the camera constructor first, then adds the cursor set, a new pad stick and the default
    /// MOVE cursor.
    /// </summary>
    protected InputsController(Cursors newCursors, Camera newMainCamera) : this(newMainCamera)
    {
        cursors = newCursors;
        padStick = new PadStick();
        cursorType = InteractiveCursorType.MOVE;
    }

    /// <summary>
    /// previousOverUI changes only when a different UI takes over, so entering the same UI again
    /// keeps the older one. newUI must not be null while overUI is set, because its GetInstanceId
    /// is called.
    /// </summary>
    public void EnterUI(OverableUI newUI)
    {
        if (overUI != null && overUI.GetInstanceId() != newUI.GetInstanceId())
        {
            previousOverUI = overUI;
        }
        overUI = newUI;
    }

    /// <summary>
    /// An exit is honoured only for the UI that is currently hovered, so a late exit from a UI that
    /// was already replaced does nothing.
    /// </summary>
    public void ExitUI(OverableUI newUI)
    {
        if (overUI != null && overUI.GetInstanceId() == newUI.GetInstanceId())
        {
            previousOverUI = overUI;
            overUI = null;
        }
    }

    public abstract void ExitAllUI();

    public abstract AbstractSpot SearchNewSpot(Vector3 defaultPosition, out InteractiveCursorType outCursorType, out OverableInteractive newInteractive, out ItemReceiver itemReceiver);

    /// <summary>
    /// While the inventory or journal is open, pointer hits are limited to the "Journal" layer, so
    /// scenery behind those screens cannot be clicked.
    /// </summary>
    protected int GetClicLayer()
    {
        GameController instance = GameController.GetInstance();

        if (instance.GetInventory().IsOpened() || instance.GetJournal().IsOpened())
        {
            return inventoryClickLayer;
        }
        return clickLayer;
    }

    public InteractiveCursorType GetCursorType()
    {
        return cursorType;
    }

    public abstract void SetCursor(InteractiveCursorType newCursorType, bool cursorOff);

    /// <summary>
    /// OnGameClic reports true while forceClic is set, whether or not a button was pressed.
    /// </summary>
    public void Interact()
    {
        forceClic = true;
    }

    // A press belongs to the controller of its device: the switch to the other controller comes after the loop
    protected bool OnActionDown()
    {
        Rewired.Controller lastController = player.controllers.GetLastActiveController();
        return player.GetButtonDown(ACTION) && (lastController == null || (lastController.type == Rewired.ControllerType.Joystick) == (this is PadController));
    }

    public bool OnGameClic()
    {
        return OnActionDown() || forceClic;
    }

    public bool OnUiClic()
    {
        return OnActionDown();
    }

    public bool OnOpenJournalClic()
    {
        return OnActionDown();
    }

    /// <summary>
    /// nbClics is only as current as the last CountClics call, so CountClics has to run earlier in
    /// the same frame.
    /// </summary>
    public bool OnDoubleClic()
    {
        return OnActionDown() && nbClics == 2;
    }

    public bool OnTripleClic()
    {
        return OnActionDown() && nbClics == 3;
    }

    public abstract bool OnStartDrag();
    public abstract bool OnEndDrag();
    public abstract void ForceExitDrag();

    /// <summary>
    /// Simplifies to cursorOff || cursorHaveChanged, so a pending change already counts as off.
    /// </summary>
    public bool IsCursorOff()
    {
        return cursorOff || (cursorHaveChanged && !cursorOff);
    }

    public bool DisplayCursor() { return !cursorOff; }
    /// <summary>
    /// A forced call applies the value at once and clears the pending flag. Otherwise the value has
    /// to be requested twice before it takes. Trace from off=false: call(true) sets pending only, a
    /// second call(true) sets off=true with pending still set, and a third call(true) clears
    /// pending. Asking for the current value at any point cancels a pending change.
    /// </summary>
    public void SetCursorOff(bool newCursorOff, bool force)
    {
        if (force)
        {
            cursorOff = newCursorOff;
            cursorHaveChanged = false;
        }
        else
        {
            if (cursorOff != newCursorOff)
            {
                if (cursorHaveChanged)
                {
                    cursorOff = newCursorOff;
                }
                else
                {
                    cursorHaveChanged = true;
                }
            }
            else
            {
                cursorHaveChanged = false;
            }
        }
    }

    /// <summary>
    /// Equals !cursorOff &amp;&amp; !cursorHaveChanged, so clicks are refused while a cursor change
    /// is pending.
    /// </summary>
    public bool CanClick()
    {
        return DisplayCursor() && !IsCursorOff();
    }

    public OverableUI GetOverUI()
    {
        return overUI;
    }

    public OverableUI GetPreviousOverUI()
    {
        return previousOverUI;
    }

    /// <summary>
    /// The stick axis is turned into a ground direction relative to the camera, while GetStickForce
    /// uses the raw axis length.
    /// </summary>
    public Vector2 GetStickDirection()
    {
        return GetCameraDirection(padStick.GetAxis());
    }

    public float GetStickForce()
    {
        return padStick.GetAxis().magnitude;
    }

    public abstract void EnterDragUI(DragableUI newDrag);
    public abstract bool IsDragging();

    public abstract void RemovePreviousInteractive();
    public abstract Vector3 GetCursorPosition();
    public abstract void DisplayCursor(bool displayCursor);

    public abstract Vector3 MoveDirection(Vector3 center);


    public abstract Collider PointerRayCast(int layer);

    public abstract void PostLoop();

    public abstract void OnShortcuts();

    public bool IsShortcutJournal()
    {
        return player.GetButtonDown(JOURNAL);
    }

    public bool IsShortcutInventory()
    {
        return player.GetButtonDown(INVENTORY);
    }

    public bool IsShortcutEscape()
    {
        return player.GetButtonDown(ESCAPE);
    }

    public bool IsShortcutValid()
    {
        return player.GetButtonDown(VALID);
    }

    public bool IsShortcutPause()
    {
        return player.GetButtonDown(PAUSE);
    }

    public bool IsShortcutPrev()
    {
        return player.GetButtonDown(PREV);
    }

    public bool IsShortcutNext()
    {
        return player.GetButtonDown(NEXT);
    }

    public bool IsShortcutAnnotation()
    {
        return player.GetButtonDown(ANNOTATION);
    }

    public bool IsShortcutDeleteRune()
    {
        return player.GetButtonDown(DELETE_RUNE);
    }

    /// <summary>
    /// Used when the hit collider has neither flag and is not a vertical wall, for example a floor.
    /// It rises playerSizeMin (0.8) above the hit and casts up to 1.2 along world forward, back,
    /// left and right in that order. The first hit that carries a HideFlag or HideStaticFlag
    /// replaces the original hit. If none is found, the original hit is returned with both flags
    /// null.
    /// </summary>
    private RaycastHit SearchHideFlag(RaycastHit targetRay, out HideFlag hideFlag, out HideStaticFlag staticHideFlag)
    {
        hideFlag = targetRay.collider.GetComponent<HideFlag>();
        staticHideFlag = targetRay.collider.GetComponent<HideStaticFlag>();
        if (hideFlag == null && staticHideFlag == null && Mathf.Abs(targetRay.normal.y) > InputsController.normalThreshold)
        {
            Vector3 newPosition = targetRay.point + Vector3.up * playerSizeMin;
            RaycastHit newRayCast;
            Vector3[] directions = { Vector3.forward, Vector3.back, Vector3.left, Vector3.right };

            foreach (Vector3 direction in directions)
            {
                if (Physics.Raycast(newPosition, direction, out newRayCast, hideDistMax, decorsLayer))
                {
                    hideFlag = newRayCast.collider.GetComponent<HideFlag>();
                    staticHideFlag = newRayCast.collider.GetComponent<HideStaticFlag>();

                    if (hideFlag != null || staticHideFlag != null)
                    {
                        return newRayCast;
                    }
                }
            }
        }
        return targetRay;
    }

    /// <summary>
    /// Fills param in one of three ways. With no flag, it only snaps a wall hit to the floor. With
    /// a HideStaticFlag, it copies the authored position and directions. With a HideFlag, it tests
    /// the z axis, then the x axis, then perpendicular faces on z and then on x, and stops at the
    /// first test that finds a crouch or corner spot. skipHide forces the no-flag path.
    /// </summary>
    public void DetectHideConfiguration(RaycastHit targetRay, WalkSpot.WalkSpotDefinition param, bool skipHide)
    {
        HideFlag hideFlag;
        HideStaticFlag staticHideFlag;

        if (skipHide)
        {
            hideFlag = null;
            staticHideFlag = null;
        }
        else
        {
            targetRay = this.SearchHideFlag(targetRay, out hideFlag, out staticHideFlag);
        }


        bool borderTested;
        RaycastHit borderHit;
        if (hideFlag == null)
        {
            if (staticHideFlag == null)
            {
                // Only a vertical wall is moved: the point is pushed playerRadius (0.45) out from
                // the wall and dropped onto the floor. It is kept only if that floor point is on
                // the navmesh. Other hits keep the target position the caller set.
                if (Mathf.Abs(targetRay.normal.y) < normalThreshold)
                {
                    if (Physics.Raycast(targetRay.point + targetRay.normal * playerRadius, Vector3.down, out borderHit, float.MaxValue, decorsLayer)
                        && GameController.GetInstance().GetPlayerController().GetHumanoid().IsOnNavMesh(borderHit.point))
                    {
                        param.targetPosition = borderHit.point;
                    }
                }

                param.down = false;
                param.onAngle = false;
            }
            else
            {
                param.down = staticHideFlag.down;
                param.onAngle = staticHideFlag.onAngle;

                // The authored offset is in the flag's local axes, for example offset (0,0,1) puts
                // the target one unit along the flag's forward.
                param.targetPosition = staticHideFlag.transform.position + staticHideFlag.transform.right * staticHideFlag.offset.x
                                                                         + staticHideFlag.transform.up * staticHideFlag.offset.y
                                                                         + staticHideFlag.transform.forward * staticHideFlag.offset.z;

                if (staticHideFlag.onAngle)
                {
                    switch (staticHideFlag.angleDirection)
                    {
                        case (HideStaticFlag.HideStaticFlagWay.RIGHT):
                            {
                                param.angleDirection = staticHideFlag.transform.right;
                                break;
                            }
                        case (HideStaticFlag.HideStaticFlagWay.LEFT):
                            {
                                param.angleDirection = -staticHideFlag.transform.right;
                                break;
                            }
                        case (HideStaticFlag.HideStaticFlagWay.FORWARD):
                            {
                                param.angleDirection = staticHideFlag.transform.forward;
                                break;
                            }
                        case (HideStaticFlag.HideStaticFlagWay.BACKWARD):
                            {
                                param.angleDirection = -staticHideFlag.transform.forward;
                                break;
                            }
                    }
                }

                switch (staticHideFlag.hideNormal)
                {
                    case (HideStaticFlag.HideStaticFlagWay.RIGHT):
                        {
                            param.hideNormal = staticHideFlag.transform.right;
                            break;
                        }
                    case (HideStaticFlag.HideStaticFlagWay.LEFT):
                        {
                            param.hideNormal = -staticHideFlag.transform.right;
                            break;
                        }
                    case (HideStaticFlag.HideStaticFlagWay.FORWARD):
                        {
                            param.hideNormal = staticHideFlag.transform.forward;
                            break;
                        }
                    case (HideStaticFlag.HideStaticFlagWay.BACKWARD):
                        {
                            param.hideNormal = -staticHideFlag.transform.forward;
                            break;
                        }
                }
            }
        }
        else
        {
            bool flagXTested = false;
            bool flagZTested = false;

            // When the hit is the top of a HideFlag object, DetectBorder looks for one of its
            // vertical sides. If none is found, the top hit itself is used, with borderTested
            // false.
            if (hideFlag.yHide)
            {
                borderTested = this.DetectBorder(targetRay, out borderHit);

                if (!borderTested)
                {
                    borderHit = targetRay;
                }
            }
            else
            {
                borderTested = false;
                borderHit = targetRay;
            }

            bool found;
            switch (hideFlag.zHide)
            {
                case (HideFlag.HideFlagWay.ON):
                    {
                        found = DetectDownOrOnAngle(hideFlag.transform.forward, borderHit, param, borderTested, out flagZTested);
                        break;
                    }
                case (HideFlag.HideFlagWay.BACK):
                    {
                        found = DetectDownOrOnAngle(-hideFlag.transform.forward, borderHit, param, borderTested, out flagZTested);
                        break;
                    }
                default:
                    {
                        found = false;
                        break;
                    }
            }

            if (!found)
            {
                switch (hideFlag.xHide)
                {
                    case (HideFlag.HideFlagWay.ON):
                        {
                            found = DetectDownOrOnAngle(hideFlag.transform.right, borderHit, param, borderTested, out flagXTested);
                            break;
                        }
                    case (HideFlag.HideFlagWay.BACK):
                        {
                            found = DetectDownOrOnAngle(-hideFlag.transform.right, borderHit, param, borderTested, out flagXTested);
                            break;
                        }
                }
            }

            if (!found)
            {
                // The perpendicular search on z runs when x is OFF or when the z test above
                // matched no face. It casts from the hit point and not from borderHit.
                if (hideFlag.xHide == HideFlag.HideFlagWay.OFF || !flagZTested)
                {
                    switch (hideFlag.zHide)
                    {
                        case (HideFlag.HideFlagWay.ON):
                            {
                                found = DetectBorderOrtho(targetRay, hideFlag.transform.forward, param);
                                break;
                            }
                        case (HideFlag.HideFlagWay.BACK):
                            {
                                found = DetectBorderOrtho(targetRay, -hideFlag.transform.forward, param);
                                break;
                            }
                    }
                }
            }

            if (!found)
            {
                if (hideFlag.zHide == HideFlag.HideFlagWay.OFF || !flagXTested)
                {
                    switch (hideFlag.xHide)
                    {
                        case (HideFlag.HideFlagWay.ON):
                            {
                                // This is the last test, so its result is not needed and param
                                // holds whatever it wrote.
                                DetectBorderOrtho(targetRay, hideFlag.transform.right, param);
                                break;
                            }
                        case (HideFlag.HideFlagWay.BACK):
                            {
                                DetectBorderOrtho(targetRay, -hideFlag.transform.right, param);
                                break;
                            }
                    }
                }
            }
        }

    }


    /// <summary>
    /// Starts 0.3 inside the hit surface and 2 units along orthoDirection, then casts back 3 units.
    /// Example: hit (0,0,0), normal (0,0,1), orthoDirection (1,0,0) gives origin (2,0,-0.3) and
    /// reaches x=-1. It succeeds only if the face hit belongs to a HideFlag object and that face
    /// yields a crouch or corner spot. The face is treated as an inverted side, so there is no
    /// plain floor fallback.
    /// </summary>
    private bool DetectBorderOrtho(RaycastHit targetRay, Vector3 orthoDirection, WalkSpot.WalkSpotDefinition param)
    {

        if (Physics.Raycast(targetRay.point - targetRay.normal * 0.3f + orthoDirection * 2, -orthoDirection, out RaycastHit borderHit, 3, decorsLayer) &&
                borderHit.collider.GetComponent<HideFlag>() != null
                && this.DetectDownOrOnAngle(borderHit.normal, borderHit.point, param, true))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Works only on a horizontal hit. It starts 2 units past the point along the horizontal
    /// direction from camera to point, 0.2 below the point, and casts back toward the point.
    /// Example: camera (0,5,-10) and point (0,1,0) give origin (0,0.8,2) casting along -z. Only a
    /// vertical face is accepted.
    /// </summary>
    private bool DetectBorder(RaycastHit targetRay, out RaycastHit borderHit)
    {
        if (Mathf.Abs(targetRay.normal.y) >= 1 - InputsController.normalThreshold)
        {
            Vector3 playerPosition = targetRay.point + new Vector3(targetRay.point.x - mainCamera.transform.position.x, 0, targetRay.point.z - mainCamera.transform.position.z).normalized * 2.0f;
            playerPosition = new Vector3(playerPosition.x, targetRay.point.y - 0.2f, playerPosition.z);
            if (Physics.Raycast(playerPosition, new Vector3(targetRay.point.x - playerPosition.x, 0, targetRay.point.z - playerPosition.z), out borderHit, float.MaxValue, decorsLayer) && Mathf.Abs(borderHit.normal.y) < InputsController.normalThreshold)
            {
                return true;
            }
        }
        borderHit = new RaycastHit();
        return false;
    }

    /// <summary>
    /// An angle below 10 between hideDir and the hit normal means the hit face points the hiding
    /// way, so it is tested directly. An angle above 170 means it faces away, so the opposite face
    /// of the object is searched for and tested as an inverted side. borderTested reports whether
    /// either face was actually tested.
    /// </summary>
    private bool DetectDownOrOnAngle(Vector3 hideDir, RaycastHit targetRay, WalkSpot.WalkSpotDefinition param, bool isInvertedSide, out bool borderTested)
    {
        float angle = Utils.Angle2D(hideDir, targetRay.normal);

        if (angle < 10)
        {
            borderTested = true;
            return DetectDownOrOnAngle(targetRay.normal, targetRay.point, param, isInvertedSide);
        }
        else if (angle > 170 && this.SearchOpposedHide(targetRay, out RaycastHit opposedHit))
        {
            borderTested = true;
            return DetectDownOrOnAngle(opposedHit.normal, opposedHit.point, param, true);
        }

        borderTested = false;
        return false;
    }

    /// <summary>
    /// Clears down and onAngle, then works only for vertical faces. It drops onto the floor from
    /// the point pushed 0.45 out, and the floor must lie less than 2 below. A crouch spot is tried
    /// first, then corners on both sides. The crouch result has to be known first because it
    /// changes the corner inset. Returns true when either kind of spot was found.
    /// </summary>
    private bool DetectDownOrOnAngle(Vector3 targetNormal, Vector3 targetPoint, WalkSpot.WalkSpotDefinition param, bool isInvertedSide)
    {
        HumanoidMove player = GameController.GetInstance().GetPlayerController().GetHumanoid();

        param.onAngle = false;
        param.down = false;
        if (Mathf.Abs(targetNormal.y) < normalThreshold)
        {
            if (Physics.Raycast(targetPoint + targetNormal * playerRadius, Vector3.down, out RaycastHit borderHit, float.MaxValue, decorsLayer))
            {
                if (borderHit.distance < playerSize)
                {

                    // A crouch spot needs: flat floor within 1.2 of the hit height; no visible
                    // obstacle within 0.675 toward the wall at 1.2 above the floor, so the wall is
                    // lower than that; and a flat top found 0.4545 behind the face when casting
                    // down 1.2. Example: a 1.0 high wall on floor y=0 is hit at y=1.0, so it
                    // passes. A 1.5 high wall blocks the first cast, so it fails.
                    if (borderHit.normal.y > 1 - InputsController.normalThreshold && Mathf.Abs(borderHit.point.y - targetPoint.y) < downSizeMax
                        && !Physics.Raycast(borderHit.point + Vector3.up * downSizeMax, -targetNormal, out RaycastHit wallHit, playerRadius * 1.5f, visuLayer)
                        && Physics.Raycast(borderHit.point + Vector3.up * downSizeMax - targetNormal * playerRadius * 1.01f, Vector3.down, out wallHit, downSizeMax, decorsLayer)
                        && Mathf.Abs(wallHit.normal.x) < normalThreshold && Mathf.Abs(wallHit.normal.z) < normalThreshold
                        && player.IsOnNavMesh(borderHit.point))
                    {
                        param.down = true;
                        param.targetPosition = borderHit.point;
                        param.hideNormal = targetNormal;
                    }

                    // Horizontal direction along the wall face, with the normal turned a quarter
                    // turn, for example normal (0,0,1) gives dir (1,0,0).
                    Vector3 dir = new Vector3(targetNormal.z, 0, -targetNormal.x);
                    Vector3 viewHeight = borderHit.point + Vector3.up * playerSizeMin;

                    // The second side receives the first side's distance and replaces its corner
                    // only when closer, so the nearer corner wins.
                    float deltaDist = this.DetectOnAngle(targetNormal, targetPoint, param, dir, viewHeight, float.MaxValue);
                    this.DetectOnAngle(targetNormal, targetPoint, param, -dir, viewHeight, deltaDist);                  

                }

                // Plain fallback: stand on the floor in front of the face. Inverted sides skip it
                // so that an opposite face cannot move the target.
                if (!isInvertedSide && !param.down && !param.onAngle && player.IsOnNavMesh(borderHit.point))
                {
                    param.targetPosition = borderHit.point;
                }
            }
        }
        return param.onAngle || param.down;
    }

    /// <summary>
    /// Tries a corner at the end of the wall in borderDir. The path must be open for 0.9 at eye
    /// height, and the wall must have stopped by then, with nothing within 1.8 behind. A side face
    /// must then be found 0.5 behind the wall plane, and floor must lie below just beyond it.
    /// Returns the distance from that floor hit to targetPoint when it is accepted and closer than
    /// prevDeltaDist, or float.MaxValue otherwise.
    /// </summary>
    private float DetectOnAngle(Vector3 targetNormal, Vector3 targetPoint, WalkSpot.WalkSpotDefinition param,
                                Vector3 borderDir, Vector3 viewHeigh, float prevDeltaDist)
    {
        HumanoidMove player = GameController.GetInstance().GetPlayerController().GetHumanoid();

        RaycastHit borderHit;
        if (!Physics.Raycast(viewHeigh, borderDir, out borderHit, borderDistMax, decorsLayer))
        {
            Vector3 dirHeigh = viewHeigh + borderDir * borderDistMax;
            if (!Physics.Raycast(dirHeigh, -targetNormal, out borderHit, playerRadius * 4, decorsLayer))
            {
                dirHeigh = dirHeigh - targetNormal * borderBackTest;
                if (Physics.Raycast(dirHeigh, -borderDir, out borderHit, borderDistMax, decorsLayer) && Mathf.Abs(borderHit.normal.y) < normalThreshold)
                {
                    // Example: a face at z=0 that ends at x=0.5, with viewHeigh (0,0.8,0.45),
                    // gives a side hit at (0.5,0.8,-0.05). The floor is tested below
                    // (0.95,0.8,-0.05), and without crouching the stand point becomes
                    // (0.15,0,0.45).
                    Vector3 dirPos = borderHit.point + borderDir * playerRadius;

                    if (Physics.Raycast(dirPos, Vector3.down, out RaycastHit downHit, playerSize, decorsLayer))
                    {
                        dirPos = borderHit.point + targetNormal * borderBackTest - Vector3.up * playerSizeMin;


                        if (param.down)
                        {
                            dirPos -= borderDir * playerCornerDownRadius;
                        }
                        else
                        {
                            dirPos -= borderDir * playerCornerRadius;
                        }

                        // The navmesh is tested 0.3 further out from the wall than the stand
                        // point.
                        if (player.IsOnNavMesh(dirPos + targetNormal * outWallTest))
                        {
                            float deltaDist = (downHit.point - targetPoint).magnitude;
                            if (deltaDist < prevDeltaDist)
                            {
                                param.targetPosition = dirPos;
                                param.onAngle = true;
                                param.angleDirection = borderDir;
                                param.hideNormal = targetNormal;
                                return deltaDist;
                            }
                        }
                    }


                }
            }

        }
        return float.MaxValue;
    }

    /// <summary>
    /// For a vertical hit, takes the point on the collider's bounding box closest to a spot 2 units
    /// behind the face. It then casts back toward the hit from 0.1 outside that point. A vertical
    /// face within 2 units of the original hit counts, so only objects thinner than about 2 have a
    /// usable far side.
    /// </summary>
    private bool SearchOpposedHide(RaycastHit targetRay, out RaycastHit opposedHit)
    {
        if (Mathf.Abs(targetRay.normal.y) < normalThreshold)
        {
            Vector3 opposedPoint = targetRay.collider.ClosestPointOnBounds(targetRay.point - targetRay.normal * 2);
            Vector3 opposedDir = new Vector3(targetRay.point.x - opposedPoint.x, 0, targetRay.point.z - opposedPoint.z).normalized;

            if (Physics.Raycast(opposedPoint - opposedDir * 0.1f, opposedDir, out opposedHit, 2, decorsLayer)
                && Mathf.Abs(opposedHit.normal.y) < InputsController.normalThreshold
                && Vector3.Distance(targetRay.point, opposedHit.point) < 2)
            {
                return true;
            }
        }
        opposedHit = new RaycastHit();
        return false;
    }

    /// <summary>
    /// Casts 0.51 left, then right, just above the feet. Returns -1 for a wall on the left, 1 for
    /// one on the right, 0 for neither, and -1 when both are present.
    /// </summary>
    public float GetCoverDirection(HumanoidMove humanoid)
    {
        Vector3 coverPosition = humanoid.transform.position + Vector3.up * 0.1f;

        RaycastHit targetRay;
        if (Physics.Raycast(coverPosition, -humanoid.transform.right, out targetRay, coverWallDistMax, visuLayer))
        {
            return -1;
        }
        else if (Physics.Raycast(coverPosition, humanoid.transform.right, out targetRay, coverWallDistMax, visuLayer))
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Tests cover along the world axes toward the PNJ, with the x axis first and then z. An axis
    /// is skipped when its offset is within 0.1. The cast height rises by 0.8 unless the humanoid
    /// is down. Example: offset (3,0,-0.05) tests only +x and returns false if it fails.
    /// </summary>
    public bool IsHide(HumanoidMove humanoid, Vector3 pnjPosition, Vector3 viewDirection)
    {
        Vector3 coverPosition = humanoid.transform.position + Vector3.up * 0.1f;
        Vector3 dirPNJ = pnjPosition - humanoid.transform.position;

        float errorMargin = 0.1f;
        if (!humanoid.IsDown())
        {
            coverPosition += Vector3.up * InputsController.playerSizeMin;
        }
        if (dirPNJ.x > errorMargin)
        {
            if (this.CheckHide(coverPosition, Vector3.right, viewDirection))
            {
                return true;
            }
        }
        else if (dirPNJ.x < -errorMargin)
        {
            if (this.CheckHide(coverPosition, Vector3.left, viewDirection))
            {
                return true;
            }
        }

        if (dirPNJ.z > errorMargin)
        {
            return this.CheckHide(coverPosition, Vector3.forward, viewDirection);
        }
        else if (dirPNJ.z < -errorMargin)
        {
            return this.CheckHide(coverPosition, Vector3.back, viewDirection);
        }

        return false;
    }


    /// <summary>
    /// Needs an obstacle within 0.6375 (0.51 times 1.25) along direction, and an angle above 100
    /// between that direction and viewDirection.
    /// </summary>
    private bool CheckHide(Vector3 coverPosition, Vector3 direction, Vector3 viewDirection)
    {
        return Physics.Raycast(coverPosition, direction, out RaycastHit targetRay, InputsController.coverWallDistMax * 1.25f, visuLayer)
                && Utils.Angle2D(direction, viewDirection) > 100;
    }

    /// <summary>
    /// At most one open screen is served per call, chosen by the order of this else-if chain. A
    /// handled press usually calls OnShortcuts and returns. When the pause condition holds but its
    /// inner test fails, nothing else is checked in that call.
    /// </summary>
    protected void CheckShortcuts(bool cursorOff)
    {

        GameController instance = GameController.GetInstance();
        UIController uiController = instance.GetUIController();
        Journal journal = instance.GetJournal();
        Inventory inventory = instance.GetInventory();
        PlayerController playerController = instance.GetPlayerController();
        if (uiController.mainMenu.gameObject.activeSelf)
        {
            if ((IsShortcutEscape() || IsShortcutPause()))
            {
                if (!uiController.mainMenu.IsOnAnimation())
                {
                    uiController.mainMenu.GoToPreviousMenu();
                    return;
                }
            }
        }
        else if (uiController.annotationUI.IsOpen())
        {
            if (IsShortcutEscape())
            {

                instance.PlayGlobalSound("Play_generic_annul");
                uiController.annotationUI.Hide();
                this.OnShortcuts();
                return;
            }
            else if (IsShortcutValid() || (this.GetControllerType() != ControllerType.MOUSE && IsShortcutPause()))
            {
                instance.PlayGlobalSound("Play_generic_valid");
                uiController.annotationUI.Valid();
                this.OnShortcuts();
                return;
            }
        }
        else if (uiController.statUI.IsOpen())
        {
            if (IsShortcutEscape())
            {

                instance.PlayGlobalSound("Play_generic_annul");
                uiController.statUI.Hide();
                this.OnShortcuts();
                return;
            }
        }
        else if (uiController.languageValidationUI.IsOpen())
        {
            if (IsShortcutEscape())
            {

                instance.PlayGlobalSound("Play_generic_annul");
                instance.GetUIController().languageValidationUI.Hide();
                this.OnShortcuts();
                return;
            }
        }
        else if ((IsShortcutPause() && !instance.GetCameraController().IsOnAnimation() && !instance.GetUIController().cutoffUI.IsOnTransition()
                    && !(this.GetControllerType() == ControllerType.MOUSE && instance.GetPauseController().InPause())
                    && !(playerController != null && this.GetControllerType() == ControllerType.MOUSE
                            && playerController.GetHumanoid().GetCurrentSpot().CanBeEchapOnPC()))
                || instance.GetPlateformController().NeedForcePause())
        {

            if ((journal.IsClosed() && inventory.IsClosed()) || !cursorOff)
            {
                instance.uiController.mainMenu.ShowPause();
                OnShortcuts();
                return;
            }
        }
        else if (journal.IsClosed() && inventory.IsClosed())
        {
            if ((playerController != null))
            {
                if (IsShortcutJournal())
                {
                    if (uiController.journalOpenUI.gameObject.activeSelf && !instance.GetCameraController().IsOnAnimation() && !uiController.cutoffUI.IsOnTransition()
                        && !uiController.terminalKeyboardsUI.IsOnAnimation())
                    {
                        OverableUI overUI = this.GetOverUI();
                        if (overUI == null || !overUI.TryOpenJournal())
                        {
                            instance.PlayGlobalSound("Play_journal_open");
                            journal.OpenJournal(true);
                        }
                        OnShortcuts();
                        return;
                    }
                }
                else if (IsShortcutInventory())
                {
                    if (!instance.GetCameraController().IsOnAnimation() && !uiController.cutoffUI.IsOnTransition())
                    {
                        this.TryOpenInventory(this.GetCurrentItemReceiver());
                        return;
                    }
                }
                else if (!cursorOff && (IsShortcutEscape() || (GetControllerType() == ControllerType.MOUSE && IsShortcutPause())) && playerController.GetHumanoid().GetCurrentSpot().CanBeEscaped())
                {
                    HumanoidMove humanoid = playerController.GetHumanoid();
                    AbstractSpot spot = humanoid.GetCurrentSpot();

                    if (spot.GetSpotType(humanoid) == SpotType.FOLLOW)
                    {
                        humanoid.ChangeSpot(new WalkSpot(humanoid.transform.position, humanoid, false, false), false);
                    }
                    else
                    {
                        spot.Quit(humanoid);
                        if (spot.GetType().Equals(typeof(InteractionSpot)))
                        {
                            InteractionSpot interactionSpot = (InteractionSpot)spot;

                            if (interactionSpot.GetInteractive().GetType().Equals(typeof(PNJGhost)))
                            {
                                ((PNJGhost)interactionSpot.GetInteractive()).ForceQuit();
                            }
                        }
                        else if (spot.GetType().Equals(typeof(WalkSpot)))
                        {
                            // The second Stop argument is true only when the humanoid is moving
                            // while down and the controller is not a mouse.
                            humanoid.Stop(false, humanoid.IsMoving() && humanoid.IsDown() && GetControllerType() != ControllerType.MOUSE);
                        }
                    }
                    OnShortcuts();
                    return;
                }
                else
                {
                    if (instance.GetCameraController().GetColorEffect().IsTerminal() && uiController.GetTerminalUI().IsDisplayed())
                    {
                        this.CheckTerminalShortcuts();
                        return;
                    }
                    else
                    {
                        this.CheckInGameShortcuts();
                        return;
                    }
                }
            }
        }
        else if (journal.IsOpened() && !cursorOff)
        {
            if (IsShortcutJournal() || IsShortcutEscape())
            {
                instance.PlayGlobalSound("Play_journal_close");
                journal.Close();
                OnShortcuts();
                return;
            }
            else if (IsShortcutPrev())
            {
                if (journal.TurnPagePrev())
                {
                    OnShortcuts();
                    return;
                }
            }
            else if (IsShortcutNext())
            {

                if (journal.TurnPageNext())
                {
                    OnShortcuts();
                    return;
                }
            }
            else
            {
                this.CheckJournalOngletShortcuts(journal);
                return;
            }
        }
        else if (inventory.IsOpened() && !cursorOff)
        {
            // Prev and Next for items apply only with several items. With one item they reach the
            // use-item check instead.
            bool hasSeveralItems = inventory.HasSeveralItems();

            if (IsShortcutEscape() || IsShortcutInventory())
            {
                instance.PlayGlobalSound("Play_inventory_close");
                inventory.Close();
                OnShortcuts();
                return;
            }
            else if (hasSeveralItems && IsShortcutPrev())
            {
                inventory.PrevItem();
                OnShortcuts();
                return;
            }
            else if (hasSeveralItems && IsShortcutNext())
            {
                inventory.NextItem();
                OnShortcuts();
                return;
            }
            else
            {
                this.CheckUseItemShortcuts(inventory);
                return;
            }
        }
    }

    public bool IsShortcutFullVersion()
    {
        return player.GetButtonDown(FULL_VERSION);
    }

    /// <summary>
    /// Prev wins when both are pressed. From the current language index, it steps until
    /// SelectOnglet accepts a tab or the index leaves 0 to 4. Example: index 2 with Next tries 3,
    /// then 4, then stops.
    /// </summary>
    public void CheckJournalOngletShortcuts(Journal journal)
    {
        int step = player.GetButtonDown(PREV_ONGLET) ? -1 : (player.GetButtonDown(NEXT_ONGLET) ? 1 : 0);
        for (int i = (int)journal.GetLanguage() + step; step != 0 && i >= 0 && i < 5; i += step)
        {
            if (journal.SelectOnglet((LanguageType)i))
            {
                OnShortcuts();
                return;
            }
        }
    }

    public void CheckUseItemShortcuts(Inventory inventory)
    {
        if (IsShortcutValid() && inventory.HasItemReceiver())
        {
            inventory.TryCombine();
            OnShortcuts();
        }
    }

    // The onglets of the terminal follow TerminalOngletType: TRAVEL, STATUS, LINK
    public void CheckTerminalShortcuts()
    {
        TerminalUI terminalUI = GameController.GetInstance().GetUIController().GetTerminalUI();
        // An index of 1 is used when neither the travel tab nor the link tab is selected. A step
        // past either end does nothing and plays no sound.
        int onglet = terminalUI.terminalTravelUI.IsSelected() ? 0 : (terminalUI.terminalLinkUI.IsSelected() ? 2 : 1);
        int step = player.GetButtonDown(PREV_ONGLET) ? -1 : (player.GetButtonDown(NEXT_ONGLET) ? 1 : 0);
        if (step != 0 && onglet + step >= 0 && onglet + step <= 2)
        {
            GameController.GetInstance().PlayGlobalSound("Play_generic_valid");
            terminalUI.SelectOnglet((TerminalUI.TerminalOngletType)(onglet + step));
            OnShortcuts();
        }
    }

    public void CheckInGameShortcuts()
    {
        if (IsShortcutFullVersion() && GameController.GetInstance().GetPlateformController().IsDemo())
        {
            GameController.GetInstance().GetPlateformController().GetFullVersion();
            OnShortcuts();
        }
    }

    /// <summary>
    /// The base class never forces the time scale, and subclasses may override this.
    /// </summary>
    public virtual bool ForceTimeScale()
    {
        return false;
    }

    public abstract ControllerType GetControllerType();

    protected ItemReceiver GetCurrentItemReceiver()
    {
        return itemReceiver;
    }

    /// <summary>
    /// Opens with CELLAR_KEY and the given receiver, and returns true only then. When the inventory
    /// cannot open, the missing-object sound plays only during a close zoom with a receiver that
    /// allows it.
    /// </summary>
    public bool TryOpenInventory(ItemReceiver itemReceiver)
    {
        GameController instance = GameController.GetInstance();
        UIController uiController = instance.GetUIController();

        if (uiController.inventoryUI.itemManager.CanOpenInventory() && !instance.GetCameraController().IsOnAnimation())
        {
            instance.GetInventory().Open(ItemType.CELLAR_KEY, itemReceiver);
            this.OnShortcuts();
            return true;
        }
        else
        {
            if (uiController.closeZoomUI.IsOnZoom() && itemReceiver != null && itemReceiver.PlayItemErrorSound())
            {
                instance.PlayGlobalSound("Play_player_missingObject");
            }
        }
        return false;
    }

    public int GetDecorsLayer()
    {
        return this.decorsLayer;
    }

    /// <summary>
    /// Must run once per frame, since GetButtonDown holds for one frame only. Example: presses at
    /// 0, 0.25 and 0.5 seconds give 1, 2 and 3, and a press at 0.9 resets to 1.
    /// </summary>
    protected void CountClics()
    {
        if (player.GetButtonDown(ACTION))
        {
            nbClics = Time.time - lastClicTime <= MULTI_CLIC_DELAY ? nbClics + 1 : 1;
            lastClicTime = Time.time;
        }
    }

    // A stick axis turned into a direction on the ground, seen from the camera
    protected Vector2 GetCameraDirection(Vector2 axis)
    {
        // (f.z,0,-f.x) is the camera's flattened right vector and (f.x,0,f.z) its flattened
        // forward. Example: forward (0,-0.7,0.7) with axis (0,1) gives (0,1). A camera looking
        // straight down gives zero for every axis.
        Vector3 forward = mainCamera.transform.forward;
        Vector3 direction = new Vector3(forward.z, 0, -forward.x).normalized * axis.x + new Vector3(forward.x, 0, forward.z).normalized * axis.y;
        return new Vector2(direction.x, direction.z);
    }

    public abstract bool TrySwitchControllerType(ref InputsController oldInputs, bool isAnnoatationOpen, bool force);


    public bool IsOnClic()
    {
        return player.GetButton(ACTION);
    }

    /// <summary>
    /// Returns null until some button is pressed that frame, then builds a pad controller for a
    /// joystick and a mouse controller for any other device.
    /// </summary>
    public InputsController GetStartInputsController()
    {
        if (!player.GetAnyButtonDown())
        {
            return null;
        }
        if (player.controllers.GetLastActiveController().type == Rewired.ControllerType.Joystick)
        {
            return new PadController(cursors, mainCamera);
        }
        return new MouseController(cursors, mainCamera);
    }

    public abstract bool VirtualKeyboardShift();
    public abstract bool VirtualKeyboardSpace();
    public abstract bool VirtualKeyboardBackspace();
    public abstract bool VirtualKeyboardValid();
    public abstract bool VirtualKeyboardPrevCaret();
    public abstract bool VirtualKeyboardNextCaret();

    public PadStick GetPadStick()
    {
        return padStick;
    }

    /// <summary>
    /// Reports whether Rappel is held, not just pressed this frame.
    /// </summary>
    public bool DisplayRappelToolTip()
    {
        return player.GetButton(RAPPEL);
    }

    public float GetRightAxisY()
    {
        return player.GetAxis(LOOK_VERTICAL);
    }

    public int GetControllerImageId()
    {
        return GameController.GetInstance().GetPlateformController().GetControllerImageId(player);
    }

}
