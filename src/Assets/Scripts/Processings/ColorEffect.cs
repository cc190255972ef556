/*
 * Color effect holding the skybox settings copied from the current place, plus a terminal flag.
 */
using UnityEngine;

public class ColorEffect : BaseEffect
{
    public Vector2 skyboxOffset;
    public Vector2 skyboxScale;
    public Texture skyboxTexture;

    private bool terminal;

    public bool IsTerminal()
    {
        return terminal;
    }

    public void SetTerminal(bool newTerminal)
    {
        terminal = newTerminal;
    }
}
