/*
 * Element of a journal page that UIPageBrowser selects by its center.
 */
using UnityEngine;

public interface JournalPageBrowsable
{
    int GetInstanceID();
    Vector3 GetCenter();
    void OnEnter();
}
