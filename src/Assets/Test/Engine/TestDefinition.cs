/*
 * Serialized definition of an automated play test: a start portal, a save to load, a time-scale
 * cap and an ordered list of steps, plus stored state snapshots, one expected per step. Record
 * takes a snapshot of the current place, SaveRecord stores a full run of snapshots, and
 * CompareRecord checks a new run against the stored one step by step, logging each difference as
 * an error. Snapshots hold place-level flags and, per element kind, a name, an integer state and a
 * boolean flag in the order the place holds them.
 */
using System;
using UnityEngine;

public class TestDefinition : ScriptableObject
{
    /// <summary>
    /// Kind of a test step, stored in TestDefinitionItem.type.
    /// </summary>
    public enum TestDefinitionItemType
    {
        INTERACTIVE,
        PORTAL,
        MOVE,
        UI,
        INSTRUCTIONS,
        ITEM,
        RELOAD,
        WAIT,
        FOLLOW,
        CONDITION,
        RANDOM,
        HIDE,
        PUZZLE
    }
    /// <summary>
    /// UI action values, stored in a step's uiItemType.
    /// </summary>
    public enum TestUiITemType
    {
        CLOSE_JOURNAL,
        CLOSE_ZOOM,
        CLOSE_INVENTORY,
        SOLVE_VISIOCOM,
        TERMINAL_TRAVEL_SCREEN,
        TERMINAL_LINK_SCREEN,
        TELEPORT,
        SOLVE_LINK,
        SOLVE_PAGE,
        OPEN_JOURNAL,
        CLOSE_LANGUAGE_POPUP
    }
    /// <summary>
    /// One step of a test; it holds a flat set of fields shared by every step kind instead of
    /// per-kind subclasses, so a whole test stays editable as one serialized array. subTest lets a
    /// step refer to another TestDefinition.
    /// </summary>
    [Serializable]
    public class TestDefinitionItem
    {
        public TestDefinitionItemType type;
        public AbstractInteractiveLoader interactive;
        public PortalLoader portal;
        public Vector3 offset;
        public bool flag;
        public float value;
        public int valueInt;
        public TestUiITemType uiItemType;
        public TestDefinition subTest;
        public ItemType item;
        public TestSave testSave;
        public AbstractInteractiveState.OperadedOperator op;
        public bool flag2;
        public LanguageType languageType;
    }

    /// <summary>
    /// Snapshot of the game at one step: the current scene, cover mode, player animation and head
    /// display, and a state record for each operated, interactive, portal and puzzle of the place.
    /// </summary>
    [Serializable]
    public class TestRecord
    {
        /// <summary>
        /// Name, integer state and flag of one element; a null element records as Invalid with
        /// state -1 and flag false, so a missing element still takes up its slot and shows up in
        /// comparison.
        /// </summary>
        [Serializable]
        public class StateRecord
        {
            public StateRecord(AbstractOperated operated)
            {
                if (operated == null)
                {
                    name = "Invalid";
                    state = -1;
                    flag = false;
                }
                else
                {
                    name = operated.name;
                    state = operated.GetState();
                    flag = false;
                }
            }

            public StateRecord(AbstractStatefullInteractive interactive)
            {
                if (interactive == null)
                {
                    name = "Invalid";
                    state = -1;
                    flag = false;
                }
                else
                {
                    name = interactive.name;
                    state = interactive.GetState();
                    // Among the kinds that have a state, only interactives fill the flag from
                    // their own data; operateds and puzzles always record false.
                    flag = interactive.CanBeUsedByPlayer();
                }
            }

            public StateRecord(Portal portal)
            {
                if (portal == null)
                {
                    name = "Invalid";
                    state = -1;
                    flag = false;
                }
                else
                {
                    name = portal.name;
                    // Portals have no state and always record -1; their flag holds whether they
                    // are open.
                    state = -1;
                    flag = portal.IsOpen();
                }
            }

            public StateRecord(AbstractPuzzle puzzle)
            {
                if (puzzle == null)
                {
                    name = "Invalid";
                    state = -1;
                    flag = false;
                }
                else
                {
                    name = puzzle.name;
                    state = puzzle.GetState();
                    flag = false;
                }
            }

            public string name;
            public int state;
            public bool flag;
        }

        public string placeName;
        public bool isCover;
        public HumanoidAnimatorType playerAnimatorType;
        public bool playerHeadDisplayed;
        public StateRecord[] operatedsRecords;
        public StateRecord[] interactivesRecords;
        public StateRecord[] portalsRecords;
        public StateRecord[] puzzlesRecords;
    }

    public PortalLoader startPortal;
    public TestSave save;
    public float timeScaleMax;
    public TestDefinitionItem[] items;
    /// <summary>
    /// Stored snapshots of a reference run; HasValidRecord expects one per step.
    /// </summary>
    public TestRecord[] testRecord;
    /// <summary>
    /// Local time of the last SaveRecord, as day-month-year hour:minute.
    /// </summary>
    public string recordDate;

    public bool HasRecord()
    {
        return testRecord != null && testRecord.Length > 0;
    }

    public bool HasValidRecord()
    {
        // For example, 5 items with 5 records pass only if none of the records is null and each
        // has an interactivesRecords array; 4 records for 5 items fail. Only interactivesRecords
        // is checked among the four arrays.
        if (HasRecord() && testRecord.Length == items.Length)
        {
            for (int i = 0; i < testRecord.Length; i++)
            {
                if (testRecord[i] == null || testRecord[i].interactivesRecords == null)
                {
                    return false;
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Static so it can snapshot whatever place is current without a TestDefinition instance; each
    /// array is sized to and filled in the order of the place's values arrays, which
    /// CompareRecordStates relies on when pairing entries by index.
    /// </summary>
    public static TestRecord Record()
    {
        TestRecord record = new TestRecord();
        GameController gameController = GameController.GetInstance();
        Place place = gameController.GetPlaceController().GetCurrentPlace();
        // The place is identified by its scene name.
        record.placeName = place.gameObject.scene.name;
        record.isCover = gameController.IsOnCoverZone();
        record.playerAnimatorType = place.GetPlayerSpecificAnimation();
        record.playerHeadDisplayed = place.DisplayPlayerHead();
        record.operatedsRecords = new TestRecord.StateRecord[place.allOperateds.values.Length];
        for (int i = 0; i < record.operatedsRecords.Length; i++)
        {
            record.operatedsRecords[i] = new TestRecord.StateRecord(place.allOperateds.values[i]);
        }
        record.interactivesRecords = new TestRecord.StateRecord[place.allInteractives.values.Length];
        for (int i = 0; i < record.interactivesRecords.Length; i++)
        {
            record.interactivesRecords[i] = new TestRecord.StateRecord(place.allInteractives.values[i]);
        }
        record.portalsRecords = new TestRecord.StateRecord[place.portals.values.Length];
        for (int i = 0; i < record.portalsRecords.Length; i++)
        {
            record.portalsRecords[i] = new TestRecord.StateRecord(place.portals.values[i]);
        }
        record.puzzlesRecords = new TestRecord.StateRecord[place.puzzles.values.Length];
        for (int i = 0; i < record.puzzlesRecords.Length; i++)
        {
            record.puzzlesRecords[i] = new TestRecord.StateRecord(place.puzzles.values[i]);
        }
        return record;
    }

    public void CompareRecord(TestRecord[] newTestRecord, string testName)
    {
        if (HasValidRecord())
        {
            // Walks the new run and pairs each step with the stored record at the same index; all
            // differences are logged, and a failing check does not stop the later ones.
            for (int i = 0; i < newTestRecord.Length; i++)
            {
                TestRecord oldRecord = testRecord[i];
                TestRecord newRecord = newTestRecord[i];
                // A stored record with no place name always counts as a mismatch.
                if (oldRecord.placeName == null || !oldRecord.placeName.Equals(newRecord.placeName))
                {
                    PrintError(newRecord.placeName, testName, i, "Invalid Place - Value: " + oldRecord.placeName + " Expected: " + newRecord.placeName);
                }
                if (oldRecord.isCover != newRecord.isCover)
                {
                    PrintError(newRecord.placeName, testName, i, "Invalid Cover Mode - Value: " + oldRecord.isCover + " Expected: " + newRecord.isCover);
                }
                if (oldRecord.playerAnimatorType != newRecord.playerAnimatorType)
                {
                    PrintError(newRecord.placeName, testName, i, "Invalid Player Animator Type - Value: " + oldRecord.playerAnimatorType + " Expected: " + newRecord.playerAnimatorType);
                }
                if (oldRecord.playerHeadDisplayed != newRecord.playerHeadDisplayed)
                {
                    PrintError(newRecord.placeName, testName, i, "Invalid Player Head Displayed - Value: " + oldRecord.playerHeadDisplayed + " Expected: " + newRecord.playerHeadDisplayed);
                }
                CompareRecordStates(newRecord.placeName, testName, i, oldRecord.operatedsRecords, newRecord.operatedsRecords, "Operated");
                CompareRecordStates(newRecord.placeName, testName, i, oldRecord.interactivesRecords, newRecord.interactivesRecords, "Interactive");
                CompareRecordStates(newRecord.placeName, testName, i, oldRecord.portalsRecords, newRecord.portalsRecords, "Portal");
                CompareRecordStates(newRecord.placeName, testName, i, oldRecord.puzzlesRecords, newRecord.puzzlesRecords, "Puzzle");
            }
        }
        else
        {
            // Without a valid stored run nothing is compared; one error is logged instead.
            Debug.LogError("No Valid Record on test " + testName);
        }
    }

    private void CompareRecordStates(string placeName, string testName, int step, TestRecord.StateRecord[] oldRecordStates, TestRecord.StateRecord[] newRecordStates, string elementName)
    {
        // Entries are paired by index up to the shorter array; with 3 old and 5 new, indices 0 to
        // 2 are compared and 3 and 4 are reported as added. A name mismatch is logged but state
        // and flag of that pair are still compared.
        for (int index = 0; index < Mathf.Min(oldRecordStates.Length, newRecordStates.Length); index++)
        {
            if (oldRecordStates[index].name != newRecordStates[index].name)
            {
                PrintError(placeName, testName, step, elementName + " " + oldRecordStates[index].name + " become " + newRecordStates[index].name);
            }
            if (oldRecordStates[index].state != newRecordStates[index].state)
            {
                PrintError(placeName, testName, step, "Invalid " + elementName + " State " + newRecordStates[index].name + " - Value: " + newRecordStates[index].state + " Expected: " + oldRecordStates[index].state);
            }
            if (oldRecordStates[index].flag != newRecordStates[index].flag)
            {
                PrintError(placeName, testName, step, "Invalid " + elementName + " Flag " + newRecordStates[index].name + " - Value: " + newRecordStates[index].flag + " Expected: " + oldRecordStates[index].flag);
            }
        }
        for (int index = oldRecordStates.Length; index < newRecordStates.Length; index++)
        {
            PrintError(placeName, testName, step, elementName + " " + newRecordStates[index].name + " has been added");
        }
        // Only one of these two loops can run, since they need opposite length orders.
        for (int index = newRecordStates.Length; index < oldRecordStates.Length; index++)
        {
            PrintError(placeName, testName, step, elementName + " " + oldRecordStates[index].name + " has been removed");
        }
    }

    void PrintError(string placeName, string testName, int step, string message)
    {
        // Every comparison message goes to the Unity error log with step index, test name and
        // place.
        Debug.LogError("Error on step " + step + " of test " + testName + " in place " + placeName + ": " + message);
    }

    public void SaveRecord(TestRecord[] newTestRecords)
    {
        // Replaces the whole stored run rather than merging, and stamps the save time.
        testRecord = newTestRecords;
        recordDate = DateTime.Now.ToString("dd-MM-yyyy HH:mm");
    }
}
