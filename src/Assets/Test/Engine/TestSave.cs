/*
 * Serialized save data for tests: saved places and journal as strings.
 */
using UnityEngine;

public class TestSave : ScriptableObject
{
    public string placesSaved;
    public string journalSaved;
}
