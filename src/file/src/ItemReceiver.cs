/// <summary>
/// Something that can be given an item: OnItem receives it and PlayItemErrorSound returns a yes or
/// no answer about the error sound.
/// </summary>
public interface ItemReceiver
{
    void OnItem(ItemDefinition item);
    bool PlayItemErrorSound();
}
