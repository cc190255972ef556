/// <summary>
/// Type passed by a speech to its bulles; PNJ is its only value.
/// </summary>
public enum JournalPnjRappelType
{
    PNJ
}
