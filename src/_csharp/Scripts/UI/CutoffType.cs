/// <summary>
/// Kinds of cutoff; InteractiveCamera uses ZOOM when entering and UNZOOM when leaving.
/// </summary>
public enum CutoffType
{
    BLINK, ZOOM, UNZOOM
}
