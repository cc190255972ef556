/// <summary>
/// Identifies a place by level and per-level id, written as the level's int, an underscore and the
/// id: (int) level 2 with id 5 gives "2_5". When parsing, a missing or unparsable part becomes 0.
/// </summary>
public struct PlaceId
{
    private const char SEPARATOR = '_';

    public LevelType level;
    public int id;

    public PlaceId(LevelType newLevel, int newId)
    {
        level = newLevel;
        id = newId;
    }

    public PlaceId(string serializedPlaceId)
    {
        string[] values = serializedPlaceId.Split(SEPARATOR);
        int.TryParse(values[0], out int levelId);
        level = (LevelType) levelId;
        id = 0;
        if(values.Length > 1)
        {
            int.TryParse(values[1], out id);
        }
    }

    public override string ToString()
    {
        return (int) level + SEPARATOR.ToString() + id;
    }
}
