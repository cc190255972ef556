/*
 * Loop steps through testDefinition.items one at a time. StartItem turns an item into a target
 * spot, a wait or a direct UI action, IsItemFinished is polled every frame, and when it holds, a
 * record is taken and the next item starts. SearchNewSpot hands the target spot to the base mouse
 * logic, so the player is moved by the normal click path. After the last item, EndTest saves or
 * compares the records according to the record mode.
 */
using System.Collections.Generic;
using UnityEngine;

// Replays a test definition as clicks of the mouse: each item sends the player somewhere or acts on the UI, the next item waits for its end
public class TestController : MouseController
{
    private TestDefinition testDefinition;
    /// <summary>
    /// Applied to Time.timeScale every frame, so the whole game, waits included, runs this many
    /// times faster.
    /// </summary>
    private float speedRate;
    private TestLauncher.RecordMode recordMode;
    private bool displayRadar;

    /// <summary>
    /// One record per finished item, in item order, used only when the record mode is not NONE.
    /// </summary>
    private List<TestDefinition.TestRecord> records;
    /// <summary>
    /// Index of the running item; -1 before the first, and equal to items.Length once the test has
    /// ended.
    /// </summary>
    private int itemId;
    /// <summary>
    /// Spot that the player must reach for the running item; null when the item needs no move or
    /// the move has been reached.
    /// </summary>
    private AbstractSpot testSpot;
    private InteractiveCursorType testCursorType;
    /// <summary>
    /// Place at the start of the item, so a PORTAL item can tell that the player changed place.
    /// </summary>
    private Place startPlace;
    /// <summary>
    /// Seconds left for a WAIT item, counted in scaled game time.
    /// </summary>
    private float waitTimeLeft;

    public TestController(TestDefinition newTestDefinition, float newSpeedRate, TestLauncher.RecordMode newRecordMode, bool newDisplayRadar, Camera newMainCamera)
        : base(GameController.GetInstance().cursors, newMainCamera)
    {
        testDefinition = newTestDefinition;
        speedRate = newSpeedRate;
        recordMode = newRecordMode;
        displayRadar = newDisplayRadar;
        records = new List<TestDefinition.TestRecord>();
        itemId = -1;
    }

    public override void Loop()
    {
        GameController gameController = GameController.GetInstance();
        PlayerController playerController = gameController.GetPlayerController();
        // Time.deltaTime follows timeScale, so at a speed rate of 4 a 2 s wait ends after 0.5 real
        // seconds.
        Time.timeScale = speedRate;
        if (playerController != null)
        {
            HumanoidMove humanoid = playerController.GetHumanoid();
            // Nothing advances while the player controller is missing, and nothing more happens
            // once itemId has passed the last item.
            if (itemId < testDefinition.items.Length && IsItemFinished(gameController, humanoid))
            {
                // The first pass, from -1 to 0, has no finished item yet, so no record is taken
                // then.
                if (itemId >= 0 && recordMode != TestLauncher.RecordMode.NONE)
                {
                    records.Add(TestDefinition.Record());
                }
                itemId++;
                if (itemId < testDefinition.items.Length)
                {
                    StartItem(testDefinition.items[itemId], gameController, humanoid);
                }
                else
                {
                    // Reached exactly once, as itemId now equals items.Length and the check above
                    // is false from then on.
                    EndTest();
                }
            }
            if (displayRadar)
            {
                // The radar shows the interactives of the player's current spot every frame while
                // this option is on.
                gameController.GetUIController().radarUI.DisplayInteractives(null, humanoid.GetCurrentSpot().GetRadarInteractives(), false, false);
            }
        }
        base.Loop();
    }

    private void StartItem(TestDefinition.TestDefinitionItem item, GameController gameController, HumanoidMove humanoid)
    {
        UIController uiController = gameController.GetUIController();
        RaycastHit hit;
        // Target and cursor are cleared first, so item types that set neither (WAIT, FOLLOW, UI)
        // leave no spot to click.
        testSpot = null;
        testCursorType = InteractiveCursorType.MOVE;
        startPlace = gameController.GetPlaceController().GetCurrentPlace();
        switch (item.type)
        {
            case TestDefinition.TestDefinitionItemType.INTERACTIVE:
                AbstractInteractive interactive = item.interactive.SearchInteractive();
                testSpot = interactive.GetNewInteractionSpot(humanoid);
                testCursorType = interactive.GetCursorType();
                break;
            case TestDefinition.TestDefinitionItemType.PORTAL:
                testSpot = item.portal.SearchPortal().GetNewSpot(humanoid);
                testCursorType = InteractiveCursorType.PORTAL_OPEN;
                break;
            case TestDefinition.TestDefinitionItemType.MOVE:
                // MOVE walks to an offset from the player's agent position, with the item's flag
                // passed to the walk spot.
                testSpot = new WalkSpot(humanoid.GetAgentPosition() + item.offset, humanoid, item.flag, false);
                break;
            case TestDefinition.TestDefinitionItemType.HIDE:
                // HIDE casts down from 2 units above the offset point onto the decor layer; on a
                // miss there is no spot and the item ends on the usual end checks alone.
                if (Physics.Raycast(humanoid.GetAgentPosition() + item.offset + Vector3.up * 2, Vector3.down, out hit, float.MaxValue, GetDecorsLayer()))
                {
                    testSpot = new WalkSpot(hit.point, hit, humanoid, false);
                }
                break;
            case TestDefinition.TestDefinitionItemType.WAIT:
                // waitTimeLeft is set only here; for other items it is at or below 0 from the
                // previous wait, which the > 0 test ignores.
                waitTimeLeft = item.value;
                break;
            // FOLLOW starts nothing itself: it only waits until the player's spot has become a
            // follow spot.
            case TestDefinition.TestDefinitionItemType.FOLLOW:
                break;
            case TestDefinition.TestDefinitionItemType.UI:
                switch (item.uiItemType)
                {
                    case TestDefinition.TestUiITemType.OPEN_JOURNAL:
                        gameController.GetJournal().OpenJournal(true);
                        break;
                    case TestDefinition.TestUiITemType.CLOSE_JOURNAL:
                        gameController.GetJournal().Close();
                        break;
                    case TestDefinition.TestUiITemType.CLOSE_INVENTORY:
                        gameController.GetInventory().Close();
                        break;
                    case TestDefinition.TestUiITemType.CLOSE_ZOOM:
                        humanoid.GetCurrentSpot().Quit(humanoid);
                        break;
                    case TestDefinition.TestUiITemType.CLOSE_LANGUAGE_POPUP:
                        uiController.languageValidationUI.Hide();
                        break;
                    case TestDefinition.TestUiITemType.TELEPORT:
                        // The player is moved directly to a teleportation spot from the terminal
                        // shown by the terminal UI, without a click.
                        humanoid.ChangeSpot(new TeleportationSpot(humanoid.GetAgentPosition(), item.portal, uiController.GetTerminalUI().GetTerminalInteractive()), false, true, false);
                        break;
                    default:
                        Debug.LogError("Test " + testDefinition.name + " step " + itemId + ": " + item.uiItemType + " is not replayed");
                        break;
                }
                break;
            default:
                Debug.LogError("Test " + testDefinition.name + " step " + itemId + ": " + item.type + " is not replayed");
                break;
        }
    }

    private bool IsItemFinished(GameController gameController, HumanoidMove humanoid)
    {
        // Before the first item there is nothing to wait for, so the first item starts at once.
        if (itemId < 0)
        {
            return true;
        }
        AbstractSpot currentSpot = humanoid.GetCurrentSpot();
        if (testSpot != null)
        {
            // While the player has not taken the target spot, the item is clicked again each frame
            // through Interact, which ends up in SearchNewSpot returning testSpot.
            if (currentSpot != testSpot && !testSpot.IsSameSpot(currentSpot))
            {
                Interact();
                return false;
            }
            // Cleared once reached, so later frames of the same item skip the click step and the
            // base mouse logic is used again.
            testSpot = null;
        }
        // The wait only starts counting after any target spot has been reached.
        if (waitTimeLeft > 0)
        {
            waitTimeLeft -= Time.deltaTime;
            return false;
        }
        // Any item ends only after a screen transition, a cinematic and the current spot's test
        // conditions are all over.
        bool finished = !gameController.GetUIController().cutoffUI.IsOnTransition() && !gameController.GetPlayerController().IsOnCinematic() && currentSpot.IsFinishForTest();
        TestDefinition.TestDefinitionItem item = testDefinition.items[itemId];
        switch (item.type)
        {
            case TestDefinition.TestDefinitionItemType.PORTAL:
                // A PORTAL item also needs the current place to differ from the one at its start.
                return finished && gameController.GetPlaceController().GetCurrentPlace() != startPlace;
            case TestDefinition.TestDefinitionItemType.FOLLOW:
                // The exact type is compared, so a subclass of FollowSpot does not end the item.
                return finished && currentSpot.GetType().Equals(typeof(FollowSpot));
            case TestDefinition.TestDefinitionItemType.UI:
                switch (item.uiItemType)
                {
                    // Journal and inventory items end on the UI state alone, without the
                    // transition, cinematic and spot checks.
                    case TestDefinition.TestUiITemType.OPEN_JOURNAL:
                        return gameController.GetJournal().IsOpened();
                    case TestDefinition.TestUiITemType.CLOSE_JOURNAL:
                        return gameController.GetJournal().IsClosed();
                    case TestDefinition.TestUiITemType.CLOSE_INVENTORY:
                        return gameController.GetInventory().IsClosed();
                }
                return finished;
        }
        return finished;
    }

    private void EndTest()
    {
        // RECORD stores the records as the new reference; CHECK compares them with it under the
        // test's name.
        if (recordMode == TestLauncher.RecordMode.RECORD)
        {
            testDefinition.SaveRecord(records.ToArray());
        }
        else if (recordMode == TestLauncher.RecordMode.CHECK)
        {
            testDefinition.CompareRecord(records.ToArray(), testDefinition.name);
        }
        Debug.Log("Test " + testDefinition.name + " done");
    }

    // The spot of the current item is clicked until the player takes it
    public override AbstractSpot SearchNewSpot(Vector3 defaultPosition, out InteractiveCursorType outCursorType, out OverableInteractive newInteractive, out ItemReceiver newItemReceiver)
    {
        // The base search still runs first, so its pointer and hover states stay current even when
        // its spot is replaced.
        AbstractSpot newSpot = base.SearchNewSpot(defaultPosition, out outCursorType, out newInteractive, out newItemReceiver);
        if (testSpot != null)
        {
            outCursorType = testCursorType;
            return testSpot;
        }
        return newSpot;
    }

    /// <summary>
    /// Tells the caller that the time scale set by this controller is to be kept.
    /// </summary>
    public override bool ForceTimeScale()
    {
        return true;
    }
}
