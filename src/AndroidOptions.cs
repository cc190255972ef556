/*
 * Mobile settings backend that reads and writes every option, the EULA flag and achievement string
 * in Unity PlayerPrefs. The constructor loads each stored value clamped to its own range, starts
 * with an empty resolution list, takes the current screen size and applies volumes. Achievement
 * and EULA writes call PlayerPrefs.Save straight away. The frame-rate lock is fixed on. The
 * save-manager arguments are ignored.
 */
using UnityEngine;

public class AndroidOptions : AbstractOptions
{
	/// <summary>
	/// Only sets PlayerPrefs values; unlike the achievement and EULA writers it does not call
	/// PlayerPrefs.Save here.
	/// </summary>
	protected override void SaveOptions(AbstractSaveManager saveManager)
	{
		PlayerPrefs.SetInt(AbstractOptions.LANGUAGE_KEY, (int)this.i18n);
        PlayerPrefs.SetInt(AbstractOptions.VFX_KEY, this.vfx);
        PlayerPrefs.SetInt(AbstractOptions.MUSIC_KEY, this.music);
        PlayerPrefs.SetInt(AbstractOptions.VOLUME_KEY, this.volume);
		PlayerPrefs.SetInt(AbstractOptions.RADAR_KEY, this.radar);
		PlayerPrefs.SetInt(AndroidOptions.SATURATION_KEY, this.saturation);
		PlayerPrefs.SetInt(AndroidOptions.BRIGHTNESS_KEY, this.brightness);
		PlayerPrefs.SetInt(AndroidOptions.HATCHING_KEY, this.hatching);
	}

	public override int GetSaturation()
	{
		return this.saturation;
	}

	public override int GetBrightness()
	{
		return this.brightness;
	}

	public override int GetHatching()
	{
		return this.hatching;
	}

	/// <summary>
	/// Always locked, and SetLock30FPS below ignores its argument, so the setting cannot change.
	/// </summary>
	public override bool IsLock30FPS()
	{
		return true;
	}

	public override void SetSaturation(int newSaturation)
	{
		this.saturation = newSaturation;
	}

	public override void SetBrightness(int newBrigthness)
	{
		this.brightness = newBrigthness;
	}

	public override void SetHatching(int newHatching)
	{
		this.hatching = newHatching;
	}

	public override void SetLock30FPS(bool newLock30FPS)
	{
	}

	public override string LoadAchivementsInfos(string acccountId){
		// Returns an empty string when nothing is stored, which
		// AbstractPlateform.LoadAllAchievements reads as all locked.
		return PlayerPrefs.GetString(this.GetAchivementsKey(acccountId), "");
	}
	public override void SaveAchivementsInfos(string acccountId, string achivementsInfos, AbstractSaveManager saveManager){
		PlayerPrefs.SetString(this.GetAchivementsKey(acccountId), achivementsInfos);
		PlayerPrefs.Save();
	}

	public AndroidOptions(I18nType defaultLanguage)
	{
        // Each value is clamped to 0 through its maximum, e.g. a stored volume of 25 loads as 20
        // and -3 as 0; language accepts enum indexes 0 to 13.
        this.i18n = (I18nType) this.LoadOption(AbstractOptions.LANGUAGE_KEY, (int)defaultLanguage, 13);
        this.vfx = this.LoadOption(AbstractOptions.VFX_KEY, 20, 20);
        this.music = this.LoadOption(AbstractOptions.MUSIC_KEY, 20, 20);
        this.volume = this.LoadOption(AbstractOptions.VOLUME_KEY, 20, 20);
        this.radar = this.LoadOption(AbstractOptions.RADAR_KEY, 0, 2);
		this.saturation = this.LoadOption(AndroidOptions.SATURATION_KEY, 20, 20);
		this.brightness = this.LoadOption(AndroidOptions.BRIGHTNESS_KEY, 10, 20);
		this.hatching = this.LoadOption(AndroidOptions.HATCHING_KEY, 1, 1);
		// No resolution choices on this platform; InitResolution is empty and the size comes from
		// the screen.
		this.availableResolutions = new CosResolution[0];

        this.height = Screen.height;
        this.width = Screen.width;
        this.UpdateVolumes();
	}

	protected override void InitResolution() {
	}

	public override bool IsEulaAccepted(string acccountId) {
		// Clamping means any stored value of 1 or more counts as accepted and any negative value
		// as not accepted.
		return Mathf.Clamp(PlayerPrefs.GetInt(GeEulaKey(acccountId), 0), 0, 1) == 1;
	}

	public override void FlagEulaAccepted(string acccountId, AbstractSaveManager saveManager) {
		PlayerPrefs.SetInt(GeEulaKey(acccountId), 1);
		PlayerPrefs.Save();
	}

	public override void UpdateScreen()
	{
		this.ClampFullScreenResolution();
	}

	private int LoadOption(string optionName, int defaultValue, int maxValue) {
        return Mathf.Clamp(PlayerPrefs.GetInt(optionName, defaultValue), 0, maxValue);
    }

	public const string SATURATION_KEY = "COS_SATURATION";
	public const string BRIGHTNESS_KEY = "COS_BRIGHTNESS";
	public const string HATCHING_KEY = "COS_HATCHING";
	protected int saturation, brightness, hatching;
}
