/*
 * Android implementation of the platform layer, built mostly of fixed answers: touch input, no
 * quitting or controller switching, low quality, no async place loading, not a demo. Init creates
 * AndroidOptions seeded with a language chosen from the device's system language. Achievements
 * have no SDK side, so unlocks are only stored locally through the options object. UI elements for
 * account info and handheld modes are hidden.
 */
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class AndroidPlateform : AbstractPlateform
{
	protected override void Init() {
		// Must run before anything reads options; GetCurrentPlateform calls Init right after
		// creating the component.
		this.options = new AndroidOptions(this.GetDefaultLanguage());
	}

	public override string GetAccountName() {
		return "";
	}

	/// <summary>
	/// Returning false means LoadAllAchievements does not re-save after loading from PlayerPrefs.
	/// </summary>
	protected override bool LoadAllAchievementsInSdk() {
		return false;
	}

	protected override AbstractSaveManager GetDefaultSaveManager() {
		return new PCSaveManager("");
	}

	public override InputsController CreateInputController(Cursors cursors, Camera mainCamera) {
		// Input comes from touch; the false flag is passed through unchanged to TouchController.
		return new TouchController(cursors, mainCamera, false);
	}

	public override InputsController.ControllerType GetControllerType(Player player, Place currentPlace) {
		return InputsController.ControllerType.MOUSE;
	}

	public override QualityController.QualityMode GetQualityMode() {
		return QualityController.QualityMode.LOW;
	}

	public override void Clear() {
	}
	
	public override bool OpenVirtualKeyboard(RuneData runeData) {
		return false;
	}

	public override I18nType GetDefaultLanguage()
	{
		// Maps supported system languages to game languages; any other language, including
		// unlisted Chinese variants, falls back to English.
		switch (Application.systemLanguage)
		{
			case SystemLanguage.French:
				return I18nType.FRENCH;
			case SystemLanguage.Spanish:
				return I18nType.SPANISH_EUROPEAN;
			case SystemLanguage.Portuguese:
				return I18nType.PORTUGUESE;
			case SystemLanguage.German:
				return I18nType.GERMAN;
			case SystemLanguage.Italian:
				return I18nType.ITALIAN;
			case SystemLanguage.ChineseSimplified:
				return I18nType.CHINESE_SIMPLIFIED;
			case SystemLanguage.ChineseTraditional:
				return I18nType.CHINESE_TRADITIONAL;
			case SystemLanguage.Japanese:
				return I18nType.JAPANESE;
			case SystemLanguage.Korean:
				return I18nType.KOREAN;
			case SystemLanguage.Russian:
				return I18nType.RUSSIAN;
			case SystemLanguage.Czech:
				return I18nType.CZESH;
			case SystemLanguage.Polish:
				return I18nType.POLISH;
			default:
				return I18nType.ENGLISH;
		}
	}

	public override bool CanQuitApplication() {
		return false;
	}

	public override bool CanSwitchControllerType() {
		return false;
	}

	/// <summary>
	/// No platform achievement service; UnlockAchievement still updates the cache and saves it
	/// locally.
	/// </summary>
	protected override void UnlockAchievementInSDK(AchievementType achievementType) {
	}

	public override bool NeedForcePause() {
		return false;
	}

	public override AbstractOptions GetOptions()
	{
		return this.options;
	}

	public override bool ReduceHatching() {
		return true;
	}

	public override bool HasTouch()
	{
		return true;
	}

	public override bool HasOptionVideo()
	{
		return false;
	}

	public override bool CanLoadPlaceAsync() {
		return false;
	}

	public override int GetControllerImageId(Player player)
	{
		return 0;
	}

	/// <summary>
	/// None of the three mode images apply here, so all are hidden.
	/// </summary>
	public override void UpdateImageOptionsSwitchPitcos(Image handheld, Image tabletopImg, Image docked)
	{
		handheld.gameObject.SetActive(false);
		tabletopImg.gameObject.SetActive(false);
		docked.gameObject.SetActive(false);
	}

	public override bool CanLaunchGame() {
		return true;
	}

	public override void Loop() {
	}

	public override bool NeedReloadAllOnBackTitle()
	{
		return false;
	}

	public override void OnSplashScreenEnd()
	{
	}

	public override bool IsOnVirtualKeyboard()
	{
		return false;
	}

	public override void OpenWebUrl(string url) {
		Application.OpenURL(url);
	}

	public override QualityController.GenerationLevel GetGenerationLevel()
	{
		return QualityController.GenerationLevel.GEN8_LOW;
	}

	public override void ResetVirtualKeyboard() {
	}
	
	public override void SetCursorVisibility(bool newVisibility) {
	}

	public override I18nPlateformType GetI18nPlateformType()
	{
		return I18nPlateformType.PC;
	}

	public override bool IsLoggedOnSplashScreen()
	{
		return true;
	}

	public override bool UseGenericPadForUnpluggedUI()
	{
		return true;
	}

	/// <summary>
	/// No account to show, so both the name and the picture are hidden.
	/// </summary>
	public override void DisplayAccountInfo(Text accountName, RawImage accountImage)
	{
		accountName.gameObject.SetActive(false);
		accountImage.gameObject.SetActive(false);
	}

	public override void SetQualityLevel(int qualityLevel)
	{
		QualitySettings.SetQualityLevel(qualityLevel);
	}

	public override bool CanRetryUnlockAchievements()
	{
		return true;
	}

	/// <summary>
	/// Always false, so achievement loading, unlocking and saving run, and GetDemoNbRunes returns
	/// -1.
	/// </summary>
	public override bool IsDemo()
	{
		return false;
	}
	public override void GetFullVersion()
	{
	}
}
