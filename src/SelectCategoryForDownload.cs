/*
 * Drives the download screen, which lists photo and video bundles that are not yet downloaded
 * under two tabs and fetches them one at a time. OnEnable builds both lists from the photo and
 * video bundle managers, reattaches progress polling to any download already running, and
 * subscribes to the managers' completion events; OnDisable removes those subscriptions. A tap on a
 * container must pass isCanDownloadPopup; the tap then starts the manager download, polls its
 * percentage every 0.25 s and schedules a process popup after 5 s. The completion handler cancels
 * those invokes, closes any timer or process popup on top of the stack, and then hides the
 * finished bundle or restores it for a retry. The two download flags and downloadingItemName are
 * shared state that decide which popup a further tap gets.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;


public class SelectCategoryForDownload : MonoBehaviour {

	[SerializeField] private GameObject TabSelectionPanel;
	[SerializeField] private GameObject SelectionDetailsPanel;

    /// <summary>
    /// True while a photo bundle download is running. It is set on a tap or when OnEnable finds a
    /// started bundle, and cleared by the completion handler. isCanDownloadPopup reads it to refuse
    /// a second download.
    /// </summary>
    private bool isDownloadPhotoBundle;
    private bool isDownloadVideoBundle;
    /// <summary>
    /// Label inside the downloading container that the progress poll writes into. Only one label is
    /// kept, so it belongs to the photo download started or found most recently.
    /// </summary>
    private Text PhotoBundlePercentageText;
    private Text VideoBundlePercentageText;
    /// <summary>
    /// Container name of the last download started from this screen, such as Container_3. A second
    /// tap on that same item shows the process popup instead of the running popup.
    /// </summary>
    private string downloadingItemName;
    /// <summary>
    /// Tab shown first. It holds the name part of a btn-&lt;name&gt; button, either Images or
    /// Videos.
    /// </summary>
    private string CurrentOpenTab = "Images";

	/// <summary>
	/// Subscribes before building the lists, so a download that finishes while the screen is open
	/// reaches the handlers. The badge calls run after the tab opens, so a first visit clears that
	/// tab's badge and badges from older visits stay hidden.
	/// </summary>
	private void OnEnable()
    {
        PhotoAssetBundleManager.OnPhotoBundleDownloadCompleted += OnPhotoBundleDownloadCompleted;
        VideoAssetBundleManager.OnVideoBundleDownloadCompleted += OnVideoBundleDownloadCompleted;
       
        setImageAndVideoBundle();
        CheckAndFireAnimation(CurrentOpenTab);
        OpenCloseTabSelectionDetails(CurrentOpenTab, true);
        SetbadgeAnimation();
    }

    private void Start()
    {
        // A stored value of 1 shows the reset popup once, and writing 2 keeps it from showing on
        // later starts. Input is locked for the same 0.5 s that the popup waits.
        if (PlayerPrefs.GetInt("isNotesForRecetDownload", 0) == 1) {
            PlayerPrefs.SetInt("isNotesForRecetDownload", 2);
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Invoke("ShowResetDownloadDataPopup", 0.5f);
        }
            
    }

    private void ShowResetDownloadDataPopup()
    {
        Singleton<StackManager>.Instance.SpawnUIScreen("ResetDownloadDataPopup", false, true);
    }

    private void OnPhotoBundleDownloadCompleted(int bundleId, bool isSuccessfullyDownload)
    {
        // A completion within 5 s of the tap cancels the scheduled process popup, so that popup
        // does not appear after the download has ended.
        if(IsInvoking("InvokeDownloadProcessDisplayPopup")){
            CancelInvoke("InvokeDownloadProcessDisplayPopup");
        }
           
        Singleton<InputController>.Instance.DisableInputForDelay(0.5f);

        //Close the timer or download process popup if it is open
        GameObject currentOpenFullScreenObject = Singleton<StackManager>.Instance.PeekScreen();
        // Only the top of the stack is checked, so a timer or process popup lying under another
        // screen stays open. Destroy and PopScreeen run together so the stack stays in step with
        // the scene.
        if (currentOpenFullScreenObject != null)
        {
            if (currentOpenFullScreenObject.name.Contains("NextDownloadTimerPopup") || currentOpenFullScreenObject.name.Contains("DownloadProcessDisplayPopup"))
            {
                Destroy(currentOpenFullScreenObject);
                Singleton<StackManager>.Instance.PopScreeen();
            }

        }

        // Stop display downloading progress
        if (IsInvoking("DisplayDownloadingProgressTextForImageBundle"))
        {
            CancelInvoke("DisplayDownloadingProgressTextForImageBundle");
        }
   

        Transform Images_Panel = SelectionDetailsPanel.transform.Find("Images/Images_Panel");
        //Disable image I download 
        Images_Panel.Find("Container_" + bundleId + "/Image_downloadBG").gameObject.SetActive(false);
        PhotoBundlePercentageText.text = string.Empty;
        isDownloadPhotoBundle = false;
       
        // On failure the container accepts taps again and shows its download icon so the user can
        // retry. Both outcomes use the same 0.5 s delay as the input lock above.
        if (isSuccessfullyDownload) //Display Successfully download popup and remove this bundle
        {
            Images_Panel.Find("Container_" + bundleId).gameObject.SetActive(false);
            Invoke("DisplaySuccessfullyPopup",0.5f);
        }
        else
        {
            Images_Panel.Find("Container_" + bundleId).GetComponent<Image>().raycastTarget = true;
            Images_Panel.Find("Container_" + bundleId + "/DownloadIcon").gameObject.SetActive(true);
            Singleton<StackManager>.Instance.SpawnUIScreen("NoInternetConnectionErrorPopup", false, true);
        }

    }

    private void DisplaySuccessfullyPopup()
    {
        Singleton<StackManager>.Instance.SpawnUIScreen("DownloadCompletedPopup", false, true);
    }

    /// <summary>
    /// Same sequence as the photo handler, applied to the Videos panel and without the input lock.
    /// </summary>
    private void OnVideoBundleDownloadCompleted(int bundleId, bool isSuccessfullyDownload)
    {
        if (IsInvoking("InvokeDownloadProcessDisplayPopup"))
        {
            CancelInvoke("InvokeDownloadProcessDisplayPopup");
        }

        //Close the timer or download process popup if it is open
        GameObject currentOpenFullScreenObject = Singleton<StackManager>.Instance.PeekScreen();
        if (currentOpenFullScreenObject != null)
        {
            if (currentOpenFullScreenObject.name.Contains("NextDownloadTimerPopup") || currentOpenFullScreenObject.name.Contains("DownloadProcessDisplayPopup"))
            {
                Destroy(currentOpenFullScreenObject);
                Singleton<StackManager>.Instance.PopScreeen();
            }

        }

        // Stop display downloading progress
        if (IsInvoking("DisplayDownloadingProgressTextForVideoBundle"))
        {
            CancelInvoke("DisplayDownloadingProgressTextForVideoBundle");
        }
   

        Transform Videos_Panel = SelectionDetailsPanel.transform.Find("Videos/Videos_Panel");
        Videos_Panel.Find("Container_" + bundleId + "/Image_downloadBG").gameObject.SetActive(false);
        VideoBundlePercentageText.text = string.Empty;
        isDownloadVideoBundle = false;
       
        if (isSuccessfullyDownload) //Disable image I download 
        {
            Videos_Panel.Find("Container_" + bundleId).gameObject.SetActive(false);
            Invoke("DisplaySuccessfullyPopup",0.5f);
        }
        else
        {
            Videos_Panel.Find("Container_" + bundleId).GetComponent<Image>().raycastTarget = true;
            Videos_Panel.Find("Container_" + bundleId + "/DownloadIcon").gameObject.SetActive(true);
            Singleton<StackManager>.Instance.SpawnUIScreen("NoInternetConnectionErrorPopup", false, true);
        }

    }

    /// <summary>
    /// Stops the progress polls and the pending process popup before unsubscribing. A download that
    /// is still running keeps its state in the manager, and the next OnEnable finds it through
    /// isStartBundleDownload and restarts polling.
    /// </summary>
    void OnDisable()
    {
        // Stop display downloading progress
        if (IsInvoking("DisplayDownloadingProgressTextForImageBundle"))
        {
            CancelInvoke("DisplayDownloadingProgressTextForImageBundle");
        }

        // Stop display downloading progress
        if (IsInvoking("DisplayDownloadingProgressTextForVideoBundle"))
        {
            CancelInvoke("DisplayDownloadingProgressTextForVideoBundle");
        }

        if (IsInvoking("InvokeDownloadProcessDisplayPopup"))
        {
            CancelInvoke("InvokeDownloadProcessDisplayPopup");
        }


        PhotoAssetBundleManager.OnPhotoBundleDownloadCompleted -= OnPhotoBundleDownloadCompleted;
        VideoAssetBundleManager.OnVideoBundleDownloadCompleted -= OnVideoBundleDownloadCompleted;
    }

    /// <summary>
    /// Rebuilds both tabs from the managers' lists. Each bundle not yet downloaded gets its
    /// Container_&lt;Bundle_Id&gt; shown, so the panel needs a child with that name for each
    /// pending id. A bundle whose download has started gets its overlay, its label captured and a
    /// 0.25 s poll. It also sets the matching flag, which keeps new downloads blocked. When no
    /// bundles are pending, the tab's panel is swapped for its empty-state panel.
    /// </summary>
    private void setImageAndVideoBundle()
    {

        List<PhotoDownloadAssetBundleDetails> lstBundleDataLocal = Singleton<PhotoAssetBundleManager>.Instance.lstPhotoBundleDataDetails.FindAll(f => !f.isBundleDownloaded).ToList();
 
        if (lstBundleDataLocal.Count > 0)
        {

            Transform Images_Panel = SelectionDetailsPanel.transform.Find("Images/Images_Panel");

            for (int i = 0; i < lstBundleDataLocal.Count; i++)
            {
                Transform mainContainerTransform = Images_Panel.Find("Container_" + lstBundleDataLocal[i].Bundle_Id).transform;

                mainContainerTransform.gameObject.SetActive(true);

                if (lstBundleDataLocal[i].isStartBundleDownload)
                {
                    isDownloadPhotoBundle = true;
                    
                    mainContainerTransform.Find("Image_downloadBG").gameObject.SetActive(true);
                    mainContainerTransform.Find("DownloadIcon").gameObject.SetActive(false);
                  
                    PhotoBundlePercentageText = mainContainerTransform.Find("Image_downloadBG/Txt_Downloading").GetComponent<Text>();
                  
                    InvokeRepeating("DisplayDownloadingProgressTextForImageBundle", 0, 0.25f);
                }

            }

        }
        else
        {
            SelectionDetailsPanel.transform.Find("Images/Images_Panel").gameObject.SetActive(false);
            SelectionDetailsPanel.transform.Find("Images/NoImages_Panel").gameObject.SetActive(true);
        }

        // The same local list variable is reused for videos. Clear only empties the copy that
        // ToList made.
        lstBundleDataLocal.Clear();
        lstBundleDataLocal = Singleton<VideoAssetBundleManager>.Instance.lstVideoBundleDataDetails.FindAll(f => !f.isBundleDownloaded).ToList();

        if (lstBundleDataLocal.Count > 0)
        {

            Transform Videos_Panel = SelectionDetailsPanel.transform.Find("Videos/Videos_Panel");

            for (int i = 0; i < lstBundleDataLocal.Count; i++)
            { 
                Videos_Panel.Find("Container_" + lstBundleDataLocal[i].Bundle_Id).gameObject.SetActive(true);

                if (lstBundleDataLocal[i].isStartBundleDownload)
                {
                    isDownloadVideoBundle = true;
                    // Taps on the running container are blocked while its download is in progress.
                    Videos_Panel.Find("Container_" + lstBundleDataLocal[i].Bundle_Id).GetComponent<Image>().raycastTarget = false;
                    Videos_Panel.Find("Container_" + lstBundleDataLocal[i].Bundle_Id + "/Image_downloadBG").gameObject.SetActive(true);
                    Videos_Panel.Find("Container_" + lstBundleDataLocal[i].Bundle_Id + "/DownloadIcon").gameObject.SetActive(false);
                    VideoBundlePercentageText = Videos_Panel.Find("Container_" + lstBundleDataLocal[i].Bundle_Id + "/Image_downloadBG/Txt_Downloading").GetComponent<Text>();
                    InvokeRepeating("DisplayDownloadingProgressTextForVideoBundle", 0, 0.25f);
                }
            }

        }
        else
        {
            SelectionDetailsPanel.transform.Find("Videos/Videos_Panel").gameObject.SetActive(false);
            SelectionDetailsPanel.transform.Find("Videos/NoVideos_Panel").gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// Reopens the screen on the tab named by GameUIController.nextScreen_fromParentSection: Videos
    /// opens Videos, and any other value opens Images. The opposite tab is closed first, then the
    /// badge and tab calls run in the same order as in OnEnable.
    /// </summary>
    public void OpenSettingsScreen(int currentScreen)
    {

        CurrentOpenTab = GameUIController.NEXTSCREEN_FROMPARENTSECTION.Images.ToString();

        if (Singleton<GameUIController>.Instance.nextScreen_fromParentSection == GameUIController.NEXTSCREEN_FROMPARENTSECTION.Videos)
        {
            CurrentOpenTab = GameUIController.NEXTSCREEN_FROMPARENTSECTION.Videos.ToString();
        }

        if (Singleton<GameUIController>.Instance.nextScreen_fromParentSection != GameUIController.NEXTSCREEN_FROMPARENTSECTION.Images)
            OpenCloseTabSelectionDetails("Images", false);
        else
            OpenCloseTabSelectionDetails("Videos", false);

        CheckAndFireAnimation(CurrentOpenTab);
        OpenCloseTabSelectionDetails(CurrentOpenTab, true);
        SetbadgeAnimation();
    }


    /// <summary>
    /// Clears a tab's badge on the first visit only. The PlayerPrefs key moves from 0 to 1 and
    /// stays there, and SetbadgeAnimation keeps the badge hidden on every later open.
    /// </summary>
    private void CheckAndFireAnimation(string TabName)
    {
        if (TabName == "Images")
        {
            if (PlayerPrefs.GetInt("BadgeForDownloadImages", 0) == 0)
            {
                PlayerPrefs.SetInt("BadgeForDownloadImages", 1);
                TabSelectionPanel.transform.Find("btn-Images/badge").gameObject.SetActive(false);
            }
        }

        if (TabName == "Videos")
        {
            if (PlayerPrefs.GetInt("BadgeForDownloadVideos", 0) == 0)
            {
                PlayerPrefs.SetInt("BadgeForDownloadVideos", 1);
                TabSelectionPanel.transform.Find("btn-Videos/badge").gameObject.SetActive(false);

            }
        }
    }

    /// <summary>
    /// Buttons are found as btn-&lt;tab&gt; and details as a child named &lt;tab&gt;, so a tab name
    /// must match both. Hiding works through the Canvas enabled flag, so the panel's GameObject
    /// stays active while its tab is closed.
    /// </summary>
    private void OpenCloseTabSelectionDetails(string thisGameObjectName, bool isOpen)
    {
        GameObject Btn_Tab = TabSelectionPanel.transform.Find("btn-" + thisGameObjectName).gameObject;
        Btn_Tab.transform.Find("Selectbtn").gameObject.SetActive(isOpen);
        Btn_Tab.transform.Find("Txt-Deselect").gameObject.SetActive(!isOpen);

        SelectionDetailsPanel.transform.Find(thisGameObjectName).GetComponent<Canvas>().enabled = isOpen;
    }

    private void SetbadgeAnimation()
    {
        if (PlayerPrefs.GetInt("BadgeForDownloadImages", 0) == 1)
        {
            TabSelectionPanel.transform.Find("btn-Images/badge").gameObject.SetActive(false);
        }
        if (PlayerPrefs.GetInt("BadgeForDownloadVideos", 0) == 1)
        {
            TabSelectionPanel.transform.Find("btn-Videos/badge").gameObject.SetActive(false);
      
        }
    }

    public void onTabButtonClicked(GameObject thisGameObject)
    {
        // The tab name is the part after the first dash, so btn-Videos gives Videos.
        string name = thisGameObject.name.Split('-')[1];

        if (!InputController.canInput)
            return;

        // A tap on the tab that is already open does nothing: no sound and no input lock.
        if (name == CurrentOpenTab)
            return;

        Singleton<AudioManager>.Instance.PlayButtonClickSound();
        Singleton<InputController>.Instance.DisableInputForDelay(0.5f);


        CheckAndFireAnimation(name);
        // The new tab opens before the old one closes. CurrentOpenTab changes only after both
        // calls have used its old value.
        OpenCloseTabSelectionDetails(name, true);
        OpenCloseTabSelectionDetails(CurrentOpenTab, false);

        CurrentOpenTab = name;
 
    }

    public void onCloseButtonPressed(GameObject thisGameObject)
    {
        if (!InputController.canInput)
            return;

        Singleton<AudioManager>.Instance.PlayButtonClickSound();
        
        Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
        // Shrinks the popup and closes it after 0.5 s, the same span for which input stays locked,
        // so no tap lands during the animation.
        Singleton<CommonAnimationController>.Instance.Object_Scale_Animation(thisGameObject.transform, 0);
        Invoke("Close", 0.5f);
    }

    private void Close()
    { 
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }

    public void onDownloadImageBundleClick(Transform thisTransform)
    {
        if (!InputController.canInput)
            return;

        Singleton<AudioManager>.Instance.PlayButtonClickSound();
        Singleton<InputController>.Instance.DisableInputForDelay(0.5f);

        // Decision order: when offline, the no-internet popup is shown. If isCanDownloadPopup
        // allows it, a new download starts. Otherwise a second tap on the item being downloaded
        // shows the process popup, and a tap on any other item shows the running popup while the
        // daily flag is true. When that flag is false, isCanDownloadPopup has already shown the
        // timer popup.
        if (Singleton<GameUIController>.Instance.isInternetAvailable())
        {
            if (isCanDownloadPopup())
            {
                isDownloadPhotoBundle = true;
                Singleton<GameUIController>.Instance.nextScreen_fromParentSection = GameUIController.NEXTSCREEN_FROMPARENTSECTION.Images;
                // The bundle id is the part of the container name after the underscore, so
                // Container_3 downloads bundle 3.
                Singleton<PhotoAssetBundleManager>.Instance.DownloadAssetFromServer(int.Parse(thisTransform.name.Split('_')[1]));

                thisTransform.Find("Image_downloadBG").gameObject.SetActive(true);
                thisTransform.Find("DownloadIcon").gameObject.SetActive(false);

                PhotoBundlePercentageText = thisTransform.Find("Image_downloadBG/Txt_Downloading").GetComponent<Text>();

                //Loading text
                if (IsInvoking("DisplayDownloadingProgressTextForImageBundle"))
                {
                    // An older poll is cancelled first, because InvokeRepeating would otherwise
                    // add a second repeating call on the same method.
                    CancelInvoke("DisplayDownloadingProgressTextForImageBundle");
                }

                downloadingItemName = thisTransform.name;
               
                PhotoBundlePercentageText.text = string.Empty;
                InvokeRepeating("DisplayDownloadingProgressTextForImageBundle", 0, 0.25f);

                // Unless the completion handler cancels it first, the process popup opens 5 s
                // after the tap.
                Invoke("InvokeDownloadProcessDisplayPopup", 5f);

            }
            else if (downloadingItemName == thisTransform.name)
            {
                InvokeDownloadProcessDisplayPopup();
            }
            else if (Singleton<MutliDownloadTimerController>.Instance.isDownloadAssetBundleForToday)
            {
                InvokeDownloadRunningPopup();
            }
        }
        else
        {
            Singleton<StackManager>.Instance.SpawnUIScreen("NoInternetConnectionErrorPopup", false, true);
        }


    }

    /// <summary>
    /// Video counterpart of onDownloadImageBundleClick, with the same decision order and the same
    /// name parsing.
    /// </summary>
    public void onDownloadVideoBundleClick(Transform thisTransform)
    {
        if (!InputController.canInput)
            return;

        Singleton<AudioManager>.Instance.PlayButtonClickSound();
        Singleton<InputController>.Instance.DisableInputForDelay(0.5f);

        if (Singleton<GameUIController>.Instance.isInternetAvailable())
        {
            if (isCanDownloadPopup())
            {
                isDownloadVideoBundle = true;

                Singleton<GameUIController>.Instance.nextScreen_fromParentSection = GameUIController.NEXTSCREEN_FROMPARENTSECTION.Videos;
                Singleton<VideoAssetBundleManager>.Instance.DownloadAssetFromServer(int.Parse(thisTransform.name.Split('_')[1]));

                thisTransform.Find("Image_downloadBG").gameObject.SetActive(true);
                thisTransform.Find("DownloadIcon").gameObject.SetActive(false);

                VideoBundlePercentageText = thisTransform.Find("Image_downloadBG/Txt_Downloading").GetComponent<Text>();

                //Loading text
                if (IsInvoking("DisplayDownloadingProgressTextForVideoBundle"))
                {
                    CancelInvoke("DisplayDownloadingProgressTextForVideoBundle");
                }

                downloadingItemName = thisTransform.name;
   
                VideoBundlePercentageText.text = string.Empty;
              
                InvokeRepeating("DisplayDownloadingProgressTextForVideoBundle", 0, 0.25f);

                Invoke("InvokeDownloadProcessDisplayPopup", 5f);
            }
            else if (downloadingItemName == thisTransform.name)
            {
                InvokeDownloadProcessDisplayPopup();
            }
            else if(Singleton<MutliDownloadTimerController>.Instance.isDownloadAssetBundleForToday)
            {
                InvokeDownloadRunningPopup();
            }
        }
        else
        {
            Singleton<StackManager>.Instance.SpawnUIScreen("NoInternetConnectionErrorPopup", false, true);
        }


    }

    /// <summary>
    /// Both checks always run, so one call can cancel the pending process popup and also open the
    /// timer popup. Example: with a photo download running and the daily flag true, it returns
    /// false without opening any popup, and the caller chooses the process or running popup.
    /// </summary>
    private bool isCanDownloadPopup()
    { 
        bool isDownload = true;
        if (isDownloadPhotoBundle || isDownloadVideoBundle)
        {
            isDownload = false;
            CancelInvoke("InvokeDownloadProcessDisplayPopup");
        }

        if (!Singleton<MutliDownloadTimerController>.Instance.isDownloadAssetBundleForToday)
        {
            isDownload = false;
            Singleton<StackManager>.Instance.SpawnUIScreen("NextDownloadTimerPopup", false, true);
        }
  
        return isDownload;
    }

    private void DisplayDownloadingProgressTextForImageBundle()
    {
        // Runs every 0.25 s, reads the manager's progress and appends a percent sign, so a
        // progress of 42 shows as 42%.
        PhotoBundlePercentageText.text = Singleton<PhotoAssetBundleManager>.Instance.downloadingProgress + "%";
    }

    private void DisplayDownloadingProgressTextForVideoBundle()
    {
        VideoBundlePercentageText.text = Singleton<VideoAssetBundleManager>.Instance.downloadingProgress + "%";
    }

    private void OpenDownloadPercentageDialog()
    {
        Singleton<StackManager>.Instance.SpawnUIScreen("NextDownloadTimerPopup", false, true);
    }

    private void InvokeDownloadProcessDisplayPopup()
    {
        // Spawns the popup and turns on its message line at Main_Content/txt_message.
        GameObject DownloadProcessDisplay = Singleton<StackManager>.Instance.SpawnUIScreen("DownloadProcessDisplayPopup", false, true);
        DownloadProcessDisplay.transform.Find("Main_Content/txt_message").gameObject.SetActive(true);
    }

    private void InvokeDownloadRunningPopup()
    {
        Singleton<StackManager>.Instance.SpawnUIScreen("DownloadingRunning", false, true);
    }
}
