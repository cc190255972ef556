// Stand-in for Unity's SystemLanguage (engine): not the real library.
namespace UnityEngine
{
    public enum SystemLanguage
    {
        Czech = 7,
        English = 10,
        French = 14,
        German = 15,
        Italian = 21,
        Japanese = 22,
        Korean = 23,
        Polish = 27,
        Portuguese = 28,
        Russian = 30,
        Spanish = 34,
        ChineseSimplified = 40,
        ChineseTraditional = 41
    }
}
