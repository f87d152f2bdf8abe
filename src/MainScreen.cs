/*
 * Drives the main menu screen. It shows and lays out the gameplay mode buttons according to the
 * current child's settings, plays the logo intro, and handles mode and parent-area button presses
 * through shared singletons that spawn screens and gate input. MultiUserController events,
 * subscribed in OnEnable and removed in OnDisable, re-run the layout, toggle the user-change popup
 * and refresh the more-apps badge. Start pushes this screen onto the StackManager stack, then
 * either spawns the mission popup or plays the logo. Most button handlers check
 * InputController.canInput, lock input for a delay, and use Invoke so the press animation plays
 * before the next screen spawns.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TextAsset = UnityEngine.TextAsset;
using Image = UnityEngine.UI.Image;

public class MainScreen : MonoBehaviour
{
    public static MainScreen Instance;
    public Transform Spine_BottomRightCorner;
    public Transform Spine_RightSide;

    [SerializeField]
    GameObject userNameBlackBg;

    [SerializeField]
    GameObject MoreAppBadge;
    [SerializeField]
    GameObject WhyItsFreeBadge;

    public GameObject WhyItsFreeButton;
    public GameObject MoreAppButton;
    public GameObject buttonSettings;

    [SerializeField]
    Canvas userChangePopup;

    [SerializeField]
    Animator[] gameplayModes;

    [SerializeField]
    Animator Title_Logo;
    [SerializeField]
    AudioClip Sound_LogoIntro;

    [HideInInspector]
    public bool isAppLaunchHelpShow = false;
    /// <summary>
    /// Set on the first call of showInitialHelpPopupConditions, so the help check runs once per
    /// component even though every OnEnable schedules it.
    /// </summary>
    private bool isInitialHelpShow = false;

    float AspectRatio = (float)Screen.width / (float) Screen.height;

    /// <summary>
    /// Stays false until the end of Start. The first OnEnable runs before Start, so it does not
    /// schedule CallOtherSpineAnim; later enables do.
    /// </summary>
    bool isStartCharacterIntro = false;

    void Awake()
    {
        // Only the first MainScreen to wake sets Instance, and it is never cleared here; the help
        // popups read it.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    void OnEnable()
    {
        MultiUserController.onVisibleModeChange += onVisibleModeChange;
        MultiUserController.onLoadChildData += onLoadChildData;
        MultiUserController.onMoreAppData += onMoreAppData;

        // Starting 2 seconds after enable, fires the animation trigger on one random mode every
        // second until OnDisable cancels it by name.
        InvokeRepeating("startGamePlaymodeIdolAnimation", 2, 1);

        // Delayed half a second; the called method guards against running the help check twice.
        Invoke("showInitialHelpPopupConditions", 0.5f);

        if (isStartCharacterIntro)
        {
            Invoke("CallOtherSpineAnim", 1f);
        }
    }

    void showInitialHelpPopupConditions()
    {
        if (!isInitialHelpShow)
        {
            isInitialHelpShow = true;
            Singleton<IntialHelpController>.Instance.CheckForHelpEnable();
        }
    }

    /// <summary>
    /// Moves the two badge buttons and the children found as Lion_MainMenu and btnSettings to fixed
    /// anchored positions. If a child is not found, transform.Find returns null and the
    /// GetComponent call throws.
    /// </summary>
    void SetMain_UI_iPhoneX()
    {
        WhyItsFreeButton.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(120, 50, 0);
        MoreAppButton.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(280, 50, 0);

        transform.Find("Lion_MainMenu").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(240, 57, 0);
        transform.Find("btnSettings").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-100, 55, 0);
    }

    /// <summary>
    /// Starts the character intro and, when the mission controller reports the popup is due, spawns
    /// it on top. It is called from OnEnable and from the two help popups' OnDisable.
    /// </summary>
    public void CallOtherSpineAnim()
    {
        CharacterIntroController.Instance.StartAnimationFromMainScreen();

        if (Singleton<OurMissionController>.Instance.isShowOurMissionPopup(true))
        {
            Singleton<StackManager>.Instance.SpawnUIScreen("OurMissionPrefab", false, true);
        }
    }

    void Start()
    {
        SetBadgeAnimation();
        // Registers this screen with the stack before anything is spawned over it.
        Singleton<StackManager>.Instance.PushScreen(this.gameObject);
        // Applies the current child's mode visibility and layout without waiting for the change
        // event.
        onVisibleModeChange();

        // The mission popup and the logo animation are alternatives: the logo plays only when the
        // popup is not shown.
        if (Singleton<OurMissionController>.Instance.isShowOurMissionPopup(true))
        {
            Singleton<StackManager>.Instance.SpawnUIScreen("OurMissionPrefab", false, true);
        }
        else
        {
            this.StartCoroutine("PlayLogoAnimation");
        }

        isStartCharacterIntro = true;
    }

    void startGamePlaymodeIdolAnimation()
    {
        // The int overload of Random.Range excludes the upper bound, so rand is always a valid
        // index for a non-empty array.
        int rand = UnityEngine.Random.Range(0, gameplayModes.Length);
        gameplayModes[rand].SetTrigger("Idol");
    }

    /// <summary>
    /// Blocks input for the whole intro. It waits 0.2 s, fires the logo trigger and the optional
    /// sound, then waits the full clip length before re-enabling input, even when sound is off.
    /// </summary>
    public IEnumerator PlayLogoAnimation()
    {
        Singleton<InputController>.Instance.DisableInput();
        yield return new WaitForSeconds(0.2f);
        Title_Logo.gameObject.SetActive(true);
        Title_Logo.SetTrigger("Play_Logo");
        if (Singleton<AudioManager>.Instance.isSoundEnabled)
        {
            GetComponent<AudioSource>().PlayOneShot(Sound_LogoIntro);
        }
        yield return new WaitForSeconds(Sound_LogoIntro.length);
        Singleton<InputController>.Instance.EnableInput();
    }

    void OnDisable()
    {
        // Unsubscribe the event.
        MultiUserController.onVisibleModeChange -= onVisibleModeChange;
        MultiUserController.onLoadChildData -= onLoadChildData;
        MultiUserController.onMoreAppData -= onMoreAppData;

        // Stops the character intro and the repeating idle animation that OnEnable started.
        CharacterIntroController.Instance.StopAnimationFromMainScreen();
        CancelInvoke("startGamePlaymodeIdolAnimation");
    }

    /// <summary>
    /// Reads per-child flags where 0 means visible. The flag isMoreApps controls the more-apps
    /// button, and each GameplayModes child named X is shown when flag isX is 0. Visible modes are
    /// counted and then placed from a preset layout for that count.
    /// </summary>
    private void onVisibleModeChange()
    {
        MoreAppButton.SetActive(Singleton<MultiUserController>.Instance.GetCurrentChildValueInt("isMoreApps") == 0 ? true : false);

        Transform gamePlayModes = transform.Find("GameplayModes");
        bool isVisible = false;
        int visibleModeCount = 0;

        foreach (Transform gameMode in gamePlayModes)
        {
            isVisible = Singleton<MultiUserController>.Instance.GetCurrentChildValueInt("is" + gameMode.name) == 0 ? true : false;
            gameMode.gameObject.SetActive(isVisible);
            if (isVisible)
            {
                visibleModeCount++;
            }
        }

        // The default one-slot list at the origin serves a count of 0 or 1; counts 2 to 5 replace
        // it with their own grids.
        List<Vector2> positionList = new List<Vector2>() { new Vector2(0, 0) };

        if (visibleModeCount == 5)
        {
            // Five visible modes fill a two-column grid at x = -142 and 142 over rows y = 110 and
            // 0, with the fifth centred at y = -110.
            positionList = new List<Vector2>() { new Vector2(-142, 110), new Vector2(142, 110), new Vector2(-142, 0), new Vector2(142, 0), new Vector2(0, -110) };
        }
        else if (visibleModeCount == 4)
        {
            positionList = new List<Vector2>() { new Vector2(-142, 84), new Vector2(142, 84), new Vector2(-142, -43), new Vector2(142, -43) };
        }
        else if (visibleModeCount == 3)
        {
            positionList = new List<Vector2>() { new Vector2(-142, 84), new Vector2(142, 84), new Vector2(0, -43) };
        }
        else if (visibleModeCount == 2)
        {
            // Two modes are stacked in the centre column, at y = 75 and y = -55.
            positionList = new List<Vector2>() { new Vector2(0, 75), new Vector2(0, -55) };
        }

        int idx = 0;
        // This second pass walks the children in the same order as the counting loop, so idx runs
        // from 0 to visibleModeCount - 1 and matches positionList.
        foreach (Transform gameMode in gamePlayModes)
        {
            if (gameMode.gameObject.active)
            {
                gameMode.gameObject.GetComponent<RectTransform>().anchoredPosition = positionList[idx];
                idx++;
            }
        }

        positionList.Clear();

        // Half a second after the layout update, the user-change popup canvas is hidden again;
        // onLoadChildData is what shows it.
        Invoke("onCurrentChildChange", 0.5f);
    }

    private void onCurrentChildChange()
    {
        userChangePopup.enabled = false;
    }

    private void onLoadChildData()
    {
        userChangePopup.enabled = true;
    }

    /// <summary>
    /// Refreshes the more-apps button visibility and badge count when more-apps data arrives.
    /// </summary>
    private void onMoreAppData()
    {
        bool isVisible = Singleton<MultiUserController>.Instance.GetCurrentChildValueInt("isMoreApps") == 0 ? true : false;
        MoreAppButton.SetActive(isVisible);

        SetBadgeAnimation();
    }

    /// <summary>
    /// Stores the pressed button's name as the game mode and starts the balloon transition;
    /// StartGame swaps to gameplay 0.8 s later. Input stays locked for 2.5 s to cover the
    /// transition.
    /// </summary>
    public void OnPianoModeClicked(GameObject modeName)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(2.5f);
            MainButtonClickSound();
            modeName.GetComponent<Animator>().SetTrigger("Pressed");
            Singleton<GameUIController>.Instance.gameModeName = modeName.name;
            Singleton<GameUIController>.Instance.ShowBalloonAnimation(true);
            Invoke("StartGame", 0.8f);
        }
    }

    /// <summary>
    /// Same flow as the piano handler, but it also selects gameplay background 4.
    /// </summary>
    public void OnFireWordModeClicked(GameObject modeName)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(2.5f);
            MainButtonClickSound();
            modeName.GetComponent<Animator>().SetTrigger("Pressed");
            Singleton<GameUIController>.Instance.GamePlayBG = 4;
            Singleton<GameUIController>.Instance.gameModeName = modeName.name;
            Singleton<GameUIController>.Instance.ShowBalloonAnimation(true);
            Invoke("StartGame", 0.8f);
        }
    }

    /// <summary>
    /// Same flow as the piano handler; GamePlayBG keeps whatever value it last had.
    /// </summary>
    public void OnPhoneModeClicked(GameObject modeName)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(2.5f);
            MainButtonClickSound();
            modeName.GetComponent<Animator>().SetTrigger("Pressed");
            Singleton<GameUIController>.Instance.gameModeName = modeName.name;
            Singleton<GameUIController>.Instance.ShowBalloonAnimation(true);
            Invoke("StartGame", 0.8f);
        }
    }



    /// <summary>
    /// Records the mode as PictureMode with background 1, whatever the button's name. When the
    /// button is named PictureMode and the child's isShowCategoryPopup flag is 0, a category popup
    /// opens after 0.5 s instead of the game starting. Otherwise the balloon transition and
    /// StartGame follow.
    /// </summary>
    public void OnPictureModeClicked(GameObject modeName)
    {
        if (InputController.canInput)
        {
            modeName.GetComponent<Animator>().SetTrigger("Pressed");
            Singleton<GameUIController>.Instance.GamePlayBG = 1;
            Singleton<GameUIController>.Instance.gameModeName = "PictureMode";
            if (modeName.name == "PictureMode" && Singleton<MultiUserController>.Instance.GetCurrentChildValueInt("isShowCategoryPopup") == 0)
            {
                MainButtonClickSound();
                Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
                Invoke("SpawnCategoryPopup", 0.5f);
            }
            else
            {
                Singleton<InputController>.Instance.DisableInputForDelay(2.5f);
                MainButtonClickSound();
                modeName.GetComponent<Animator>().SetTrigger("Pressed");
                Singleton<GameUIController>.Instance.ShowBalloonAnimation(true);
                Invoke("StartGame", 0.8f);
            }        
        }
    }

    /// <summary>
    /// Records VideoMode with background 1 and schedules the video selection popup. Input is not
    /// locked here, so SpawnSelectVideoPopup checks canInput again and skips the popup if input was
    /// locked in the meantime.
    /// </summary>
    public void OnVisibleModeGamePlay(GameObject modeName)
    {
        if (InputController.canInput)
        {
            MainButtonClickSound();
            modeName.GetComponent<Animator>().SetTrigger("Pressed");
            Singleton<GameUIController>.Instance.GamePlayBG = 1;
            Singleton<GameUIController>.Instance.gameModeName = "VideoMode";
            Invoke("SpawnSelectVideoPopup", 0.5f);
        }
    }

    void SpawnSelectVideoPopup()
    {
        if (InputController.canInput)
        {
            Singleton<StackManager>.Instance.SpawnUIScreen("Select Video", false, true);
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
        }
    }

    void SpawnCategoryPopup()
    {
        Singleton<StackManager>.Instance.SpawnUIScreen("Select Category", false, true);
        Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
    }

    /// <summary>
    /// Pops the top screen through the StackManager back action, then spawns GamePlay.
    /// </summary>
    void StartGame()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed(false);
        Singleton<StackManager>.Instance.SpawnUIScreen("GamePlay", false, true);
    }

    /// <summary>
    /// Opens the balloon mode popup 0.3 s after the press, within the 0.5 s input lock.
    /// </summary>
    public void OnBalloonModeClicked(GameObject modeName)
    {
        if (InputController.canInput)
        {
            MainButtonClickSound();
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            modeName.GetComponent<Animator>().SetTrigger("Pressed");
            Invoke("spawnBalloonModePopup", 0.3f);
        }
    }

    void spawnBalloonModePopup()
    {
        Singleton<StackManager>.Instance.SpawnUIScreen("Balloon mode", false, true);
    }


    /// <summary>
    /// The settings, why-its-free and more-apps buttons share one pattern. Each sets where the
    /// parent share screen opens next, locks input for 0.5 s, plays the click sound and scale
    /// animation, and runs its action 0.4 s later.
    /// </summary>
    public void onSettingPressed(GameObject thisGameObject)
    {
        if (InputController.canInput)
        {
            Singleton<GameUIController>.Instance.NextOpen_ParentShareScreen =
            GameUIController.NEXTOPEN_PARENTSHARESCREEN.SettingScreen;
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<AudioManager>.Instance.PlayButtonClickSound();

            Singleton<CommonAnimationController>.Instance.Object_Scale_Animation(thisGameObject.transform);

            Invoke("onSetting", 0.4f);
        }
    }

    /// <summary>
    /// Sets the target screen to settings, then spawns the parent-section popup.
    /// </summary>
    void onSetting()
    {
        Singleton<GameUIController>.Instance.nextScreen_fromParentSection = GameUIController.NEXTSCREEN_FROMPARENTSECTION.SettingScreen;
        Singleton<StackManager>.Instance.SpawnUIScreen("ParentSectionPopUp", false, true);
    }

    public void onWhyItsFreePressed(GameObject thisGameObject)
    {
        if (InputController.canInput)
        {
            Singleton<GameUIController>.Instance.NextOpen_ParentShareScreen =
            GameUIController.NEXTOPEN_PARENTSHARESCREEN.SettingScreen;
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<AudioManager>.Instance.PlayButtonClickSound();

            Singleton<CommonAnimationController>.Instance.Object_Scale_Animation(thisGameObject.transform);

            Invoke("onWhyItsFree", 0.4f);
        }
    }

    /// <summary>
    /// Sets the target screen to WhyItsFree and goes straight to the story screen, without spawning
    /// the parent-section popup.
    /// </summary>
    void onWhyItsFree()
    {
        Singleton<GameUIController>.Instance.nextScreen_fromParentSection =
        GameUIController.NEXTSCREEN_FROMPARENTSECTION.WhyItsFree;

        UpdateResolution();
    }

    /// <summary>
    /// On first use (pref 0 changing to 1), marks the why-its-free badge as seen and hides it. It
    /// then spawns the story screen prefab that matches ResolutionDetector.ourStoryType; a type
    /// outside the four cases spawns nothing.
    /// </summary>
    public void UpdateResolution()
    {
        if(PlayerPrefs.GetInt("BadgeForWhyItsFree", 0) == 0)
        {
            PlayerPrefs.SetInt("BadgeForWhyItsFree", 1);
            WhyItsFreeBadge.SetActive(false);
        }
        switch (Singleton<ResolutionDetector>.Instance.ourStoryType)
        {
            case ScreenType.Tall:
                Singleton<StackManager>.Instance.SpawnUIScreen("OurStoryScreenTallDevices", false, true);
                break;
            case ScreenType.Wide:
                Singleton<StackManager>.Instance.SpawnUIScreen("OurStoryScreenWideDevices", false, true);
                break;
            case ScreenType.NormalTall:
                Debug.Log(" NormalTall");
                Singleton<StackManager>.Instance.SpawnUIScreen("OurStoryScreenNormalTallDevices", false, true);
                break;
            case ScreenType.Normal:
                Singleton<StackManager>.Instance.SpawnUIScreen("OurStoryScreen", false, true);
                break;
        }
    }



    public void onMoreAppsPressed(GameObject thisGameObject)
    {
        if (InputController.canInput)
        {
            Singleton<GameUIController>.Instance.NextOpen_ParentShareScreen =
            GameUIController.NEXTOPEN_PARENTSHARESCREEN.SettingScreen;
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<AudioManager>.Instance.PlayButtonClickSound();

            Singleton<CommonAnimationController>.Instance.Object_Scale_Animation(thisGameObject.transform);

            Invoke("onMoreApps", 0.4f);
        }
    }

    /// <summary>
    /// Spawns the parent-section popup, labels it MoreApps through its ParentSectionScript, then
    /// sets the target screen.
    /// </summary>
    void onMoreApps()
    {

        GameObject popup = Singleton<StackManager>.Instance.SpawnUIScreen("ParentSectionPopUp", false, true);
        popup.GetComponent<ParentSectionScript>().txtCurrentOpenScreen = "MoreApps";
        Singleton<GameUIController>.Instance.nextScreen_fromParentSection = GameUIController.NEXTSCREEN_FROMPARENTSECTION.MoreApps;
    }

    /// <summary>
    /// Reparents a character under a child looked up by name, chosen by the trimmed placement key.
    /// An unknown key leaves the parent unchanged.
    /// </summary>
    public void characterDisplayInMainScreen(GameObject characterObject, string AnimationPlaceName)
    {
        switch (AnimationPlaceName.Trim())
        {
            case "Main_Right":
                characterObject.transform.SetParent(this.transform.Find("Spine_RightSide"));
                break;
            case "Bottom_Character":
                characterObject.transform.SetParent(this.transform.Find("Spine_Bottom"));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Hides the why-its-free badge once its pref is 1. The more-apps badge shows the sum of the
    /// child and parent prefs, each defaulting to 1, so with neither pref stored it shows 2. When
    /// the sum is 0 or less, the badge is hidden.
    /// </summary>
    private void SetBadgeAnimation()
    {
        if (PlayerPrefs.GetInt("BadgeForWhyItsFree", 0) == 1)
        {
            WhyItsFreeBadge.SetActive(false);
        }
        int childBadge = PlayerPrefs.GetInt("BadgeForMoreAppChild", 1);
        int parentBadge = PlayerPrefs.GetInt("BadgeForMoreAppParent", 1);

        if (childBadge + parentBadge > 0)
        {
            MoreAppBadge.transform.Find("Text").GetComponent<Text>().text = (childBadge + parentBadge).ToString();
        }
        else
        {
            MoreAppBadge.SetActive(false);
        }
    }

    /// <summary>
    /// This pointer-down handler only gives press feedback (sound and scale) on the event's
    /// selectedObject; it opens nothing.
    /// </summary>
    public void OnLanguagesDownCalled(BaseEventData pointerEventData)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Singleton<CommonAnimationController>.Instance.Object_Scale_Animation(pointerEventData.selectedObject.transform);
        }
    }

    /// <summary>
    /// Takes a button_click particle from the pool, makes it the first child of the button so it
    /// draws behind the button's other children, and centres it.
    /// </summary>
    void ButtonClickParticles(GameObject thisGameObject)
    {
        Transform particle = ParticleSpawner.ParticlePool.Spawn("button_click");
        particle.SetParent(thisGameObject.transform);
        particle.SetAsFirstSibling();
        particle.gameObject.SetActive(true);
        particle.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
    }

    /// <summary>
    /// Plays the AudioSource's assigned clip, whereas the logo intro uses PlayOneShot with its own
    /// clip.
    /// </summary>
    void MainButtonClickSound()
    {
        if (Singleton<AudioManager>.Instance.isSoundEnabled)
        {
            GetComponent<AudioSource>().Play();
        }
    }

    /// <summary>
    /// Returns false, and locks input briefly, while the user-name background or the user-change
    /// popup is showing; returns true otherwise.
    /// </summary>
    public bool OnBackButton()
    {
        bool result = true;
        if (userNameBlackBg.activeSelf || userChangePopup.enabled)
        {
            result = false;
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
        }

        return result;
    }

    /// <summary>
    /// Only the two corner keys reparent the character, to the serialized spine anchors. The other
    /// listed keys and any unknown key do nothing.
    /// </summary>
    public void characterInMainScreen(GameObject characterObject, string AnimationPlaceName)
    {
        switch (AnimationPlaceName.Trim())
        {
            case "From_BottomRightCorner":
                characterObject.transform.SetParent(Spine_BottomRightCorner);
                break;
            case "From_RightSide":
                characterObject.transform.SetParent(Spine_RightSide);
                break;
            case "OnTrainsLastBox":
                break;
            case "Near_Tree_Wave":
                break;
            case "Behind_Home_Right":
                break;
            case "Screen_Left":
                break;
            case "Screen_Right":
                break;
            default:
                break;
        }
    }
}
