/*
 * Holds one half page's illustration, slots and extra rune displays.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class JournalHalfPageUI : MonoBehaviour
{
  public Sprite illustration;
  public JournalSlotUI[] pageSlots;
  public JournalLookRune[] additionnalPageRunes;
}
