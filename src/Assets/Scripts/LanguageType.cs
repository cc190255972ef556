/// <summary>
/// Language of one side of a terminal; VisiocodeLockUI picks it from a definition's languageA or
/// languageB.
/// </summary>
public enum LanguageType
{
    DEVOTS, GUERRIERS, BARDES, ALCHIMISTES, RECLUS
}
