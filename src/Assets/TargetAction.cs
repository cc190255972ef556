/*
 * Serializable pair of a character and an integer state, editable in the Unity inspector.
 */
using System;

[Serializable]
public class TargetAction
{
    public PNJ pnj;
    public int state;
}
