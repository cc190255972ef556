/*
 * Asset wrapping one speech line as a ScriptableObject.
 */
using UnityEngine;

public class Inscription : ScriptableObject
{
    public SpeechLine inscription;
}
