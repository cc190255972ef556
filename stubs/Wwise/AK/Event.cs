// Stand-in for the Wwise sound engine: records what the game sends, plays nothing; not the real library.
namespace AK.Wwise
{
    public class Event
    {
    }
}
