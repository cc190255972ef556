/// <summary>
/// Sound type ids; BUTTON shares 0 with MANIPULATION, and PICK_ITEM is 1.
/// </summary>
public static class Sound
{
    public enum SoundType
    {
        MANIPULATION, PICK_ITEM, BUTTON = 0
    }
}
