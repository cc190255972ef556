public enum SpotType
{
    NONE, WALK, TALK, LOOK, AIM, FOLLOW, TRANSITION
}
