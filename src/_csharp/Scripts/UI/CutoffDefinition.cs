/// <summary>
/// Contract of what drives a cutoff: a delay before switching, a camera switch, a target place, and
/// an end notice.
/// </summary>
public interface CutoffDefinition
{
    float GetTransitionDelay();
    bool SwitchCamera();
    PlaceId GetTargetPlaceId();
    void OnCutoffEnd();
}
