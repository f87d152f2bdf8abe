/*
 * Settings screen that lists every rhymes pack, lets the user pick which downloaded packs play,
 * and starts downloads. OnEnable loads the enabled ids from PlayerPrefs before Start builds the
 * rows, so each toggle starts in its saved state; OnDisable saves the set back and then calls
 * resetRandomPlayRhymesList. Rows are named "Rhymes_<id>", and every handler parses the id from
 * that name. Only one download is tracked at a time. isDownloadRhymesBundle, the remembered label
 * and row name, and two timed invokes follow it until OnRhymesBundleDownloadCompletedEvent resets
 * them; that event comes from the manager, or from the polling loop when the connection is lost.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

public class RhymesSetting : MonoBehaviour {
   
                             
                                              
     
    public GameObject RhymesContainer;
    public GameObject defaultRhymesObject;
    private List<PhotoDownloadAssetBundleDetails> RhymesList = new List<PhotoDownloadAssetBundleDetails>();
    
    [SerializeField] private RectTransform HeaderTxt_Rect;
    [SerializeField] private RectTransform DeleteBtn_Rect;
    [SerializeField] private RectTransform BackBtn_Rect;
    /// <summary>
    /// True while a download started or found by this screen is running; isCanDownloadPopup uses it
    /// to refuse a second download.
    /// </summary>
    bool isDownloadRhymesBundle;

    /// <summary>
    /// Height over width, taken when the component is created; above 2, the header, delete and back
    /// buttons move to fit tall screens.
    /// </summary>
    float AspectRatio = ((float)Screen.height / ((float)Screen.width));

    /// <summary>
    /// Enabled pack ids as boxed ints, never cleared while the screen lives: OnEnable merges the
    /// saved ids in and onEnableDisableRhymes edits them.
    /// </summary>
    ArrayList enableRhymes = new ArrayList();
    void Start()
    {
        RhymesList = Singleton<RhymesAssetBundleManager>.Instance.lstRhymesBundleDataDetails.ToList();
        int count = RhymesList.Count;
       
        for (int i = 0; i < count; i++)
        {
            PhotoDownloadAssetBundleDetails item = RhymesList[i];
         
            GameObject rhymesItem = Instantiate(defaultRhymesObject);
            rhymesItem.transform.name = "Rhymes_" + item.Bundle_Id;
            rhymesItem.transform.SetParent(RhymesContainer.transform);
            RectTransform itemRect = rhymesItem.GetComponent<RectTransform>();
            itemRect.localScale = Vector3.one;
            itemRect.anchoredPosition3D = Vector3.zero;
            rhymesItem.transform.Find("RhymesName").GetComponent<Text>().text = item.CategoryName;
            rhymesItem.SetActive(true);
            // The toggle reflects the set loaded in OnEnable. Only downloaded packs show it; the
            // others show the download button, unless their download has already started.
            rhymesItem.transform.Find("Background").GetComponent<Toggle>().isOn = enableRhymes.Contains(item.Bundle_Id);
            rhymesItem.transform.Find("Background").gameObject.SetActive(item.isBundleDownloaded);
            rhymesItem.transform.Find("downloadBtn").gameObject.SetActive(!item.isBundleDownloaded && !item.isStartBundleDownload);
            rhymesItem.transform.Find("downloadingStatue").gameObject.SetActive(item.isStartBundleDownload);
            // A download begun earlier is still running: reattach its progress label and restart
            // polling, cancelling existing invokes first so that only one loop runs.
            if (item.isStartBundleDownload)
            {
                isDownloadRhymesBundle = true;
                RhymesBundlePercentageText = rhymesItem.transform.Find("downloadingStatue/Text_Percentage").GetComponent<Text>();
                downloadingRhymesName = rhymesItem.name;
                if (IsInvoking("InvokeDownloadProcessDisplayPopup"))
                    CancelInvoke("InvokeDownloadProcessDisplayPopup");
                if (IsInvoking("DisplayDownloadingProgressTextForRhymesBundle"))
                    CancelInvoke("DisplayDownloadingProgressTextForRhymesBundle");
                InvokeRepeating("DisplayDownloadingProgressTextForRhymesBundle", 0, 0.25f);
            }
        }
        if (AspectRatio >2)
        {
            SetUI_ForIphoneX();
        }
    }
    private void SetUI_ForIphoneX()
    {
        HeaderTxt_Rect.anchoredPosition3D = new Vector3(-3,-55,0);
        DeleteBtn_Rect.anchoredPosition3D = new Vector3(-28, -55, 0);
        BackBtn_Rect.anchoredPosition3D = new Vector3(16, -45, 0);

    }
    void OnEnable()
    {
        string _toggledata = PlayerPrefs.GetString("UserEnableRhymesBundleIdToPlay", "1");
        string[] _toggle = _toggledata.Split(',');
        if (_toggle.Length > 0)
        {
            for (int i = 0; i < _toggle.Length; i++)
            {
                // Empty entries are skipped, e.g. from a saved empty string; a non-numeric entry
                // makes int.Parse throw.
                if (_toggle[i] != string.Empty && _toggle[i] != null && !enableRhymes.Contains(int.Parse(_toggle[i])))
                {
                    enableRhymes.Add(int.Parse(_toggle[i]));
                }
            }
        }
        // At least one pack must stay enabled, so an empty result falls back to id 1, which is
        // also the default when nothing is saved.
        if (enableRhymes.Count == 0)
            enableRhymes.Add(1);

        // Unsubscribed in OnDisable, so completion events reach this screen only while it is
        // enabled.
        RhymesAssetBundleManager.OnRhymesBundleDownloadCompleted += OnRhymesBundleDownloadCompletedEvent;
    }
    void OnDisable()
    {
        string toggledata = string.Empty;
        // Joins the ids with commas, e.g. 1, 4, 7 becomes "1,4,7".
        for (int i = 0; i < enableRhymes.Count; i++)
        {
            if (i == 0)
                toggledata = string.Empty + enableRhymes[i];
            else
                toggledata = toggledata + "," + enableRhymes[i];

        }
        PlayerPrefs.SetString("UserEnableRhymesBundleIdToPlay", toggledata);

        RhymesAssetBundleManager.OnRhymesBundleDownloadCompleted -= OnRhymesBundleDownloadCompletedEvent;
        Singleton<RhymesAssetBundleManager>.Instance.resetRandomPlayRhymesList();
    }

    public void onCloseClick(GameObject currentItem)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<CommonAnimationController>.Instance.Object_Scale_Animation(currentItem.transform, 0);
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Invoke("onBackClick", 0.4f);
        }
    }
    void onBackClick()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }

    public void onDeleteButtonClick(GameObject currentItem)
    {
        if (InputController.canInput)
        {
            Singleton<CommonAnimationController>.Instance.Object_Scale_Animation(currentItem.transform, 0);
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Invoke("onDeleteClick", 0.4f);
        }
    }
    /// <summary>
    /// Replaces this screen with the delete list; RhymesDeletePopup reopens RhymesSettings when it
    /// closes.
    /// </summary>
    void onDeleteClick()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
        Singleton<StackManager>.Instance.SpawnUIScreen("RhymesDeletePopup",false,true);
    }

    public void onEnableDisableRhymes(GameObject currentItem)
    {
        // Parses the id before the input check, e.g. "Rhymes_4" gives 4; the set is updated even
        // while input is blocked, and only the animation and sound are gated.
        int RhymsBundleID = int.Parse(currentItem.name.Split('_')[1]);
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<CommonAnimationController>.Instance.Object_Scale_Animation(currentItem.transform.Find("Background").transform, 0);
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
        }
        // Reads the toggle's state after the user's change; when it is on, the id is added once.
        if (currentItem.transform.Find("Background").gameObject.GetComponent<Toggle>().isOn)
        {
           
            if (!enableRhymes.Contains(RhymsBundleID))
            {
                enableRhymes.Add(RhymsBundleID);
                
            }
        }
        else
        {
            // Turning off the last enabled pack is refused by switching its toggle back on, so the
            // set never becomes empty; otherwise the id is removed.
            if (enableRhymes.Count == 1)
            {
                currentItem.transform.Find("Background").gameObject.GetComponent<Toggle>().isOn = true;
            }
            else
            {
                enableRhymes.Remove(RhymsBundleID);
               
            }
        }
    }

    public void onDownloadButtonClick(GameObject currentItem)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Singleton<CommonAnimationController>.Instance.Object_Scale_Animation(currentItem.transform.Find("downloadBtn").transform, 0);
            // There are three outcomes: start a new download, reopen the progress popup for the
            // pack already downloading, or show the popup variant saying another pack is
            // downloading.
            if (Singleton<GameUIController>.Instance.isInternetAvailable())
            {
     
                // When this returns false because of the daily limit, isCanDownloadPopup has
                // already shown the timer popup.
                if (isCanDownloadPopup())
                {
                    isDownloadRhymesBundle = true;
                    int Bundle_ID= int.Parse(currentItem.name.Split('_')[1]);
                    Singleton<RhymesAssetBundleManager>.Instance.DownloadAssetFromServer(Bundle_ID);
                   
                    currentItem.transform.Find("downloadingStatue").gameObject.SetActive(true);
                    currentItem.transform.Find("downloadBtn").gameObject.SetActive(false);

                    RhymesBundlePercentageText = currentItem.transform.Find("downloadingStatue/Text_Percentage").GetComponent<Text>();
                    downloadingRhymesName = currentItem.name;
                    if (IsInvoking("DisplayDownloadingProgressTextForRhymesBundle"))
                        CancelInvoke("DisplayDownloadingProgressTextForRhymesBundle");
                    InvokeRepeating("DisplayDownloadingProgressTextForRhymesBundle", 0, 0.25f);
                    // The progress popup opens one second later, unless the download finishes
                    // first or a later tap cancels it.
                    Invoke("InvokeDownloadProcessDisplayPopup", 1);
                }
                else if (downloadingRhymesName == currentItem.name)
                {
                   
                        InvokeDownloadProcessDisplayPopup();
                }
                else
                {
                    // Reached when a different row is tapped; if today's allowance is used up
                    // nothing opens here, and the timer popup comes from isCanDownloadPopup only
                    // when no download is running.
                    if (Singleton<MutliDownloadTimerController>.Instance.isDownloadAssetBundleForToday)
                    {
                        GameObject popup = Singleton<StackManager>.Instance.SpawnUIScreen("DownloadProcessOfRhymesPopupPortrait", false, true);
                        popup.transform.Find("Main_Content/BackGround/Image_downloadingcircle").gameObject.SetActive(false);
                        popup.transform.Find("Main_Content/txt_message").gameObject.SetActive(false);
                        popup.transform.Find("Main_Content/OtherRhymesDownloding").gameObject.SetActive(true);
                      
                    }
                    
                }

               
            }
            else
            {
                Singleton<StackManager>.Instance.SpawnUIScreen("NoInternetConnectionErrorPopupPortrait", false, true);
            }
        }
    }

    void OnRhymesBundleDownloadCompletedEvent(int CurrentId, bool isSuccessfullyDownload)
    {
        // Stops polling and any pending progress popup and clears the running flag and row name,
        // so a new download can start.
        if (IsInvoking("DisplayDownloadingProgressTextForRhymesBundle"))
            CancelInvoke("DisplayDownloadingProgressTextForRhymesBundle");

        if (IsInvoking("InvokeDownloadProcessDisplayPopup"))
            CancelInvoke("InvokeDownloadProcessDisplayPopup");
        isDownloadRhymesBundle = false;
        downloadingRhymesName = null;

        GameObject topScreen = Singleton<StackManager>.Instance.PeekScreen();
        if (topScreen != null)
        {
            // Closes the timer or progress popup if it is on top of the stack, matched by a
            // substring of the screen name.
            if (topScreen.name.Contains("NextRhymesDownloadTimerPopup")|| topScreen.name.Contains("DownloadProcessOfRhymesPopupPortrait"))
            {
                Destroy(topScreen);
                Singleton<StackManager>.Instance.PopScreeen();
            }
        }

        // The row named for CurrentId must exist under RhymesContainer. On success its toggle
        // shows switched on; on failure the download button comes back.
        Transform current = RhymesContainer.transform.Find("Rhymes_" + CurrentId).transform;
        current.Find("Background").GetComponent<Toggle>().isOn = isSuccessfullyDownload;
        current.Find("Background").gameObject.SetActive(isSuccessfullyDownload);

        current.Find("downloadBtn").gameObject.SetActive(!isSuccessfullyDownload);
        current.Find("downloadingStatue").gameObject.SetActive(false);
        if (isSuccessfullyDownload)
            Singleton<StackManager>.Instance.SpawnUIScreen("DownloadCompletedOfRhymesPopup", false, true);
        else
            Singleton<StackManager>.Instance.SpawnUIScreen("NoInternetConnectionErrorPopupPortrait", false, true);
    }
    void InvokeDownloadProcessDisplayPopup()
    {
        GameObject popup = Singleton<StackManager>.Instance.SpawnUIScreen("DownloadProcessOfRhymesPopupPortrait", false, true);
        popup.transform.Find("Main_Content/BackGround/Image_downloadingcircle").gameObject.SetActive(true);
        popup.transform.Find("Main_Content/txt_message").gameObject.SetActive(true);
        popup.transform.Find("Main_Content/OtherRhymesDownloding").gameObject.SetActive(false);
    }
    /// <summary>
    /// Label and name of the row being downloaded, set when a download starts or is found in Start;
    /// later taps compare against the name, which is cleared when the download ends.
    /// </summary>
    Text RhymesBundlePercentageText;
    string downloadingRhymesName;
    void DisplayDownloadingProgressTextForRhymesBundle()
    {
      
        if (!Singleton<GameUIController>.Instance.isInternetAvailable())
        {
            // A lost connection ends the download as failed; the handler cancels this repeating
            // call, but this tick still writes the label.
            OnRhymesBundleDownloadCompletedEvent(int.Parse(downloadingRhymesName.Split('_')[1]), false);
        }
       
        // Progress comes from the manager, e.g. 42 shows "42%".
        RhymesBundlePercentageText.text = Singleton<RhymesAssetBundleManager>.Instance.downloadingProgress + "%";
    }
    /// <summary>
    /// Returns true only when no download is running and today's allowance remains. While a
    /// download runs, it also cancels the pending delayed progress popup, since the caller then
    /// either opens one at once or shows the other-download message.
    /// </summary>
    bool isCanDownloadPopup()
    {
        bool isCan = true;
        if (isDownloadRhymesBundle)
        {
            isCan = false;
            CancelInvoke("InvokeDownloadProcessDisplayPopup");
        }
        else
        {
            if (!Singleton<MutliDownloadTimerController>.Instance.isDownloadAssetBundleForToday)
            {
                isCan = false;
                Singleton<StackManager>.Instance.SpawnUIScreen("NextRhymesDownloadTimerPopup", false, true);
            }
        }

        return isCan;
    }
}
