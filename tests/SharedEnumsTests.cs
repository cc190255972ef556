using System;
using System.Linq;
using System.Reflection;
using Xunit;

public class SharedEnumsTests
{
    private static string[] Table(Type type, string field, object instance = null)
    {
        BindingFlags flags = BindingFlags.NonPublic | (instance == null ? BindingFlags.Static : BindingFlags.Instance);
        return (string[])type.GetField(field, flags).GetValue(instance);
    }

    private static string Normalize(string name)
    {
        return name.Replace("_", "").Replace("-", "").ToUpper();
    }

    private static void AssertFollows(Type enumType, string[] table, string prefix, string suffix)
    {
        Assert.Equal(table.Length, Enum.GetNames(enumType).Length);
        for (int i = 0; i < table.Length; i++)
        {
            string entry = table[i].Substring(prefix.Length, table[i].Length - prefix.Length - suffix.Length);
            Assert.Equal(Normalize(entry), Normalize(Enum.GetName(enumType, i)));
        }
    }

    [Fact]
    public void HumanoidEnumsFollowAnimatorNameTables()
    {
        AssertFollows(typeof(HumanoidAnimatorType), Table(typeof(HumanoidAnimator), "ANIMATION_TYPES"), "", "Animation");
        AssertFollows(typeof(HumanoidActionType), Table(typeof(HumanoidAnimator), "ACTION_TYPES"), "Action", "");
        AssertFollows(typeof(HumanoidTalkType), Table(typeof(HumanoidAnimator), "TALK_TYPES"), "Talk", "");
    }

    [Fact]
    public void AchievementTypeFollowsAchievementNames()
    {
        AssertFollows(typeof(AchievementType), Table(typeof(AbstractPlateform), "ACHIVEMENTS"), "", "");
    }

    [Fact]
    public void AmbianceEnumsFollowSoundTables()
    {
        AmbianceSound ambiance = new AmbianceSound(null, 0f);
        AssertFollows(typeof(AmbianceSoundType), Table(typeof(AmbianceSound), "STATES", ambiance), "", "");
        Assert.Equal(0, (int)MusicLoopType.NONE);
        Assert.True(Enum.GetNames(typeof(MusicLoopType)).Length - 1 <= Table(typeof(AmbianceSound), "MUSICS", ambiance).Length);
    }

    [Fact]
    public void SavedValuesKeepTheirNumbers()
    {
        Assert.Equal(4, (int)RuneStateData.VALIDATED);
        Assert.Equal(RuneStateData.UNKNOWN, RuneStateData.HIDDEN);
        Assert.Equal(RuneStateData.UNKNOWN, RuneStateData.UNDISCOVERED);
        Assert.Equal(14, Enum.GetValues(typeof(I18nType)).Cast<int>().Distinct().Count());
        Assert.Equal(13, (int)I18nType.POLISH);
    }

    [Fact]
    public void LevelsLineUpWithLanguages()
    {
        LevelType[] levels = { LevelType.ABBAYE, LevelType.FORT, LevelType.JARDIN, LevelType.FABRIQUE, LevelType.EXIL };
        LanguageType[] languages = { LanguageType.DEVOTS, LanguageType.GUERRIERS, LanguageType.BARDES, LanguageType.ALCHIMISTES, LanguageType.RECLUS };
        for (int i = 0; i < levels.Length; i++)
        {
            Assert.Equal(i, (int)levels[i]);
            Assert.Equal(i, (int)languages[i]);
        }
    }
}
