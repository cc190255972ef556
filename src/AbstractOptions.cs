/*
 * Holds the player's audio, radar, resolution, quality and window-mode settings as integers, and
 * leaves persistence, screen effects, EULA and achievement storage to subclasses. A dirty flag
 * controls when settings are written: the setters do not raise it, so callers must call
 * SetNeedSave, and TrySaveOptions then writes once through the subclass's SaveOptions and clears
 * the flag. Audio values are pushed to the sound engine by UpdateVolumes. InitResolutionAndFPS
 * applies the frame-rate lock to the platform before the subclass sets up the resolution.
 */
using UnityEngine;

public abstract class AbstractOptions
{
	protected abstract void SaveOptions(AbstractSaveManager saveManager);
	public abstract void UpdateScreen();
	public abstract int GetSaturation();
	public abstract int GetBrightness();
	public abstract int GetHatching();
	public abstract void SetSaturation(int newSaturation);
	public abstract void SetBrightness(int newBrigthness);
	public abstract void SetHatching(int newHatching);
	public abstract bool IsEulaAccepted(string acccountId);
	public abstract bool IsLock30FPS();
	public abstract void SetLock30FPS(bool newLock30FPS);

	/// <summary>
	/// Widest allowed aspect ratio (width over height); used with HEIGHT_RATE_MAX below to cap the
	/// full-screen resolution.
	/// </summary>
	private const float WIDTH_RATE_MAX = 2.39f;
	private const float HEIGHT_RATE_MAX = 9f/16f;

	/// <summary>
	/// Plain width/height pair copied from a Unity Resolution, keeping only those two values.
	/// Equality compares just height and width.
	/// </summary>
	public class CosResolution : System.IEquatable<CosResolution>
	{
		public CosResolution(Resolution resolution) {
			this.height = resolution.height;
			this.width = resolution.width;
		}

		public bool Equals(CosResolution other) {
			return this.height == other.height && this.width == other.width;
		}

		public int height, width;
	}

	public I18nType i18n;
	protected int vfx;
	protected int music;
	protected int volume;
	protected int radar;
	protected int height, width;
	protected int quality;
	protected int windowMode;
	protected CosResolution[] availableResolutions;
	/// <summary>
	/// Dirty flag read by TrySaveOptions; only Init, SetNeedSave and TrySaveOptions change it.
	/// </summary>
	private bool needSave;

	public const string LANGUAGE_KEY = "COS_LANGUAGE";
	public const string VFX_KEY = "COS_VFX";
	public const string MUSIC_KEY = "COS_MUSIC";
	public const string VOLUME_KEY = "COS_VOLUME";
	public const string RADAR_KEY = "COS_RADAR";
	public const string RESOLUTION_HEIGHT_KEY = "COS_RESOLUTION_HEIGHT";
	public const string RESOLUTION_WIDTH_KEY = "COS_RESOLUTION_WIDTH";
	public const string QUALITY_KEY = "COS_QUALITY";
	public const string WINDOW_MODE_KEY = "COS_WINDOW_MODE";

	public void Init()
	{
		this.needSave = false;
	}

	public void SetNeedSave()
	{
		this.needSave = true;
	}

	/// <summary>
	/// Writes only when SetNeedSave was called since the last attempt, and clears the flag in
	/// either case, so repeated calls write at most once.
	/// </summary>
	public void TrySaveOptions(AbstractSaveManager saveManager)
	{
		if (this.needSave)
		{
			SaveOptions(saveManager);
		}
		this.needSave = false;
	}

	/// <summary>
	/// Each setting is multiplied by 5 before being sent as a global RTPC value, so a setting of 20
	/// gives 100. The vfx value drives the SFX, ambience, voices and UI channels together.
	/// </summary>
	public void UpdateVolumes()
	{
		SoundUtils.SetGlobalRTPCValue("SFX_Volume", this.vfx * 5f);
		SoundUtils.SetGlobalRTPCValue("AMB_Volume", this.vfx * 5f);
		SoundUtils.SetGlobalRTPCValue("VOICES_Volume", this.vfx * 5f);
		SoundUtils.SetGlobalRTPCValue("UI_Volume", this.vfx * 5f);
		SoundUtils.SetGlobalRTPCValue("MUSIC_Volume", this.music * 5f);
		SoundUtils.SetGlobalRTPCValue("MASTER_Volume", this.volume * 5f);
	}

	/// <summary>
	/// Limits width to height × 2.39. For 5120×1440, (int)(1440 × 2.39) = 3441, so the width
	/// becomes 3441; for 3440×1440 it stays 3440.
	/// </summary>
	protected int GetClampedWidth() {
		return Mathf.Min(this.width, (int) (this.height*WIDTH_RATE_MAX));
	}

	/// <summary>
	/// Limits height to width × 9/16, truncated. For 1280×1024 this gives 720, which cuts away the
	/// extra height.
	/// </summary>
	protected int GetClampedHeight() {
		return Mathf.Min(this.height, (int) (this.width*HEIGHT_RATE_MAX));
	}

	/// <summary>
	/// Calls Screen.SetResolution only when the clamped size differs from the current screen, so
	/// repeated calls do not keep resetting full screen.
	/// </summary>
	protected void ClampFullScreenResolution() {
		var clampedWidth = GetClampedWidth();
		var clampedHeight = GetClampedHeight();
		if (Screen.width != clampedWidth || Screen.height != clampedHeight)
		{
			Screen.SetResolution(clampedWidth, clampedHeight, true);
		}
	}

	public CosResolution[] GetAvailableResolutions() {
		return this.availableResolutions;
	}

	public int GetVfx() {
        return this.vfx;
    }

	public int GetMusic() {
        return this.music;
    }

	public int GetVolume() {
        return this.volume;
    }

	public int GetRadar() {
        return this.radar;
    }

	public int GetHeight() {
        return this.height;
    }

	public int GetWidth() {
        return this.width;
    }

	public int GetQuality() {
        return this.quality;
    }

	public int GetWindowMode() {
		return this.windowMode;
	}

	public void SetVfx(int newVfx)
	{
		this.vfx = newVfx;
	}

	public void SetMusic(int newMusic)
	{
		this.music = newMusic;
	}

	public void SetVolume(int newVolume)
	{
		this.volume = newVolume;
	}

	public void SetRadar(int newRadar)
	{
		this.radar = newRadar;
	}

	public void SetHeight(int newHeight)
	{
		this.height = newHeight;
	}

	public void SetWidth(int newWidth)
	{
		this.width = newWidth;
	}

	public void SetQuality(int newQuality)
	{
		this.quality = newQuality;
	}

	public void SetWindowMode(int newWindowMode)
	{
		this.windowMode = newWindowMode;
	}

	public void InitResolutionAndFPS(AbstractPlateform plateform) {
		this.RefreshFPS(plateform);
		this.InitResolution();
	}

	/// <summary>
	/// Lock on requests platform quality level 1, lock off requests level 0. The platform's
	/// SetQualityLevel may replace the requested level.
	/// </summary>
	public void RefreshFPS(AbstractPlateform plateform)
	{
		if (this.IsLock30FPS())
		{
			plateform.SetQualityLevel(1);
		}
		else
		{
			plateform.SetQualityLevel(0);
		}
	}

	protected abstract void InitResolution();
	public abstract string LoadAchivementsInfos(string acccountId);
	public abstract void SaveAchivementsInfos(string acccountId, string achivementsInfos, AbstractSaveManager saveManager);
	public abstract void FlagEulaAccepted(string acccountId, AbstractSaveManager saveManager);

	/// <summary>
	/// A blank or whitespace-only id gives the shared local key. Any other id is appended as is,
	/// without trimming.
	/// </summary>
	protected string GetAchivementsKey(string acccountId) {
		if (acccountId.Trim().Equals("")) {
			return "COS_ACHIEVEMENTS_LOCAL";
		}
		return "COS_ACHIEVEMENTS_" + acccountId;
	}

	protected string GeEulaKey(string acccountId) {
		if (acccountId.Trim().Equals("")) {
			return "COS_EULA_LOCAL";
		}
		return "COS_EULA_" + acccountId;
	}
}
