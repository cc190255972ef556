/// <summary>
/// Spot categories; WALK shares value 0 with NONE, so they compare equal.
/// </summary>
public enum SpotType
{
    NONE, WALK = NONE, TALK, LOOK, AIM, FOLLOW, TRANSITION
}
