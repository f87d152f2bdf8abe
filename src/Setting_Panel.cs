/*
 * Drives a tabbed settings panel whose tabs are found by name: each tab has a button "btn-<name>"
 * under TabSelectionPanel and a Canvas child "<name>" under SelectionDetailsPanel. CurrentOpenTab
 * holds the open tab; switching tabs opens the new one, closes the old one, then updates that
 * field. The first visit to the WhyItsFree, KidsGames or ParentsGames tab clears a PlayerPrefs
 * badge flag and notifies MultiUserController. Badge visibility is refreshed from the same flags
 * whenever MultiUserController raises onMoreAppData, which the panel listens to only while
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Setting_Panel : MonoBehaviour
{
    /// <summary>
    /// Set in Awake only when empty, so the first instance to wake keeps the reference.
    /// </summary>
    public static Setting_Panel Instance;

    [SerializeField] GameObject TabSelectionPanel;
    [SerializeField] GameObject SelectionDetailsPanel;

    [SerializeField] GameObject WhyItsFreeBadgeObj;
    [SerializeField] GameObject FadeKids_Badge;
    [SerializeField] GameObject FadeParents_Badge;

    /// <summary>
    /// A tab name without the "btn-" prefix. It must match both a "btn-" button and a details
    /// child, or the Find calls in OpenCloseTabSelectionDetails throw.
    /// </summary>
    [SerializeField] string CurrentOpenTab = "SettingScreen";  

    private void Awake()
    {
        if (Instance == null)   //For Object Referencing
            Instance = this;
        
    }

    void Start()
    {
        
    }

    void OnEnable()
    {
        // Reopens whatever tab was last recorded, so the panel shows that tab again after being
        // re-enabled.
        OpenCloseTabSelectionDetails(CurrentOpenTab, true);
        MultiUserController.onMoreAppData += this.onMoreAppData;
    }

   

    /// <summary>
    /// Maps an entry point to a tab: "WhyItsFree" opens WhyItsFree, "MoreApps" opens KidsGames, and
    /// any other value opens SettingScreen. For example, "MoreApps" sets KidsGames, clears the kids
    /// badge, closes SettingScreen (which OnEnable may already have opened), and then opens
    /// KidsGames.
    /// </summary>
    public void OpenSettingsScreen(string currentScreen)
    {
        CurrentOpenTab = "SettingScreen";
        if (currentScreen == "WhyItsFree")
            CurrentOpenTab = "WhyItsFree";
        else if (currentScreen == "MoreApps")
            CurrentOpenTab = "KidsGames";
        
        // Any value other than "SettingScreen" takes this branch. An unrecognised name still
        // closes SettingScreen and then reopens it on the next step, so it ends up open.
        if (currentScreen != "SettingScreen")
        {
            CheckAndFireAnimation(CurrentOpenTab);

            OpenCloseTabSelectionDetails("SettingScreen", false);
        }

        OpenCloseTabSelectionDetails(CurrentOpenTab, true);

        onMoreAppData();


        // When OurMissionController allows it, the mission popup is spawned 0.8 s later, by method
        // name through Invoke.
        if (Singleton<OurMissionController>.Instance.isShowOurMissionPopup(false))
            Invoke("showOurMissionPopup", 0.8f);
    }

    void showOurMissionPopup() {
        GameObject popUp = Singleton<StackManager>.Instance.SpawnUIScreen("OurMissionPrefab", false, true);
        popUp.GetComponent<OurMissionShareShowScript>().SetValueFromSettingScreen();

    }

    void OnDisable()
    {
        MultiUserController.onMoreAppData -= this.onMoreAppData;
    }

    /// <summary>
    /// The two more-apps flags default to 1, meaning the badge is shown; a badge is hidden only
    /// once its flag is 0. The WhyItsFree flag works the other way: 1 means already seen, so its
    /// badge fades out.
    /// </summary>
    void onMoreAppData() {
        if (PlayerPrefs.GetInt("BadgeForWhyItsFree", 0) == 1 && TabSelectionPanel.transform.Find("btn-WhyItsFree")) {
            WhyItsFreeBadgeObj.GetComponent<Animator>().SetTrigger("FadeOut");
        }

        FadeKids_Badge.SetActive(!(PlayerPrefs.GetInt("BadgeForMoreAppChild", 1) == 0));
        FadeParents_Badge.SetActive(!(PlayerPrefs.GetInt("BadgeForMoreAppParent", 1) == 0));
    }

    /// <summary>
    /// Marks a tab's badge as seen on first visit. WhyItsFree goes from 0 to 1, while the kids and
    /// parents flags go from 1 to 0. MultiUserController is told only when a flag actually changed,
    /// so repeat visits fire nothing.
    /// </summary>
    void CheckAndFireAnimation(string TabName) {
        bool IsForFireMoreAppEvents = false;

        if (TabName == "WhyItsFree") {
            if (PlayerPrefs.GetInt("BadgeForWhyItsFree", 0) == 0) {
                PlayerPrefs.SetInt("BadgeForWhyItsFree", 1);
                IsForFireMoreAppEvents = true;
                WhyItsFreeBadgeObj.GetComponent<Animator>().SetTrigger("FadeOut");
            }

        }
        else if (TabName == "KidsGames") {
            if (PlayerPrefs.GetInt("BadgeForMoreAppChild", 1) == 1) {
                PlayerPrefs.SetInt("BadgeForMoreAppChild", 0);
                FadeKids_Badge.SetActive(false);
                IsForFireMoreAppEvents = true;
            }

        }
        else if (TabName == "ParentsGames") {
            if (PlayerPrefs.GetInt("BadgeForMoreAppParent", 1) == 1) {
                PlayerPrefs.SetInt("BadgeForMoreAppParent", 0);
                IsForFireMoreAppEvents = true;
                FadeParents_Badge.SetActive(false);
            }
        }



        if (IsForFireMoreAppEvents) {
            Singleton<MultiUserController>.Instance.onMoreAppOptionClicked();
        }

    }

    public void onTabButtonClicked(GameObject thisGameObject)
    {
        // Takes the text after the first '-' of the button name, e.g. "btn-ParentsGames" gives
        // "ParentsGames". A name with no '-' throws IndexOutOfRangeException.
        string clickedObjName = thisGameObject.name.Split('-')[1];

        if (InputController.canInput && clickedObjName != CurrentOpenTab)
        {
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);

            CheckAndFireAnimation(clickedObjName);

            OpenCloseTabSelectionDetails(clickedObjName, true);
            // The old tab is closed with CurrentOpenTab before that field is overwritten on the
            // next line, so this order must be kept.
            OpenCloseTabSelectionDetails(CurrentOpenTab, false);
            CurrentOpenTab = clickedObjName;
        }
    }

    /// <summary>
    /// Shows the button's "Selectbtn" child when opening and its "Txt-Deselect" child when closing,
    /// and enables the details Canvas only when open. The GameObjects stay active; only the Canvas
    /// is toggled.
    /// </summary>
    void OpenCloseTabSelectionDetails(string thisGameObjectName, bool isOpen)
    {
        GameObject thisTabSelectionObj = TabSelectionPanel.transform.Find("btn-" + thisGameObjectName).gameObject;

        thisTabSelectionObj.transform.Find("Selectbtn").gameObject.SetActive(isOpen);
        thisTabSelectionObj.transform.Find("Txt-Deselect").gameObject.SetActive(!isOpen);

        SelectionDetailsPanel.transform.Find(thisGameObjectName).GetComponent<Canvas>().enabled = isOpen;

    }

    public void onCloseButtonPressed(GameObject thisGameObject)
    {
        if (InputController.canInput)
        {
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<CommonAnimationController>.Instance.Object_Scale_Animation(thisGameObject.transform, 0);
            // The 0.5 s delay matches the input lock and gives the scale-to-zero animation time to
            // run before the screen is popped.
            Invoke("Close", 0.5f);
        }
    }

    private void Close()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }
}
