public enum MusicLoopType
{
    NONE, JARDIN_THEATRE
}
