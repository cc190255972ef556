/*
 * Stores the game options in one text file, cos_settings.cos, made of key=value lines and written
 * through the supplied save manager. The constructor parses the file into a dictionary and reads
 * each option with a default and an upper bound. SaveOptions rewrites every key in one go.
 * Saturation, brightness and hatching are kept as docked and portable pairs, and each getter and
 * setter picks a member from SwitchPlateform.IsDocked at the moment of the call. EULA acceptance
 * and achievement info live in the same file, so changing either rewrites all options.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class SwitchOptions : AbstractOptions
{
    /// <summary>
    /// These strings are the keys in the file; renaming one makes existing saves fall back to the
    /// default for that option.
    /// </summary>
    public const string SATURATION_DOCKED_KEY = "COS_SATURATION_DOCKED";
    public const string BRIGHTNESS_DOCKED_KEY = "COS_BRIGHTNESS_DOCKED";
    public const string HATCHING_DOCKED_KEY = "COS_HATCHING_DOCKED";
    public const string SATURATION_PORTABLE_KEY = "COS_SATURATION_PORTABLE";
    public const string BRIGHTNESS_PORTABLE_KEY = "COS_BRIGHTNESS_PORTABLE";
    public const string HATCHING_PORTABLE_KEY = "COS_HATCHING_PORTABLE";

    protected int saturationDocked;
    protected int brightnessDocked;
    protected int hatchingDocked;
    protected int saturationPortable;
    protected int brightnessPortable;
    protected int hatchingPortable;
    protected bool eulaAccepted;
    /// <summary>
    /// Achievement string stored under the achievements key, or empty when absent.
    /// </summary>
    protected string achivementsInfos;

    private const string OPTIONS_FILE_NAME = "cos_settings.cos";

    public SwitchOptions(I18nType defaultLanguage, AbstractSaveManager saveManager)
    {
        // A missing or empty file gives a single empty line, no entries and so all defaults.
        string optionSave = saveManager.LoadFile(OPTIONS_FILE_NAME, out bool isCosrrupted);

        string[] optionSaves = optionSave.Split('\n');
        Dictionary<string, string> options = new Dictionary<string, string>();
        foreach(string optionSaveLine in optionSaves)
        {
            // Only the first two '='-separated parts are used, and lines without '=' are skipped.
            // Keys must be unique in the file, because a repeated key makes Dictionary.Add throw.
            string[] optionSaveKeyValue = optionSaveLine.Split('=');
            if(optionSaveKeyValue.Length >= 2)
                options.Add(optionSaveKeyValue[0], optionSaveKeyValue[1]);
        }

        // Language is clamped to 0..13 as an enum index. Vfx, music, volume, saturation and
        // brightness use 0..20, radar uses 0..2, and hatching and the EULA flag use 0..1.
        i18n = (I18nType)LoadOption(LANGUAGE_KEY, (int)defaultLanguage, 13, options);
        vfx = LoadOption(VFX_KEY, 20, 20, options);
        music = LoadOption(MUSIC_KEY, 20, 20, options);
        volume = LoadOption(VOLUME_KEY, 20, 20, options);
        radar = LoadOption(RADAR_KEY, 0, 2, options);
        saturationDocked = LoadOption(SATURATION_DOCKED_KEY, 20, 20, options);
        // Brightness defaults to the middle of its range, 10 of 20, while saturation defaults to
        // its maximum.
        brightnessDocked = LoadOption(BRIGHTNESS_DOCKED_KEY, 10, 20, options);
        hatchingDocked = LoadOption(HATCHING_DOCKED_KEY, 1, 1, options);
        saturationPortable = LoadOption(SATURATION_PORTABLE_KEY, 20, 20, options);
        brightnessPortable = LoadOption(BRIGHTNESS_PORTABLE_KEY, 10, 20, options);
        hatchingPortable = LoadOption(HATCHING_PORTABLE_KEY, 1, 1, options);
        // The EULA and achievements keys are built with an empty account id, so one value is
        // shared whatever account is asked about.
        eulaAccepted = LoadOption(GeEulaKey(""), 0, 1, options) == 1;
        if (!options.TryGetValue(GetAchivementsKey(""), out achivementsInfos))
            achivementsInfos = "";

        availableResolutions = new CosResolution[] { };

        // Runs the volume update once the volume fields are loaded.
        UpdateVolumes();
    }


    /// <summary>
    /// Returns the stored value clamped to 0..maxValue, or defaultValue when the key is absent or
    /// not an integer. For example, with maxValue 20, "35" gives 20, "-4" gives 0 and "abc" gives
    /// the default.
    /// </summary>
    private int LoadOption(string optionName, int defaultValue, int maxValue, Dictionary<string,string> values)
    {
        if(values.TryGetValue(optionName, out string optionValue))
        {
            if (int.TryParse(optionValue, out int optionValueInt))
                return Mathf.Clamp(optionValueInt, 0, maxValue);
            else
                return defaultValue;
        }
        else
        {
            return defaultValue;
        }
    }

    /// <summary>
    /// Rewrites the whole file on every call, one line per option in a fixed order; the language
    /// enum is written as its int so LoadOption can parse it back.
    /// </summary>
    protected override void SaveOptions(AbstractSaveManager saveManager)
    {
        StringBuilder saveBuilder = new StringBuilder();
        BuildOptionSave(LANGUAGE_KEY, (int)i18n, saveBuilder);
        BuildOptionSave(VFX_KEY, vfx, saveBuilder);
        BuildOptionSave(MUSIC_KEY, music, saveBuilder);
        BuildOptionSave(VOLUME_KEY, volume, saveBuilder);
        BuildOptionSave(RADAR_KEY, radar, saveBuilder);
        BuildOptionSave(SATURATION_DOCKED_KEY, saturationDocked, saveBuilder);
        BuildOptionSave(BRIGHTNESS_DOCKED_KEY, brightnessDocked, saveBuilder);
        BuildOptionSave(HATCHING_DOCKED_KEY, hatchingDocked, saveBuilder);
        BuildOptionSave(SATURATION_PORTABLE_KEY, saturationPortable, saveBuilder);
        BuildOptionSave(BRIGHTNESS_PORTABLE_KEY, brightnessPortable, saveBuilder);
        BuildOptionSave(HATCHING_PORTABLE_KEY, hatchingPortable, saveBuilder);
        BuildOptionSave(GeEulaKey(""), eulaAccepted ? 1 : 0, saveBuilder);
        BuildOptionSave(GetAchivementsKey(""), achivementsInfos, saveBuilder);

        saveManager.SaveFile(OPTIONS_FILE_NAME, saveBuilder.ToString());
    }

    /// <summary>
    /// Each entry ends with '\n' to match the split in the constructor.
    /// </summary>
    private void BuildOptionSave(string optionName, object optionValue, StringBuilder saveBuilder)
    {
        saveBuilder.Append(optionName);
        saveBuilder.Append("=");
        saveBuilder.Append(optionValue.ToString());
        saveBuilder.Append("\n");
    }



    /// <summary>
    /// The docked check runs on every call, so the value follows the mode the console is in right
    /// now.
    /// </summary>
    public override int GetSaturation()
    {
        if(SwitchPlateform.IsDocked())
            return saturationDocked;
        else
            return saturationPortable;
    }

    public override int GetBrightness()
    {
        if (SwitchPlateform.IsDocked())
            return brightnessDocked;
        else
            return brightnessPortable;
    }

    public override int GetHatching()
    {
        if (SwitchPlateform.IsDocked())
            return hatchingDocked;
        else
            return hatchingPortable;
    }

    /// <summary>
    /// Frame rate is always locked to 30, and SetLock30FPS ignores its argument.
    /// </summary>
    public override bool IsLock30FPS()
    {
        return true;
    }

    /// <summary>
    /// Writes only the value for the current mode; the other mode keeps its own setting.
    /// </summary>
    public override void SetSaturation(int newSaturation)
    {
        if (SwitchPlateform.IsDocked())
            saturationDocked = newSaturation;
        else
            saturationPortable = newSaturation;
    }

    public override void SetBrightness(int newBrigthness)
    {
        if (SwitchPlateform.IsDocked())
            brightnessDocked = newBrigthness;
        else
            brightnessPortable = newBrigthness;
    }

    public override void SetHatching(int newHatching)
    {
        if (SwitchPlateform.IsDocked())
            hatchingDocked = newHatching;
        else
            hatchingPortable = newHatching;
    }

    public override void SetLock30FPS(bool newLock30FPS)
    {
    }

    public override string LoadAchivementsInfos(string acccountId)
    {
        return achivementsInfos;
    }

    /// <summary>
    /// Saving the achievement info also writes every other option to the file.
    /// </summary>
    public override void SaveAchivementsInfos(string acccountId, string newAchivementsInfos, AbstractSaveManager saveManager)
    {
        achivementsInfos = newAchivementsInfos;
        SaveOptions(saveManager);
    }

    protected override void InitResolution()
    {

    }

    /// <summary>
    /// The account id is ignored because the EULA key is shared.
    /// </summary>
    public override bool IsEulaAccepted(string acccountId)
    {
        return eulaAccepted;
    }

    public override void FlagEulaAccepted(string acccountId, AbstractSaveManager saveManager)
    {
        eulaAccepted = true;
        SaveOptions(saveManager);
    }

    public override void UpdateScreen()
    {
        ClampFullScreenResolution();
    }
}
