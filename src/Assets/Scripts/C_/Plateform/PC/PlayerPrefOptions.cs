/*
 * Keeps the PC options in Unity's PlayerPrefs, one int key per option. The constructor reads each
 * value and clamps it to its range, then lists the distinct screen resolutions and applies the
 * volumes. Setters only change fields, and nothing is stored until SaveOptions writes every key
 * and calls PlayerPrefs.Save. Achievements and the EULA flag use keys built from the account id
 * and are saved as soon as they are set.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerPrefOptions : AbstractOptions
{
    public const string LOCK_30_FPS_KEY = "COS_LOCK_30_FPS";

    protected int saturation, brightness, hatching;
    protected bool lock30FPS;

    public PlayerPrefOptions(I18nType defaultLanguage)
    {
        // Stored values are clamped to 0..max rather than rejected: a stored 25 for volume reads
        // as 20, a stored -3 as 0, and the language stays within 0 to 13.
        i18n = (I18nType)LoadOption(LANGUAGE_KEY, (int)defaultLanguage, 13);
        vfx = LoadOption(VFX_KEY, 20, 20);
        music = LoadOption(MUSIC_KEY, 20, 20);
        volume = LoadOption(VOLUME_KEY, 20, 20);
        radar = LoadOption(RADAR_KEY, 0, 2);
        saturation = LoadOption(AndroidOptions.SATURATION_KEY, 20, 20);
        brightness = LoadOption(AndroidOptions.BRIGHTNESS_KEY, 10, 20);
        hatching = LoadOption(AndroidOptions.HATCHING_KEY, 1, 1);
        quality = LoadOption(QUALITY_KEY, 2, 2);
        windowMode = LoadOption(WINDOW_MODE_KEY, 0, 1);
        lock30FPS = LoadOption(LOCK_30_FPS_KEY, 0, 1) == 1;
        // Width and height are not clamped, and they default to the current screen size when never
        // saved.
        height = PlayerPrefs.GetInt(RESOLUTION_HEIGHT_KEY, Screen.height);
        width = PlayerPrefs.GetInt(RESOLUTION_WIDTH_KEY, Screen.width);

        List<CosResolution> resolutions = new List<CosResolution>();
        foreach (Resolution resolution in Screen.resolutions)
        {
            CosResolution cosResolution = new CosResolution(resolution);
            // Contains uses CosResolution's equality, so a resolution equal to one already listed
            // is kept only once, in its first place.
            if (!resolutions.Contains(cosResolution))
                resolutions.Add(cosResolution);
        }
        availableResolutions = resolutions.ToArray();

        UpdateVolumes();
    }

    /// <summary>
    /// A missing key yields defaultValue, which is clamped like any stored value.
    /// </summary>
    private int LoadOption(string optionName, int defaultValue, int maxValue)
    {
        return Mathf.Clamp(PlayerPrefs.GetInt(optionName, defaultValue), 0, maxValue);
    }

    protected override void SaveOptions(AbstractSaveManager saveManager)
    {
        PlayerPrefs.SetInt(LANGUAGE_KEY, (int)i18n);
        PlayerPrefs.SetInt(VFX_KEY, vfx);
        PlayerPrefs.SetInt(MUSIC_KEY, music);
        PlayerPrefs.SetInt(VOLUME_KEY, volume);
        PlayerPrefs.SetInt(RADAR_KEY, radar);
        PlayerPrefs.SetInt(AndroidOptions.SATURATION_KEY, saturation);
        PlayerPrefs.SetInt(AndroidOptions.BRIGHTNESS_KEY, brightness);
        PlayerPrefs.SetInt(AndroidOptions.HATCHING_KEY, hatching);
        PlayerPrefs.SetInt(QUALITY_KEY, quality);
        PlayerPrefs.SetInt(WINDOW_MODE_KEY, windowMode);
        PlayerPrefs.SetInt(LOCK_30_FPS_KEY, lock30FPS ? 1 : 0);
        PlayerPrefs.SetInt(RESOLUTION_HEIGHT_KEY, height);
        PlayerPrefs.SetInt(RESOLUTION_WIDTH_KEY, width);
        PlayerPrefs.Save();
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

    public override bool IsLock30FPS()
    {
        return lock30FPS;
    }

    public override void SetLock30FPS(bool newLock30FPS)
    {
        lock30FPS = newLock30FPS;
    }

    public override string LoadAchivementsInfos(string acccountId)
    {
        return PlayerPrefs.GetString(GetAchivementsKey(acccountId), "");
    }

    public override void SaveAchivementsInfos(string acccountId, string achivementsInfos, AbstractSaveManager saveManager)
    {
        PlayerPrefs.SetString(GetAchivementsKey(acccountId), achivementsInfos);
        PlayerPrefs.Save();
    }

    public override bool IsEulaAccepted(string acccountId)
    {
        // Once clamped, any stored value of 1 or more counts as accepted; 0, a negative value or
        // no key means not accepted.
        return Mathf.Clamp(PlayerPrefs.GetInt(GeEulaKey(acccountId), 0), 0, 1) == 1;
    }

    public override void FlagEulaAccepted(string acccountId, AbstractSaveManager saveManager)
    {
        PlayerPrefs.SetInt(GeEulaKey(acccountId), 1);
        PlayerPrefs.Save();
    }

    protected override void InitResolution()
    {
        // Only applies the current mode and size through UpdateScreen.
        UpdateScreen();
    }

    // windowMode 0: full screen, 1: window
    public override void UpdateScreen()
    {
        // Any windowMode other than 0 runs windowed at the saved width and height; loading already
        // keeps it at 0 or 1.
        if (windowMode == 0)
            ClampFullScreenResolution();
        else
            Screen.SetResolution(width, height, false);
    }
}
