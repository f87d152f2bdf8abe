/*
 * Counts app launches in PlayerPrefs and decides which first-run help popup to show. Start
 * increments a persisted launch counter. CheckForHelpEnable then shows the language popup on the
 * first check, the more-apps popup when a separate stage counter is at 2 and the child has not
 * visited more apps, and the our-story popup on the fifth launch. Flags saved to PlayerPrefs keep
 * each popup to one showing. If no popup shows, the main screen animation starts after one second.
 */
using UnityEngine;

/// <summary>
/// On 5th Launch Show Our Story Help. If 2nd Launch and more apps not visited, show more apps help.
/// </summary>
public class IntialHelpController : Singleton<IntialHelpController>
{
    /// <summary>
    /// Count of launches including this one, so the first launch yields 1; CheckForHelpEnable needs
    /// Start to have set it.
    /// </summary>
    public int LaunchCountForInitalHelp = 0;

    void Start()
    {
        LaunchCountForInitalHelp = PlayerPrefs.GetInt("CurrentLaunchCountForInitalHelp", 0);
        // For example, a stored 4 becomes 5 on this launch, and that value triggers the our-story
        // check.
        LaunchCountForInitalHelp = LaunchCountForInitalHelp + 1;
        PlayerPrefs.SetInt("CurrentLaunchCountForInitalHelp", LaunchCountForInitalHelp);
    }

    public void CheckForHelpEnable()
    {
        bool isEnable = false;
        // A missing key reads as 0, so the first call always takes the language branch.
        if (PlayerPrefs.GetInt("IsSystemLanguageDetectFlowShow") == 0)
        {
            isEnable = true;
            SetPrefsForSelectLanguageFlow();
        }
        
        else if (PlayerPrefs.GetInt("AppLaunchCountForHelp", 1) == 2)
        {
            if (Singleton<MultiUserController>.Instance.GetCurrentChildValueInt("isMoreApps") == 0)
            {
                isEnable = true;
                InvokeMoreAppsInitialHelp();
            }
            else
            {
                // The child has already visited more apps, so the stage counter moves straight to
                // 3 and this branch is never checked again.
                PlayerPrefs.SetInt("AppLaunchCountForHelp", 3);
            }
        }
        // This check is independent of the branches above, so it can spawn a popup alongside
        // another one; it matches only when the count is exactly 5.
        if (LaunchCountForInitalHelp == 5)
        {
            if (PlayerPrefs.GetInt("AppLaunchCountForOurHelpStory") == 0)
            {
                isEnable = true;
                InvokeOurStoryHelp();
            }
        }

        if (!isEnable)
        {
            // Invoke takes the method name as a string, so renaming that method would silently
            // stop the animation.
            Invoke("CallMainScreenAnimationAfterSometime", 1f);
        }
    }

    void CallMainScreenAnimationAfterSometime()
    {
        MainScreen.Instance.CallOtherSpineAnim();
    }

    void InvokeMoreAppsInitialHelp()
    {
        PlayerPrefs.SetInt("AppLaunchCountForHelp", 3);
        Singleton<StackManager>.Instance.SpawnUIScreen("MoreAppsInitialHelpPopup", false, true);
    }

    void InvokeOurStoryHelp()
    {
        if (PlayerPrefs.GetInt("AppLaunchCountForOurHelpStory") == 0)
        {
            PlayerPrefs.SetInt("AppLaunchCountForOurHelpStory", 1);
        }
        Singleton<StackManager>.Instance.SpawnUIScreen("OurStoryInitialHelpPopup", false, true);
    }

    void SetPrefsForSelectLanguageFlow()
    {
        if (PlayerPrefs.GetInt("IsSystemLanguageDetectFlowShow") == 0)
        {
            PlayerPrefs.SetInt("IsSystemLanguageDetectFlowShow", 1);
            if (PlayerPrefs.GetInt("AppLaunchCountForHelp", 1) == 1)
            {
                PlayerPrefs.SetInt("AppLaunchCountForHelp", 2);
                // The popup is loaded from Resources and parented under the UI canvas. SetParent
                // keeps world scale by default, so the scale is reset, and anchors of 0 to 1 with
                // zero offsets stretch the popup over the whole canvas.
                GameObject objPrefab = Singleton<StackManager>.Instance.SpawnPrefabFromResources("Prefabs/UIScreens/changeLanguageInitialHelpPopup", false, null, false);
                objPrefab.SetActive(true);
                objPrefab.transform.SetParent(Singleton<GameUIController>.Instance.UICanvas.transform);
                objPrefab.GetComponent<RectTransform>().localScale = Vector3.one;
                objPrefab.GetComponent<RectTransform>().anchorMax = Vector2.one;
                objPrefab.GetComponent<RectTransform>().anchorMin = Vector2.zero;
                objPrefab.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                objPrefab.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            }
        }
    }
}
