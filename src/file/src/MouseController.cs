/*
 * Mouse input for the game and its UI. Loop moves the cursor image, finds the screen UI under the
 * pointer and drives any drag, while PhysicLoop casts a ray into the world at the physics step.
 * SearchNewSpot uses that cached hit to pick what the pointer is over in the world, an
 * interactive, a rune, or ground to walk to, and returns the spot for the player along with the
 * cursor type and any new hovered interactive. Leaving this controller for a pad clears every
 * hover and drag first.
 */
using UnityEngine;

public class MouseController : InputsController
{
    /// <summary>
    /// Screen UI under the pointer, found by rectangle in UpdatePointedUI.
    /// </summary>
    private PointableUI pointedUI;
    /// <summary>
    /// World object used as UI (a pad interactive's UI or a rune) under the pointer, as of the last
    /// SearchNewSpot.
    /// </summary>
    private OverableUI lookedUI;
    private DragableUI dragUI;
    /// <summary>
    /// Hovered interactive of the previous search, so that only changes are reported.
    /// </summary>
    private OverableInteractive previousInteractive;
    private bool onPointerHit;
    /// <summary>
    /// Filled by PhysicLoop and read by SearchNewSpot, so it may be one physics step old.
    /// </summary>
    private RaycastHit pointerHit;

    public MouseController(Cursors newCursors, Camera newMainCamera) : base(newCursors, newMainCamera)
    {
    }

    public override void Loop()
    {
        // Clicks are counted before anything reads them this frame, double clicks included.
        CountClics();
        padStick.Loop(player);
        cursors.transform.position = GetCursorPosition();

        UpdatePointedUI();

        if (dragUI != null)
        {
            // The drag ends once the action button is no longer held.
            if (OnEndDrag())
            {
                DragableUI droppedUI = dragUI;
                // Cleared before QuitDrag, so IsDragging is already false during the drop.
                dragUI = null;
                droppedUI.QuitDrag(overUI, itemReceiver);
            }
            else
            {
                // While held, the drag is told each frame what it is over and which receiver may
                // take it.
                dragUI.LoopDrag(overUI, itemReceiver);
            }
        }

        CheckShortcuts(IsCursorOff());
    }

    // The UI is a screen space overlay: the UI under the pointer is the one on top whose rect holds it, as Rect.Contains:
    // the main menu while it is open, else the one of the canvas sorted last, else the last one drawn
    private void UpdatePointedUI()
    {
        Vector3 position = GetCursorPosition();
        MainMenu mainMenu = GameController.GetInstance().GetUIController().mainMenu;
        PointableUI newPointedUI = null;
        int orderMax = int.MinValue;
        // Every PointableUI in the scene is scanned each frame; inactive or disabled ones are
        // skipped.
        foreach (PointableUI pointableUI in Object.FindObjectsOfType<PointableUI>())
        {
            RectTransform rectTransform = pointableUI.transform as RectTransform;
            if (rectTransform != null && pointableUI.isActiveAndEnabled)
            {
                Rect rect = rectTransform.rect;
                Vector3 origin = rectTransform.position;
                if (position.x >= origin.x + rect.x && position.x < origin.x + rect.x + rect.width
                    && position.y >= origin.y + rect.y && position.y < origin.y + rect.y + rect.height)
                {
                    Canvas canvas = pointableUI.GetComponentInParent<Canvas>();
                    // While the main menu is open, its elements outrank everything; an element
                    // without a canvas gets the lowest order but can still win when it is alone.
                    int order = mainMenu.IsOpen() && pointableUI.GetComponentInParent<MainMenu>() == mainMenu ? int.MaxValue : (canvas == null ? int.MinValue : canvas.sortingOrder);
                    // >= lets an equal order replace the earlier find, so ties go to the one found
                    // last.
                    if (order >= orderMax)
                    {
                        newPointedUI = pointableUI;
                        orderMax = order;
                    }
                }
            }
        }

        // Exit and enter are sent only when the pointed UI changes, not on every frame.
        if (newPointedUI != pointedUI)
        {
            if (pointedUI != null)
            {
                ((OverableUI)pointedUI).AutoExit(true);
            }
            pointedUI = newPointedUI;
            if (pointedUI != null)
            {
                pointedUI.OnPointerEnter();
            }
        }
    }

    // The world under the pointer, found at the physics step
    public override void PhysicLoop()
    {
        Ray ray = GetCursorRay();
        // Only colliders on the click layer are hit.
        onPointerHit = Physics.Raycast(ray.origin, ray.direction, out pointerHit, float.MaxValue, GetClicLayer());
    }

    public override void ExitAllUI()
    {
        if (overUI != null)
        {
            overUI.AutoExit(true);
            overUI = null;
        }
        // The pointed and looked UI are forgotten without an exit call; only overUI gets one.
        pointedUI = null;
        lookedUI = null;
    }

    public override AbstractSpot SearchNewSpot(Vector3 defaultPosition, out InteractiveCursorType outCursorType, out OverableInteractive newInteractive, out ItemReceiver newItemReceiver)
    {
        GameController gameController = GameController.GetInstance();
        PlayerController playerController = gameController.GetPlayerController();
        // Walking and using interactives need a player and a closed journal and inventory; runes
        // and pad UIs are still entered otherwise.
        bool inGame = playerController != null && !gameController.GetJournal().IsOpened() && !gameController.GetInventory().IsOpened();
        AbstractSpot newSpot = null;
        OverableUI hitUI = null;
        OverableInteractive overInteractive = null;
        RaycastHit hit = pointerHit;
        newItemReceiver = null;
        // Defaults give no spot and a move cursor, used when nothing is hit.
        outCursorType = InteractiveCursorType.MOVE;

        // The world is ignored while the pointer is on screen UI or a drag is running.
        if (pointedUI == null && dragUI == null && onPointerHit && hit.collider)
        {
            LookRune lookRune = hit.collider.GetComponent<LookRune>();
            // A look interactive first, whatever the order of its object's components: seen close, it hands the pointer to its puzzle
            LookInteractive lookInteractive = hit.collider.GetComponent<LookInteractive>();
            // A look rune on the hit collider takes precedence and no pad interactive is searched;
            // otherwise the look interactive is used, else the nearest pad interactive up the
            // hierarchy.
            AbstractPadInteractive padInteractive = lookRune == null ? (lookInteractive != null ? lookInteractive : hit.collider.GetComponentInParent<AbstractPadInteractive>()) : null;
            JournalLookRune journalLookRune = hit.collider.GetComponent<JournalLookRune>();
            if (padInteractive != null)
            {
                // The interactive may give a UI to enter; when it does, no walk or interaction
                // spot is made.
                hitUI = padInteractive.TryEnterUI(false);
            }
            else if (lookRune != null)
            {
                lookRune.OnEnter();
                hitUI = lookRune;
            }
            else if (journalLookRune != null)
            {
                journalLookRune.OnEnter();
                hitUI = journalLookRune;
            }

            if (hitUI != null)
            {
                overInteractive = hitUI as OverableInteractive;
            }
            else if (inGame)
            {
                HumanoidMove humanoid = playerController.GetHumanoid();
                AbstractInteractive interactive = padInteractive as AbstractInteractive;
                // Ground, or an interactive the player can neither use nor follow, makes the
                // player walk to the hit point.
                if (interactive == null || !(interactive.CanBeUsedByPlayer() || interactive.CanBeFollowedByPlayer()))
                {
                    WalkSpot walkSpot = new WalkSpot(hit.point, hit, humanoid, OnDoubleClic());
                    AbstractInteractive closedPortalInteractive = walkSpot.GetClosedPortailInteractive();
                    // If the walk meets a closed portal, that portal's interaction spot replaces
                    // the walk; the cursor and hovered target still come from the walk spot.
                    newSpot = closedPortalInteractive == null ? walkSpot : (AbstractSpot)closedPortalInteractive.GetNewInteractionSpot(humanoid);
                    outCursorType = walkSpot.GetCursorType();
                    overInteractive = walkSpot.GetWalkSpotParameters().targetPortal;
                }
                else
                {
                    newSpot = interactive.GetNewSpot(humanoid);
                    outCursorType = interactive.GetCursorType();
                    newItemReceiver = interactive.GetItemReceiver();
                    overInteractive = interactive;
                }
            }
        }

        // The previous looked UI is exited when the pointer left it or moved to another one.
        if (lookedUI != null && (hitUI == null || hitUI.GetInstanceId() != lookedUI.GetInstanceId()))
        {
            lookedUI.AutoExit(true);
        }
        // OnOver is sent once when a new non-interactive UI is entered; interactives are reported
        // through newInteractive instead.
        if (hitUI != null && !(hitUI is OverableInteractive) && (lookedUI == null || hitUI.GetInstanceId() != lookedUI.GetInstanceId()))
        {
            hitUI.OnOver();
        }
        lookedUI = hitUI;
        // A hovered UI sets the cursor over whatever the world hit chose.
        if (overUI != null)
        {
            outCursorType = overUI.GetCursorType();
        }

        // The same hovered interactive as last time gives null, so callers see each one only when
        // the pointer reaches it.
        newInteractive = overInteractive == previousInteractive ? null : overInteractive;
        previousInteractive = overInteractive;
        // Kept so that drags can be dropped on this receiver.
        itemReceiver = newItemReceiver;
        return newSpot;
    }

    private Ray GetCursorRay()
    {
        return mainCamera.ScreenPointToRay(GetCursorPosition());
    }

    public override void SetCursor(InteractiveCursorType newCursorType, bool newCursorOff)
    {
        SetCursorOff(newCursorOff, false);
        cursorType = newCursorType;
        // A hidden cursor shows no sprite, while the chosen type is kept for when it shows again.
        cursors.SetCursor(IsCursorOff() ? InteractiveCursorType.NONE : cursorType);
    }

    public override bool OnStartDrag()
    {
        return OnActionDown();
    }

    public override bool OnEndDrag()
    {
        // Reads the held state, not a press, so the drag lasts as long as the button stays down.
        return !player.GetButton(ACTION);
    }

    public override void ForceExitDrag()
    {
        if (dragUI != null)
        {
            DragableUI droppedUI = dragUI;
            dragUI = null;
            // A forced exit drops the drag over nothing and with no receiver.
            droppedUI.QuitDrag(null, null);
        }
    }

    public override void EnterDragUI(DragableUI newDrag)
    {
        dragUI = newDrag;
        dragUI.StartDrag();
    }

    public override bool IsDragging()
    {
        return dragUI != null;
    }

    public override void RemovePreviousInteractive()
    {
        previousInteractive = null;
    }

    public override Vector3 GetCursorPosition()
    {
        return player.controllers.Mouse.screenPosition;
    }

    public override void DisplayCursor(bool displayCursor)
    {
        cursors.gameObject.SetActive(displayCursor);
    }

    // The offset from the center to the point under the pointer, on the horizontal plane of the center
    public override Vector3 MoveDirection(Vector3 center)
    {
        Ray ray = GetCursorRay();
        // Solves origin.y + t * direction.y = center.y: with origin y 10, direction y -0.5 and
        // center y 0, t is 20, and the point 20 units along the ray is returned relative to the
        // center.
        return ray.origin + ray.direction * ((center.y - ray.origin.y) / ray.direction.y) - center;
    }

    public override Collider PointerRayCast(int layer)
    {
        Ray ray = GetCursorRay();
        RaycastHit hit;
        // Null when nothing on the given layer is under the pointer.
        return Physics.Raycast(ray.origin, ray.direction, out hit, float.MaxValue, layer) ? hit.collider : null;
    }

    // The forced click waits for a frame where the player takes input
    public override void PostLoop()
    {
        forceClic = false;
    }

    // After a shortcut the pointed UI is entered again, as it may have changed
    public override void OnShortcuts()
    {
        // Clearing all UI makes the next frames find and enter it anew.
        ExitAllUI();
    }

    public override ControllerType GetControllerType()
    {
        return ControllerType.MOUSE;
    }

    public override bool TrySwitchControllerType(ref InputsController oldInputs, bool isAnnoatationOpen, bool force)
    {
        Rewired.Controller lastController = player.controllers.GetLastActiveController();
        // Switches only when forced or when the last input came from a joystick; a keyboard or
        // mouse keeps this controller.
        if (force || (lastController != null && lastController.type == Rewired.ControllerType.Joystick))
        {
            // Hovered UI and any drag are cleared before the pad controller takes over, so nothing
            // stays hovered or held.
            ExitAllUI();
            ForceExitDrag();
            // The new controller is handed back through oldInputs; true tells the caller it was
            // replaced.
            oldInputs = new PadController(cursors, mainCamera);
            return true;
        }
        return false;
    }

    // A keyboard types for itself: the virtual keyboard keys belong to the pads
    public override bool VirtualKeyboardShift()
    {
        return false;
    }

    public override bool VirtualKeyboardSpace()
    {
        return false;
    }

    public override bool VirtualKeyboardBackspace()
    {
        return false;
    }

    public override bool VirtualKeyboardValid()
    {
        return false;
    }

    public override bool VirtualKeyboardPrevCaret()
    {
        return false;
    }

    public override bool VirtualKeyboardNextCaret()
    {
        return false;
    }
}
