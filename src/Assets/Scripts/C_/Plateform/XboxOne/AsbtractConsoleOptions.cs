/*
 * Keeps console options as key=value lines in one file, cos_settings.cos, read and written through
 * the save manager it is given. The constructor parses the file into a dictionary and loads each
 * option from it, falling back to defaults. SaveOptions rebuilds the whole file from the current
 * fields, so every save rewrites all options. Achievement info is read back and written only when
 * the subclass's CanSaveAchivementInfo allows it, and no resolutions are offered.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public abstract class AsbtractConsoleOptions : AbstractOptions
{
    private const string OPTIONS_FILE_NAME = "cos_settings.cos";

    protected int saturation, brightness, hatching;
    protected bool eulaAccepted;
    protected string achivementsInfos;

    protected abstract bool CanSaveAchivementInfo();

    public AsbtractConsoleOptions(I18nType defaultLanguage, AbstractSaveManager saveManager)
    {
        Dictionary<string, string> options = new Dictionary<string, string>();
        foreach (string optionSaveLine in saveManager.LoadFile(OPTIONS_FILE_NAME, out bool isCorrupted).Split('\n'))
        {
            // Only the text before the first '=' and the text up to the second count, so a=b=c
            // gives b. Lines without '=' are skipped, and a later duplicate key overwrites an
            // earlier one.
            string[] optionSaveKeyValue = optionSaveLine.Split('=');
            if (optionSaveKeyValue.Length >= 2)
                options[optionSaveKeyValue[0]] = optionSaveKeyValue[1];
        }

        i18n = (I18nType)LoadOption(LANGUAGE_KEY, (int)defaultLanguage, 13, options);
        vfx = LoadOption(VFX_KEY, 20, 20, options);
        music = LoadOption(MUSIC_KEY, 20, 20, options);
        volume = LoadOption(VOLUME_KEY, 20, 20, options);
        radar = LoadOption(RADAR_KEY, 0, 2, options);
        saturation = LoadOption(AndroidOptions.SATURATION_KEY, 20, 20, options);
        brightness = LoadOption(AndroidOptions.BRIGHTNESS_KEY, 10, 20, options);
        hatching = LoadOption(AndroidOptions.HATCHING_KEY, 1, 1, options);
        // The EULA flag and achievement info live in this file too, under the keys built with an
        // empty account id.
        eulaAccepted = LoadOption(GeEulaKey(""), 0, 1, options) == 1;
        if (!options.TryGetValue(GetAchivementsKey(""), out achivementsInfos))
            achivementsInfos = "";

        // No resolutions are offered, and UpdateScreen always clamps to the full screen
        // resolution.
        availableResolutions = new CosResolution[0];

        UpdateVolumes();
    }

    /// <summary>
    /// Unlike the PlayerPrefs version, the default is returned unclamped. A present, parsable value
    /// is clamped, so "35" with a max of 20 gives 20 and "abc" gives the default.
    /// </summary>
    private int LoadOption(string optionName, int defaultValue, int maxValue, Dictionary<string, string> values)
    {
        if (values.TryGetValue(optionName, out string optionValue) && int.TryParse(optionValue, out int optionValueInt))
            return Mathf.Clamp(optionValueInt, 0, maxValue);
        return defaultValue;
    }

    protected override void SaveOptions(AbstractSaveManager saveManager)
    {
        StringBuilder saveBuilder = new StringBuilder();
        BuildOptionSave(LANGUAGE_KEY, (int)i18n, saveBuilder);
        BuildOptionSave(VFX_KEY, vfx, saveBuilder);
        BuildOptionSave(MUSIC_KEY, music, saveBuilder);
        BuildOptionSave(VOLUME_KEY, volume, saveBuilder);
        BuildOptionSave(RADAR_KEY, radar, saveBuilder);
        BuildOptionSave(AndroidOptions.SATURATION_KEY, saturation, saveBuilder);
        BuildOptionSave(AndroidOptions.BRIGHTNESS_KEY, brightness, saveBuilder);
        BuildOptionSave(AndroidOptions.HATCHING_KEY, hatching, saveBuilder);
        BuildOptionSave(GeEulaKey(""), eulaAccepted ? 1 : 0, saveBuilder);
        // When the subclass disallows it, achievement info is left out of the file, so the next
        // load finds no key and reads it as empty.
        if (CanSaveAchivementInfo())
            BuildOptionSave(GetAchivementsKey(""), achivementsInfos, saveBuilder);

        saveManager.SaveFile(OPTIONS_FILE_NAME, saveBuilder.ToString());
    }

    private void BuildOptionSave(string optionName, object optionValue, StringBuilder saveBuilder)
    {
        // Writes optionName=value and a newline; Append(object) takes the value's string form, so
        // ints and strings share this one method.
        saveBuilder.Append(optionName).Append("=").Append(optionValue).Append("\n");
    }

    public override int GetSaturation()
    {
        return saturation;
    }

    public override int GetBrightness()
    {
        return brightness;
    }

    public override int GetHatching()
    {
        return hatching;
    }

    public override void SetSaturation(int newSaturation)
    {
        saturation = newSaturation;
    }

    public override void SetBrightness(int newBrigthness)
    {
        brightness = newBrigthness;
    }

    public override void SetHatching(int newHatching)
    {
        hatching = newHatching;
    }

    /// <summary>
    /// Setting the 30 FPS lock has no effect here.
    /// </summary>
    public override void SetLock30FPS(bool newLock30FPS)
    {
    }

    public override string LoadAchivementsInfos(string acccountId)
    {
        return CanSaveAchivementInfo() ? achivementsInfos : "";
    }

    public override void SaveAchivementsInfos(string acccountId, string newAchivementsInfos, AbstractSaveManager saveManager)
    {
        // Storing achievements rewrites the whole options file with every current value, not only
        // this one; when disallowed, the call does nothing.
        if (CanSaveAchivementInfo())
        {
            achivementsInfos = newAchivementsInfos;
            SaveOptions(saveManager);
        }
    }

    public override void UpdateScreen()
    {
        ClampFullScreenResolution();
    }
}
