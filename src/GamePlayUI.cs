/*
 * Runs the shared UI of the gameplay screen. It is a single instance that holds the spawned
 * game-mode prefab as its child, the next, replay and close controls, and the flags and counters
 * that game modes read and write. Enabling or disabling the screen clears those flags and tucks
 * the controls away. StartGameMode spawns the mode named by GameUIController's gameModeName.
 * Button presses are gated by InputController.canInput and announced through static events. A back
 * press first shows an exit toast, and only a second press while it is showing lets StackManager
 * close the screen.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class GamePlayUI : MonoBehaviour
{
    #region Variable Declaration..   

    public static GamePlayUI Instance;
    [HideInInspector]
    public bool isDragObject;
    [HideInInspector]
    public int tapObjectCount;
    [HideInInspector]
    public int totalObjectCount;
    [HideInInspector]
    public bool isLearingObjectTap;
    [HideInInspector]
    public bool isHelpLevel;
    [HideInInspector]
    public bool isTvAnimationOver;
    [SerializeField]
    private Canvas ExitToast;
    [SerializeField]
    private Transform gameplayCloseTransform;
    [SerializeField]
    private Transform nextButtonTransform;
    [SerializeField]
    private Transform replayButtonTransfrom;
    [HideInInspector]
    public float XpositionMove;
    /// <summary>
    /// The live game-mode prefab, spawned as a child of this transform. OnDisable destroys it, and
    /// StartGameMode replaces the reference.
    /// </summary>
    GameObject currentGameMode;
    [HideInInspector]
    public bool IsSliderCall;
    [HideInInspector]
    public string currentScreenItem;
    [HideInInspector]
    public string currentScreenBundle;
    #endregion

    #region call back methods...

    public static event Action OnReplayClickedEvent;
    public static event Action OnNextClickedEvent;
    public static event Action onMusicChangeEvent;
    public static event Action OnGameStartEvent;
    #endregion

    #region Unity Core LifeCycle Methods...        
    void Awake()
    {
        // The first GamePlayUI to wake keeps Instance. Any later copy destroys its own GameObject.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }
    void OnEnable()
    {
        ResetAllData();
    }
    /// <summary>
    /// Called from both OnEnable and OnDisable. The close button is hidden at once, while next and
    /// replay slide down over 0.2 s before they deactivate.
    /// </summary>
    private void ResetAllData()
    {
        ExitToast.enabled = false;
        IsSliderCall = false;
        tapObjectCount = 0;
        totalObjectCount = 0;
        isDragObject = false;
        isLearingObjectTap = false;
        isHelpLevel = false;
        DisableNextAndReplayButton();
        DisableCloseButton();
    }
    void OnDisable()
    {
        // The mode is destroyed before the reset, so the next enable starts with no mode until
        // StartGameMode runs.
        if (currentGameMode != null)
            Destroy(currentGameMode);
        currentGameMode = null;
        ResetAllData();
    }
    #endregion

    #region Methods....

    /// <summary>
    /// StackManager calls this by reflection and keeps the screen open when it returns false. The
    /// first press shows the toast and returns false. A press within the toast's 2 seconds returns
    /// true. While IsSliderCall is true, the toast is skipped and the screen closes at once.
    /// </summary>
    public bool OnBackButton()
    {
        if (!ExitToast.enabled && !IsSliderCall)
        {
            ShowExitToast();
            return false;
        }
        else
        {
            return true;
        }
    }

    private void ShowExitToast()
    {
        ExitToast.enabled = true;
        // The hide is scheduled by method name, so renaming HideExitToast would silently leave the
        // toast on screen.
        Invoke("HideExitToast", 2f);
    }

    private void HideExitToast()
    {
        // Cancelling here also drops a pending hide when this is called directly.
        CancelInvoke("HideExitToast");
        ExitToast.enabled = false;
    }

    public void StartGameMode()
    {
        isDragObject = true;
        GameObject tempGameObject = null;
        if (currentGameMode != null)
        {
            tempGameObject = currentGameMode;
            tempGameObject.name = "switchCurrentGameMode";
            isHelpLevel = false;
        }
        // Loads Prefabs/GameMode/<gameModeName> active under this transform and does not push it
        // onto the screen stack. The counters are zeroed after the spawn, so values the new mode
        // sets in its Awake or OnEnable are overwritten; values set in Start survive.
        currentGameMode = Singleton<StackManager>.Instance.SpawnPrefabFromResources("Prefabs/GameMode/" + Singleton<GameUIController>.Instance.gameModeName, true, transform, false);

        tapObjectCount = 0;
        totalObjectCount = 0;
        isLearingObjectTap = true;
    }
    public void StartGamePlay()
    {
        if (OnGameStartEvent != null)
        {
            OnGameStartEvent();
        }
        // Only PictureMode and VideoMode get the repetition manager's spine animation. Other modes
        // only receive OnGameStartEvent.
        if (Singleton<GameUIController>.Instance.gameModeName == "PictureMode" || Singleton<GameUIController>.Instance.gameModeName == "VideoMode")
        {
            PictureModeRepeatationManager.Instance.onPlayButtonStartSpineAnimation();
        }
    }
    private void DisableCloseButton()
    {
        gameplayCloseTransform.gameObject.SetActive(false);
    }
    public void DisableCloseSlider()
    {
        // Needs a child named "Slider" under the close control; without it Find returns null and
        // this throws.
        gameplayCloseTransform.Find("Slider").gameObject.SetActive(false);
    }
    public void EnableCloseSlider()
    {
        gameplayCloseTransform.Find("Slider").gameObject.SetActive(true);
    }
    public void EnableCloseButton()
    {
        // Moving to the last sibling draws the close control above a game mode spawned later as a
        // child.
        gameplayCloseTransform.SetAsLastSibling();
        gameplayCloseTransform.gameObject.SetActive(true);
        gameplayCloseTransform.Find("Slider").gameObject.SetActive(true);
    }
    public void EnableReplayButton()
    {
    }
    private void DisableReplayButton()
    {
        // Slides the button to anchored y -150 in 0.2 s and deactivates it only when the tween
        // completes.
        replayButtonTransfrom.GetComponent<RectTransform>().DOAnchorPosY(-150f, 0.2f).SetEase(Ease.Linear).OnComplete(() =>
        {
            replayButtonTransfrom.gameObject.SetActive(false);
        });
    }
    private void EnableNextButton()
    {
        // Scale is reset and the object reactivated before the slide, because the disable tween
        // left it inactive. The slide ends at y 10, then the pulse starts.
        nextButtonTransform.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        nextButtonTransform.gameObject.SetActive(true);
        nextButtonTransform.GetComponent<RectTransform>().DOAnchorPosY(10f, 0.2f).SetEase(Ease.Linear).OnComplete(() =>
        {
            onNextButtonHightAnimation();
        });
    }
    private void DisableNextButton()
    {
        nextButtonTransform.GetComponent<RectTransform>().DOAnchorPosY(-150, 0.2f).SetEase(Ease.Linear).OnComplete(() =>
        {
            nextButtonTransform.gameObject.SetActive(false);
        });
    }

    void onNextButtonHightAnimation()
    {
        // Killing the child's tweens first stops pulses from stacking on repeated enables. The
        // pulse then scales from 1 to 1.12 and back every 0.5 s, with loops set to -1 so it runs
        // until killed.
        nextButtonTransform.GetChild(0).DOKill();
        nextButtonTransform.GetChild(0).GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        nextButtonTransform.GetChild(0).GetComponent<RectTransform>().DOScale(new Vector3(1.12f, 1.12f, 1.12f), 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
    }
    private void DisableNextAndReplayButton()
    {
        DisableReplayButton();
        DisableNextButton();
        DisableCloseSlider();
    }
    public void OnNextAndReplayButtonEnable()
    {
        // Next slides in while replay is kept hidden.
        EnableNextButton();
        DisableReplayButton();
        isHelpLevel = false;
    }
    public void onMusicChangeCalled()
    {
        if (onMusicChangeEvent != null)
        {
            onMusicChangeEvent();
        }
    }
    public void OnNextButtonPressed(GameObject thisGameObject)
    {
        if (InputController.canInput)
        {
            // Stops the pulse and resets the scale so the press animation starts from size 1.
            nextButtonTransform.GetChild(0).DOKill();
            nextButtonTransform.GetChild(0).GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            Singleton<CommonAnimationController>.Instance.Object_Scale_Animation(thisGameObject.transform);
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            DisableNextAndReplayButton();
            if (OnNextClickedEvent != null)
            {
                OnNextClickedEvent();
            }
        }
    }
    System.Collections.IEnumerator OnChangeAndMoveBackground()
    {
        Singleton<StackManager>.Instance.ReleaseAllMemeory();
        yield return new WaitForSeconds(0.5f);
    }
    public void OnReplayButtonPressed(GameObject thisGameObject)
    {
        if (InputController.canInput)
        {
            // Blocks all input for 5 seconds after a replay; InputController lets it back in on
            // its own.
            Singleton<InputController>.Instance.DisableInputForDelay(5f);
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Singleton<CommonAnimationController>.Instance.Object_Scale_Animation(thisGameObject.transform);
            DisableReplayButton();
            if (OnReplayClickedEvent != null)
            {
                OnReplayClickedEvent();
            }
        }
    }
    public void PictureOrVideoModeNextButton()
    {
        // Raises the next event without checking input or hiding any button.
        if (OnNextClickedEvent != null)
        {
            OnNextClickedEvent();
        }
    }

    #endregion
}
