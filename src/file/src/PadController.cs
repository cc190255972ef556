/*
 * Drives the game from a gamepad. Each Loop refreshes the pad model, counts clicks and reads the
 * stick. It then either runs an active drag browser or picks the browser of the topmost open
 * panel, and ends by checking shortcuts. SearchNewSpot moves the selection through a browser given
 * by the player's current spot, or through a default in-game one, and returns the spot to walk to;
 * when nothing is selected it falls back on the cover that the last PhysicLoop found. PostLoop
 * hands the player to stick movement, and a mouse or keyboard press replaces this controller with
 * a MouseController.
 */
using UnityEngine;

public class PadController : InputsController
{
    /// <summary>
    /// Rewired button name; SearchNewSpot tells the radar whether this button is not held.
    /// </summary>
    private const string RADAR = "Radar";
    /// <summary>
    /// Stick length below which MoveDirection gives no step and PostLoop keeps the current spot.
    /// </summary>
    private const float STICK_MOVE_MIN = 0.3f;
    /// <summary>
    /// Limits of the cover search: GetDist must be under the square of this distance, which is 4,
    /// and the facing angle must be at most 45 degrees. SearchHideSpot casts up to this distance
    /// plus one, which is 3 units.
    /// </summary>
    private const float HIDE_DIST_MAX = 2f;
    private const float HIDE_ANGLE_MAX = 45f;

    private ControllerType controllerType;
    private bool displayPointer;

    /// <summary>
    /// Pad selection, written by the in-game or drag browser through a ref; null when nothing is
    /// selected.
    /// </summary>
    private AbstractPadInteractive selected;
    private AbstractPadInteractiveBrowser browser;
    /// <summary>
    /// Fallback browser used when the current spot gives none; PostLoop starts stick movement only
    /// while this one is the active browser.
    /// </summary>
    private InGameInteractiveBrowser inGameBrowser;
    /// <summary>
    /// Browser of the open pad panel chosen by RefreshUIBrowser; while it is set, SearchNewSpot
    /// does no in-game selection.
    /// </summary>
    private AbstractUIBrowser uiBrowser;
    /// <summary>
    /// Set only while a drag runs; it then takes over the selection and the cursor position, and it
    /// may block shortcuts.
    /// </summary>
    private AbstractDragBrowser dragBrowser;
    /// <summary>
    /// Best cover found by the last PhysicLoop, null when no flag qualifies.
    /// </summary>
    private AsbtractHideFlag hideFlag;

    /// <summary>
    /// UI entered through the selected element in the last SearchNewSpot, kept so it can be exited
    /// when the selection moves.
    /// </summary>
    private OverableUI lookedUI;
    /// <summary>
    /// Interactive selected in the last SearchNewSpot, used so that only changes of selection are
    /// reported.
    /// </summary>
    private OverableInteractive previousInteractive;

    public PadController(Cursors newCursors, Camera newMainCamera) : base(newCursors, newMainCamera)
    {
        // The same instance is reused each time a spot gives no browser.
        inGameBrowser = new InGameInteractiveBrowser();
        // The platform tells the pad model at the first loop
        controllerType = ControllerType.XBOX;
        // The pad points with its pointer on the selected element, not with the cursor
        cursors.gameObject.SetActive(false);
    }

    public override void Loop()
    {
        GameController gameController = GameController.GetInstance();
        // Read again on every loop, from the player and the current place.
        controllerType = gameController.GetPlateformController().GetControllerType(player, gameController.GetPlaceController().GetCurrentPlace());
        CountClics();
        // The stick is updated before any browser reads it, so selection steps and drag moves use
        // this frame's input.
        padStick.Loop(player);

        if (dragBrowser != null)
        {
            // While the drag lasts, the drag browser moves the selection through the ref.
            dragBrowser.UpdateSelectedInteractive(ref selected, padStick, mainCamera, IsCursorOff());
            dragBrowser.LoopDrag();
            bool onAction = OnEndDrag();
            bool onCancel = IsShortcutEscape();
            // Quitting is tried only on an action or cancel press, and the browser may refuse it.
            // When it accepts, the loop stops here and no shortcut is checked this frame.
            if ((onAction || onCancel) && dragBrowser.TryQuitDrag(onAction, false, onCancel, false))
            {
                QuitDragBrowser();
                return;
            }
        }
        else
        {
            // The panel browser is refreshed only when no drag is running.
            RefreshUIBrowser(gameController);
        }

        // Shortcuts run unless the running drag forbids them.
        if (dragBrowser == null || dragBrowser.AllowShortcut())
        {
            CheckShortcuts(IsCursorOff());
        }
    }

    private void RefreshUIBrowser(GameController gameController)
    {
        AbstractPadUI padUI = GetPadUI(gameController);
        AbstractUIBrowser newBrowser = padUI == null ? null : padUI.GetBrowser();
        // A browser that is replaced, or dropped because no panel is open, is quit before the new
        // one is kept.
        if (uiBrowser != null && uiBrowser != newBrowser)
        {
            uiBrowser.QuitBrowser();
        }
        uiBrowser = newBrowser;
        if (uiBrowser != null)
        {
            // overUI is compared before and after the refresh; if the focus moved to another UI
            // element, the old one is exited.
            OverableUI previousUI = overUI;
            uiBrowser.RefreshSelectedUI(overUI, padStick, padUI.GetBulles(), IsCursorOff());
            if (previousUI != null && previousUI != overUI)
            {
                previousUI.AutoExit(true);
            }
        }
    }

    private AbstractPadUI GetPadUI(GameController gameController)
    {
        UnpluggedUI unpluggedUI = gameController.GetUIController().unpluggedUI;
        TerminalUI terminalUI = gameController.GetUIController().GetTerminalUI();
        PlayerController playerController = gameController.GetPlayerController();
        // The first open panel wins, in this order: unplugged, main menu, journal, inventory,
        // terminal. Otherwise the current spot's UI browser is used, or null when there is no
        // player.
        if (unpluggedUI.IsOpen())
        {
            return unpluggedUI;
        }
        if (gameController.GetUIController().mainMenu.IsOpen())
        {
            return gameController.GetUIController().mainMenu;
        }
        if (gameController.GetJournal().IsOpened())
        {
            return gameController.GetJournal();
        }
        if (gameController.GetInventory().IsOpened())
        {
            return gameController.GetInventory();
        }
        if (terminalUI.IsDisplayed())
        {
            return terminalUI;
        }
        return playerController == null ? null : playerController.GetHumanoid().GetCurrentSpot().GetUIBrowser();
    }

    private void QuitDragBrowser()
    {
        // The browser is told to quit before the reference is cleared, so IsDragging turns false
        // afterwards.
        dragBrowser.QuitBrowser();
        dragBrowser = null;
    }

    // The cover that the player faces, taken by the action button when nothing is selected
    public override void PhysicLoop()
    {
        GameController gameController = GameController.GetInstance();
        PlayerController playerController = gameController.GetPlayerController();
        // Cleared on each call, so an earlier cover is not kept once searching is not allowed or
        // no flag qualifies.
        hideFlag = null;
        if (playerController != null && gameController.CanSearchHideSpot())
        {
            Transform humanoid = playerController.GetHumanoid().transform;
            // The bound starts at 4 and drops to the GetDist of each accepted flag, so the nearest
            // qualifying flag wins, and a later flag with the same value does not replace it.
            float distMin = HIDE_DIST_MAX * HIDE_DIST_MAX;
            foreach (AsbtractHideFlag flag in gameController.GetPlaceController().GetCurrentPlace().GetComponentsInChildren<AsbtractHideFlag>())
            {
                // Each flag computes its info from the player's position and facing before its
                // GetDist is read.
                flag.ComputeHideInfo(humanoid.position, humanoid.forward);
                if (flag.GetDist() < distMin && flag.ComputeHideAngle(humanoid.position, humanoid.forward) <= HIDE_ANGLE_MAX)
                {
                    hideFlag = flag;
                    distMin = flag.GetDist();
                }
            }
        }
    }

    public override void ExitAllUI()
    {
        // Clears every UI focus the pad holds: the entered UI, the panel browser and the looked
        // UI.
        if (overUI != null)
        {
            overUI.AutoExit(true);
            overUI = null;
        }
        if (uiBrowser != null)
        {
            uiBrowser.QuitBrowser();
            uiBrowser = null;
        }
        lookedUI = null;
    }

    public override AbstractSpot SearchNewSpot(Vector3 defaultPosition, out InteractiveCursorType outCursorType, out OverableInteractive newInteractive, out ItemReceiver newItemReceiver)
    {
        GameController gameController = GameController.GetInstance();
        PlayerController playerController = gameController.GetPlayerController();
        RadarUI radarUI = gameController.GetUIController().radarUI;
        AbstractSpot newSpot = null;
        OverableUI selectedUI = null;
        OverableInteractive overInteractive = null;
        newItemReceiver = null;
        outCursorType = InteractiveCursorType.MOVE;

        // In-game selection runs only with a player and with no panel browser, no drag, and the
        // journal and inventory closed.
        if (playerController != null && uiBrowser == null && dragBrowser == null && gameController.GetJournal().IsClosed() && gameController.GetInventory().IsClosed())
        {
            HumanoidMove humanoid = playerController.GetHumanoid();
            AbstractSpot spot = humanoid.GetCurrentSpot();
            // A finished spot gives no browser; otherwise the spot may return the current browser
            // or a new one.
            browser = spot.IsFinish() ? null : spot.GetRefreshedBrowser(browser);
            if (browser == null)
            {
                browser = inGameBrowser;
            }
            browser.UpdateSelectedInteractive(ref selected, padStick, mainCamera, IsCursorOff());
            if (selected != null)
            {
                // If the selected element opens a UI, that UI is entered and no walk spot, cursor
                // or receiver is taken from the element; a BulleTradUI always returns itself here.
                selectedUI = selected.TryEnterUI(true);
                overInteractive = selected as OverableInteractive;
                if (selectedUI == null)
                {
                    newSpot = selected.GetNewSpot(humanoid);
                    outCursorType = selected.GetCursorType();
                    newItemReceiver = selected.GetItemReceiver();
                }
            }
            else if (hideFlag != null)
            {
                // With nothing selected, the action can take the player to the cover found by
                // PhysicLoop.
                newSpot = SearchHideSpot(humanoid);
            }
            // The radar shows the spot's radar interactives along with the current selection; the
            // third argument is true while the Radar button is not held.
            radarUI.DisplayInteractives(selected, spot.GetRadarInteractives(), !player.GetButton(RADAR), true);
        }
        else
        {
            if (dragBrowser == null)
            {
                // Outside in-game selection the selection is dropped, unless a running drag
                // browser owns it.
                selected = null;
            }
            if (radarUI.IsDisplayed())
            {
                radarUI.Hide();
            }
        }

        // UIs are compared by instance id; the previously looked UI is exited when nothing, or a
        // different UI, is looked at now.
        if (lookedUI != null && (selectedUI == null || selectedUI.GetInstanceId() != lookedUI.GetInstanceId()))
        {
            lookedUI.AutoExit(true);
        }
        lookedUI = selectedUI;
        // A UI under focus overrides the cursor type chosen above.
        if (overUI != null)
        {
            outCursorType = overUI.GetCursorType();
        }

        // Only a change is reported: if the same interactive stays selected over two calls, the
        // second call gives null, and losing the selection also gives null.
        newInteractive = overInteractive == previousInteractive ? null : overInteractive;
        previousInteractive = overInteractive;
        // The base controller's receiver follows the latest search and is null when nothing gives
        // one.
        itemReceiver = newItemReceiver;
        return newSpot;
    }

    private AbstractSpot SearchHideSpot(HumanoidMove humanoid)
    {
        Vector3 hidePosition = hideFlag.GetHidePosition();
        // The ray starts at the player's ground position raised to the height of the hide point,
        // so it travels level toward that point.
        Vector3 origin = new Vector3(humanoid.transform.position.x, hidePosition.y, humanoid.transform.position.z);
        RaycastHit hit;
        // The ray reaches 3 units against the decor layer; without a hit no spot is made.
        if (Physics.Raycast(origin, hidePosition - origin, out hit, HIDE_DIST_MAX + 1, decorsLayer))
        {
            return hideFlag.CreateWalkSpot(hit, humanoid);
        }
        return null;
    }

    // The element the pad pointer shows, if any
    public AbstractPadInteractive GetPointedInteractive()
    {
        // All four must hold: the pointer is shown, the cursor is on, something is selected and
        // that element asks for a cursor. A BulleTradUI never does.
        if (displayPointer && !IsCursorOff() && selected != null && selected.DisplayCursor())
        {
            return selected;
        }
        return null;
    }

    public override void SetCursor(InteractiveCursorType newCursorType, bool newCursorOff)
    {
        SetCursorOff(newCursorOff, false);
        cursorType = newCursorType;
    }

    public override bool OnStartDrag()
    {
        // A drag can start only when none is running, and only on the action press.
        return dragBrowser == null && OnActionDown();
    }

    // A pad drag ends when the action button is pressed again
    public override bool OnEndDrag()
    {
        return dragBrowser != null && player.GetButtonDown(ACTION);
    }

    public override void ForceExitDrag()
    {
        if (dragBrowser != null)
        {
            // ForceQuit is used instead of TryQuitDrag, so the drag ends without the browser being
            // asked.
            dragBrowser.ForceQuit();
            dragBrowser = null;
        }
    }

    public override void EnterDragUI(DragableUI newDrag)
    {
        // A draggable UI without a drag browser starts no drag, and IsDragging stays false.
        dragBrowser = newDrag.GetOnDragBrowser();
        if (dragBrowser != null)
        {
            dragBrowser.StartDrag();
        }
    }

    public override bool IsDragging()
    {
        return dragBrowser != null;
    }

    public override void RemovePreviousInteractive()
    {
        // With previousInteractive cleared, the next SearchNewSpot reports its selection as new
        // again.
        previousInteractive = null;
        selected = null;
    }

    public override Vector3 GetCursorPosition()
    {
        // The cursor follows the drag first, then the selected element, and otherwise the screen
        // centre, for example (960, 540, 0) on a 1920x1080 screen.
        if (dragBrowser != null)
        {
            return dragBrowser.GetCursorPosition();
        }
        if (selected != null)
        {
            return selected.GetCursorScreenPosition(mainCamera);
        }
        return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);
    }

    public override void DisplayCursor(bool displayCursor)
    {
        displayPointer = displayCursor;
    }

    // One step on the ground along the main axis of the stick
    public override Vector3 MoveDirection(Vector3 center)
    {
        Vector2 direction = GetStickDirection();
        // Below 0.3 no step is given. Otherwise the larger component wins and a tie gives forward
        // or back, so (0.5, 0.4) gives right.
        if (direction.magnitude < STICK_MOVE_MIN)
        {
            return Vector3.zero;
        }
        if (Mathf.Abs(direction.x) > Mathf.Abs(direction.y))
        {
            return direction.x > 0 ? Vector3.right : Vector3.left;
        }
        return direction.y > 0 ? Vector3.forward : Vector3.back;
    }

    public override Collider PointerRayCast(int layer)
    {
        // The ray goes through the point GetCursorPosition gives, with no range limit; the result
        // is null when nothing on the layer is hit.
        Ray ray = mainCamera.ScreenPointToRay(GetCursorPosition());
        RaycastHit hit;
        return Physics.Raycast(ray.origin, ray.direction, out hit, float.MaxValue, layer) ? hit.collider : null;
    }

    // The stick moves the player when no browser takes it
    public override void PostLoop()
    {
        forceClic = false;
        HumanoidMove humanoid = GameController.GetInstance().GetPlayerController().GetHumanoid();
        AbstractSpot spot = humanoid.GetCurrentSpot();
        // Stick movement starts only if all of these hold: no panel browser is open, the fallback
        // browser is in use, the stick is pushed to at least 0.3, the current spot is finished or
        // is not exactly a PadSpot, and the spot allows the switch. The type test means a running
        // PadSpot is not replaced.
        if (uiBrowser == null && browser == inGameBrowser && GetStickForce() >= STICK_MOVE_MIN && (spot.IsFinish() || !spot.GetType().Equals(typeof(PadSpot))) && spot.CanSwitchToStickMove(humanoid))
        {
            humanoid.ChangeSpot(new PadSpot(), false);
        }
    }

    public override void OnShortcuts()
    {
        // A shortcut asks the drag to quit with only the last flag set, and the drag ends only if
        // it accepts; any panel browser is quit in every case.
        if (dragBrowser != null && dragBrowser.TryQuitDrag(false, false, false, true))
        {
            QuitDragBrowser();
        }
        if (uiBrowser != null)
        {
            uiBrowser.QuitBrowser();
            uiBrowser = null;
        }
    }

    public override ControllerType GetControllerType()
    {
        return controllerType;
    }

    // A keyboard used to write an annotation does not take the pad away
    public override bool TrySwitchControllerType(ref InputsController oldInputs, bool isAnnoatationOpen, bool force)
    {
        Rewired.Controller lastController = player.controllers.GetLastActiveController();
        // The switch happens when forced, on a mouse, or on a keyboard while no annotation is
        // open; a pad or any other device keeps this controller.
        if (force || (lastController != null && (lastController.type == Rewired.ControllerType.Mouse
                || (lastController.type == Rewired.ControllerType.Keyboard && !isAnnoatationOpen))))
        {
            // Pad UI focus, drags and the radar are cleared first. Then a new MouseController with
            // the same cursors and camera replaces the caller's controller through the ref.
            ExitAllUI();
            ForceExitDrag();
            GameController.GetInstance().GetUIController().radarUI.Hide();
            oldInputs = new MouseController(cursors, mainCamera);
            return true;
        }
        return false;
    }

    /// <summary>
    /// These read one-frame presses of Rewired actions for the virtual keyboard, true only on the
    /// frame the button goes down.
    /// </summary>
    public override bool VirtualKeyboardShift()
    {
        return player.GetButtonDown("KeyboardShift");
    }

    public override bool VirtualKeyboardSpace()
    {
        return player.GetButtonDown("KeyboardSpace");
    }

    public override bool VirtualKeyboardBackspace()
    {
        return player.GetButtonDown("KeyboardBackspace");
    }

    public override bool VirtualKeyboardValid()
    {
        return player.GetButtonDown("KeyboardValid");
    }

    public override bool VirtualKeyboardPrevCaret()
    {
        return player.GetButtonDown("KeyboardPrevCaret");
    }

    public override bool VirtualKeyboardNextCaret()
    {
        return player.GetButtonDown("KeyboardNextCaret");
    }
}
