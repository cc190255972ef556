/*
 * Serializable group of three colors, edited in the Unity inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelColors
{
    public Color psColor;

    public Color ps5Color;

    public Color pnjBackColor;
}
