/// <summary>
/// Kinds of humanoid pick; the only one defined is PULL_PUSH.
/// </summary>
public enum HumanoidPickType
{
    PULL_PUSH
}
