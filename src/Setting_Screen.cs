/*
 * Runs the settings screen. Its toggles mirror per-child values read from MultiUserController,
 * where 0 means on, plus one global PlayerPrefs flag where 1 means on. The isEnableToClick flag is
 * cleared while toggles are set from code, so the onValueChanged events raised by Toggle.isOn do
 * not write the values back. Button handlers check InputController.canInput, lock input, play a
 * click sound and run the real action a moment later through Invoke by method name. Two option
 * groups, level repetition and balloon speed, keep one "Option_N" child selected each, and N is
 * stored as the child value.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Setting_Screen : MonoBehaviour {
    public static Setting_Screen instance;
    [SerializeField] Toggle toggle_Music, toggle_Sound, toggle_MoreApps, toggle_ShowCategory, toggle_IsShowNextButton,
                            toggle_CharacterIntro, toggle_FireworkVibration;
    [SerializeField] GameObject addChild;
    /// <summary>
    /// Guards the toggle callbacks. It is false while OnSetDefaultSettings or
    /// OnSetSoundsEnableAndDisable set isOn, so programmatic changes are ignored.
    /// </summary>
    bool isEnableToClick;
    /// <summary>
    /// Name of the share button last pressed, stored by onShareClick and read by onShare half a
    /// second later.
    /// </summary>
    string SocialShare = string.Empty;

    #region PrvateVariables
    /// <summary>
    /// Currently selected option objects. They are null until OnSetDefaultSettings first runs;
    /// after that each always points at the option shown as selected.
    /// </summary>
    GameObject clickLevelOption;
    GameObject clickSpeedOption;
    [SerializeField] GameObject levelOption;
    [SerializeField] GameObject SpeedOption;
    [SerializeField] Animator RateUsHand;
    #endregion
    void Awake() {
        if (instance == null)   //For Object Referencing
            instance = this;
        // Runs on every Awake, so each time the screen is created the counter goes up by one.
        CountLaunchOfSettingscreen();
    }

    void Start() {
        ShowNativeReviewPopup();
        OnSetDefaultSettings();
        onRateUsThumbs();
       
       // The rate-us hint hand shows only if it was never dismissed in onReviewClick and the help
       // launch count is odd, e.g. on the 1st, 3rd and 5th launches.
       if(PlayerPrefs.GetInt("IsRateUsHandShow",0)==0 && Singleton<IntialHelpController>.Instance.LaunchCountForInitalHelp %2 != 0)
        {
            RateUsHand.transform.parent.gameObject.SetActive(true);
            Invoke("onShowRateUsHandAnim", 1f);
        }
        else
        {
            RateUsHand.transform.parent.gameObject.SetActive(false);
        }
    }
    void onShowRateUsHandAnim()
    {
        RateUsHand.SetTrigger("ClickHintReview");
    }
    void onRateUsThumbs()
    {
        // Rocks the rate-us image to -5 degrees over 2 s and back, looping forever with linear
        // easing.
        transform.Find("Rate-US-Button/backGround/Rate-Us-image").DORotate(new Vector3(0f, 0f, -5f),2f).SetLoops(-1,LoopType.Yoyo).SetEase(Ease.Linear);
    }

    void OnEnable() {
        // Re-reads every toggle and option when the active child changes, and stops listening in
        // OnDisable.
        MultiUserController.onCurrentChildChange += this.OnSetDefaultSettings;

        Singleton<AudioManager>.Instance.OnSoundStatusChangedEvent += OnSetSoundsEnableAndDisable;
    }

    void OnDisable() {
        MultiUserController.onCurrentChildChange -= this.OnSetDefaultSettings;
        Singleton<AudioManager>.Instance.OnSoundStatusChangedEvent -= OnSetSoundsEnableAndDisable;
    }

    /// <summary>
    /// Per-child values of 0 turn toggles on, e.g. isMusicEnabled 0 sets the music toggle on. The
    /// character intro flag is global and uses 1 for on.
    /// </summary>
    void OnSetDefaultSettings() {
        isEnableToClick = false;
        toggle_Music.isOn = (Singleton<MultiUserController>.Instance.GetCurrentChildValueInt("isMusicEnabled") == 0 ? true : false);
        toggle_Sound.isOn = (Singleton<MultiUserController>.Instance.GetCurrentChildValueInt("isSoundEnabled") == 0 ? true : false);
        toggle_MoreApps.isOn = (Singleton<MultiUserController>.Instance.GetCurrentChildValueInt("isMoreApps") == 0 ? true : false);
        toggle_CharacterIntro.isOn = PlayerPrefs.GetInt("IsShowCharIntroOnLaunch", 1) == 1 ? true : false;
        toggle_FireworkVibration.isOn = Singleton<MultiUserController>.Instance.GetCurrentChildValueInt("isFireworkVibration") == 0 ? true : false;
        toggle_ShowCategory.isOn = Singleton<MultiUserController>.Instance.GetCurrentChildValueInt("isShowCategoryPopup") == 0 ? true : false;
        toggle_IsShowNextButton.isOn = Singleton<MultiUserController>.Instance.GetCurrentChildValueInt("isShowNextButton") == 0 ? true : false;

        // Once a user has been added, the "new" badge is replaced by the active child's name in
        // parentheses.
        if(PlayerPrefs.GetInt("IsFirstTimeUserAdd", 0) == 1)
        {

            addChild.transform.Find("Img-New").gameObject.SetActive(false);
            addChild.transform.Find("txt_UserName").gameObject.SetActive(true);
            addChild.transform.Find("txt_UserName").GetComponent<Text>().text = "( "+Singleton<MultiUserController>.Instance.CurrentActiveChildName+" )";
        }
        if(PlayerPrefs.GetInt("DoesAddBtnClickedOnce", 0) == 1)
        {
            addChild.transform.Find("Txt-ADD").gameObject.SetActive(false);
        }
        int optionNum = Singleton<MultiUserController>.Instance.GetCurrentChildValueInt("RepeatationNumber");
        // Clears the previous selection before marking the new one. On the first run there is
        // none, so Option_2 is cleared instead.
        if (clickLevelOption == null)
            EnableDisableOptions(levelOption.transform.Find("Option_2").gameObject, false);
        else
            EnableDisableOptions(clickLevelOption, false);

        // RepeatationNumber 3 selects the child "Option_3". A stored number with no matching child
        // makes Find return null, and .gameObject then throws.
        clickLevelOption = levelOption.transform.Find("Option_" + optionNum).gameObject;
        EnableDisableOptions(clickLevelOption, true);

        optionNum = Singleton<MultiUserController>.Instance.GetCurrentChildValueInt("BalloonModeSpeed");
        if (clickSpeedOption == null)
            EnableDisableOptions(SpeedOption.transform.Find("Option_2").gameObject, false);
        else
            EnableDisableOptions(clickSpeedOption, false);

        clickSpeedOption = SpeedOption.transform.Find("Option_" + optionNum).gameObject;
        EnableDisableOptions(clickSpeedOption, true);
        Singleton<InputController>.Instance.EnableInput();
        // Callbacks are re-armed only after every toggle has been set above.
        isEnableToClick = true;
    }


    void CountLaunchOfSettingscreen() {
        int launchCount = PlayerPrefs.GetInt("LaunchCount", 0);
        launchCount++;
        PlayerPrefs.SetInt("LaunchCount", launchCount);
        // Fires on counts 2, 5 and 8, then on every multiple of 12 (12, 24, 36, and so on).
        if (launchCount == 2 || launchCount == 5 || launchCount == 8 || launchCount % 12 == 0)
            Invoke("shareKidsEducationPopup", 0.8f);
    }


    void shareKidsEducationPopup() {
        Singleton<InputController>.Instance.DisableInputForDelay(0.9f);
    }
    void OnLocaleChanged(Locale locale) {
        SetLanguageFlag(locale.languageLocale);
    }

    void SetLanguageFlag(string localeLanguageCode) {

    }
    void ShowNativeReviewPopup() {
    }

    public void OnCategoryPopupToggle(bool status) {
        // Toggle on stores "0" and off stores "1", the same inverted encoding OnSetDefaultSettings
        // reads.
        if (InputController.canInput && isEnableToClick) {
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            if (status)
                Singleton<MultiUserController>.Instance.SetCurrentChildModeValue("isShowCategoryPopup", "0", true);
            else
                Singleton<MultiUserController>.Instance.SetCurrentChildModeValue("isShowCategoryPopup", "1", true);
        }
    }

    public void onMusicClick(bool status) {
        if (InputController.canInput && isEnableToClick) {
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Singleton<AudioManager>.Instance.SetMusicStatus(status);
        }
    }
    

    /// <summary>
    /// Turning sound on applies at once. Turning it off is refused: the toggle is forced back on
    /// with callbacks muted, and the DisableMusicNotes screen opens instead.
    /// </summary>
    public void onSoundClick(bool status) {
        if (InputController.canInput && isEnableToClick) {
            if (status) {
                Singleton<AudioManager>.Instance.PlayButtonClickSound();
                Singleton<AudioManager>.Instance.SetSoundStatus(status);
            }
            else {
                isEnableToClick = false;
                toggle_Sound.isOn = true;
                isEnableToClick = true;
                Singleton<AudioManager>.Instance.PlayButtonClickSound();
                Singleton<StackManager>.Instance.SpawnUIScreen("DisableMusicNotes", false, true);
                Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            }

        }
    }
    /// <summary>
    /// Ignores the event argument and re-reads isSoundEnabled, so the toggle follows the stored
    /// per-child value.
    /// </summary>
    void OnSetSoundsEnableAndDisable(bool data) {
        isEnableToClick = false;
        toggle_Sound.isOn = (Singleton<MultiUserController>.Instance.GetCurrentChildValueInt("isSoundEnabled") == 0 ? true : false);
        isEnableToClick = true;
    }

    public void onCharacterIntroClick(bool status) {
        if (InputController.canInput && isEnableToClick) {
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            // Stored globally in PlayerPrefs with 1 for on, unlike the per-child toggles, which
            // use 0 for on.
            PlayerPrefs.SetInt("IsShowCharIntroOnLaunch", status ? 1 : 0);
        }
    }

    public void onFireworkVibrationClick(bool status) {
        if (InputController.canInput && isEnableToClick) {
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Singleton<MultiUserController>.Instance.SetCurrentChildValue("isFireworkVibration", status ? "0" : "1", true);
        }
    }

    public void onMoreAppsClick(bool status) {
        if (InputController.canInput && isEnableToClick) {
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Singleton<MultiUserController>.Instance.SetCurrentChildValue("isMoreApps", status ? "0" : "1", true);
            // Tells MultiUserController after the value is saved, which lets listeners such as the
            // settings panel refresh their badges.
            Singleton<MultiUserController>.Instance.onMoreAppOptionClicked();
        }
    }
    public void IsShowNextbuttonClick(bool status)
    {
        if (InputController.canInput && isEnableToClick)
        {
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Singleton<MultiUserController>.Instance.SetCurrentChildValue("isShowNextButton", status ? "0" : "1", true);
            Debug.LogError(Singleton<MultiUserController>.Instance.GetCurrentChildValueInt("isShowNextButton"));
        }
    }


    public void onReviewClick() {
        if (InputController.canInput) {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            // Pressing review hides the hint hand for good, since Start checks this flag.
            PlayerPrefs.SetInt("IsRateUsHandShow", 1);
            RateUsHand.transform.parent.gameObject.SetActive(false);
            Invoke("onReview", 0.4f);
        }
    }

    public void OnDownloadVideoAndImageCall() {
        if (InputController.canInput)
        {
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            // The target section is set before the download screen is spawned.
            Singleton<GameUIController>.Instance.nextScreen_fromParentSection = GameUIController.NEXTSCREEN_FROMPARENTSECTION.Images;
            Singleton<StackManager>.Instance.SpawnUIScreen("SelectCategoryForDownload", false, true);
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
        }
    }

    public void OnCustomizeCategory()
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Invoke("ShowCustomizeCategory", 0.4f);
        }
    }

    public void onAddChildClick()
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Invoke("onAddChild", 0.4f);
        }
    }


    public void onReportTranslationErrorClick() {
        if (InputController.canInput) {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Invoke("onReportTranslationError", 0.4f);
        }
    }

    public void onSelectLanguageClick() {
        if (InputController.canInput) {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Invoke("onSelectLanguage", 0.4f);
        }
    }


    public void onPrintWorkSheetClick() {
        if (InputController.canInput) {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Invoke("onPrintWorkSheet", 0.5f);
        }
    }

    public void onVisibleModeClick() {
        if (InputController.canInput) {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Invoke("onVisibleMode", 0.4f);
        }
    }

    public void onShareClick(GameObject thisGameObject) {
        // Nothing happens without an internet connection. The button's name is kept so that
        // onShare, run 0.5 s later, knows which share button was pressed.
        if (InputController.canInput && Singleton<GameUIController>.Instance.isInternetAvailable()) {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Singleton<CommonAnimationController>.Instance.Object_Scale_Animation(thisGameObject.transform, 0);
            SocialShare = thisGameObject.name;
            Invoke("onShare", 0.5f);
        }
    }

    void ShowCustomizeCategory()
    {
        Singleton<StackManager>.Instance.SpawnUIScreen("Customize Category", false, true);
    }

    void onAddChild() {
        GameObject popup = Singleton<StackManager>.Instance.SpawnUIScreen("AddEditUser", false, true);
        // The add-child button is handed to the popup only until DoesAddBtnClickedOnce is set to
        // 1.
        if(PlayerPrefs.GetInt("DoesAddBtnClickedOnce", 0) == 0)
        popup.GetComponent<AddEditUserPopUp>().AddChildSettingScreen=addChild;
    }

    void onReportTranslationError() {
        // Connectivity is checked again when the delayed call runs, so a lost connection shows
        // ConnectionError instead.
        if (Singleton<GameUIController>.Instance.isInternetAvailable())
            Singleton<StackManager>.Instance.SpawnUIScreen("ReportTranslationerror", false, true);
        else
            Singleton<StackManager>.Instance.SpawnUIScreen("ConnectionError", false, true);


    }

    public void onLevelOptionsClick(GameObject thisGameObject)
    {
        // Clicking the already selected option does nothing. Unlike the toggles, these handlers
        // are not gated by isEnableToClick.
        if (InputController.canInput && thisGameObject != clickLevelOption)
        {
            EnableDisableOptions(clickLevelOption, false);
            clickLevelOption = thisGameObject;
            EnableDisableOptions(clickLevelOption, true);
            // "Option_3" splits on '_' to give "3", which is stored as text and read back as an
            // int in OnSetDefaultSettings.
            string optionNum = thisGameObject.name.Split('_')[1];
            Singleton<MultiUserController>.Instance.SetCurrentChildValue("RepeatationNumber", optionNum, true);

            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
        }
    }
    public void onBalloonSpeedOptionsClick(GameObject thisGameObject) {
        if (InputController.canInput && thisGameObject != clickSpeedOption) {
            EnableDisableOptions(clickSpeedOption, false);
            clickSpeedOption = thisGameObject;
            EnableDisableOptions(clickSpeedOption, true);
            // Same naming rule as the level options: the digit after '_' becomes BalloonModeSpeed.
            string optionNum =(thisGameObject.name.Split('_')[1]);
            Singleton<MultiUserController>.Instance.SetCurrentChildValue("BalloonModeSpeed", optionNum, true);

            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
        }
    }


    /// <summary>
    /// Each option must have "Selected" and "Deselected" children, exactly one of which is shown.
    /// </summary>
    void EnableDisableOptions(GameObject options, bool isEnable) {
        options.transform.Find("Selected").gameObject.SetActive(isEnable);
        options.transform.Find("Deselected").gameObject.SetActive(!isEnable);
    }

    void onSelectLanguage() {
       
    }

    void onPrintWorkSheet() {
       
    }

    void onVisibleMode() {
        Singleton<StackManager>.Instance.SpawnUIScreen("VisibleMode", false, true);
    }

    void onReview() {
        Singleton<StackManager>.Instance.OpenRateUS();
    }

    void onShare() {
        // Passes the name captured in onShareClick, tagged with the settings screen as the share
        // place.
        Singleton<NativeShareController>.Instance.onNativeShare(SocialShare, NativeShareController.nativeSharePlace.settingScreen);
    }


}
