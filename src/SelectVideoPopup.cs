/*
 * Fills the video choice popup from the video bundle manager and routes each tap either into
 * gameplay or to a download prompt. Start shows a button for each downloaded bundle and offers
 * download buttons for missing bundles further down the list. It also stores the downloaded ids on
 * the manager as a comma-separated list. A tap looks its id up in the list captured at Start. A
 * downloaded bundle starts gameplay after the balloon animation; any other bundle opens a download
 * popup, or the no-internet popup when offline.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SelectVideoPopup : MonoBehaviour {

    [SerializeField]
    private Transform videoCategoriesPanel;
    [SerializeField]
    private Transform DownloadCategoriesPanel;
    [SerializeField]
    private Transform downloadTextPanel;
    private List<PhotoDownloadAssetBundleDetails> lstBundleDataLocal;
	// Use this for initialization
	void Start () {
        setDisplayVideoDatails();
	}

    private void setDisplayVideoDatails()
    {
        string videoSquenceList = string.Empty;
        lstBundleDataLocal = Singleton<VideoAssetBundleManager>.Instance.lstVideoBundleDataDetails.ToList();
        bool isShowDownload = false;
        for (int i = 0; i < lstBundleDataLocal.Count; i++)
        {
            if (lstBundleDataLocal[i].isBundleDownloaded)
            {
                // Downloaded ids build the sequence with a trailing comma, for example 1,2,5, and
                // the last character is removed further down.
                videoSquenceList = videoSquenceList + lstBundleDataLocal[i].Bundle_Id + ",";
                videoCategoriesPanel.Find("Btn_" + lstBundleDataLocal[i].Bundle_Id).gameObject.SetActive(true);
            }
            else
            {
                // Missing bundles at list index 0 to 3 get no download button; download buttons
                // appear only for later entries.
                if (i > 3)
                {
                    isShowDownload = true;
                    Transform downloadBtn = DownloadCategoriesPanel.Find("Btn_" + lstBundleDataLocal[i].Bundle_Id);
                    downloadBtn.gameObject.SetActive(true);

                    if (lstBundleDataLocal[i].isStartBundleDownload)
                    {
                        downloadBtn.GetComponent<Image>().raycastTarget = false;
                    }
                }
          
            }
        }

        // When no download button is shown, the caption and the download panel are hidden.
        if (!isShowDownload)
        {
            downloadTextPanel.gameObject.SetActive(false);
            DownloadCategoriesPanel.gameObject.SetActive(false);
        }

        videoSquenceList = videoSquenceList.Remove(videoSquenceList.Length - 1);
        Singleton<VideoAssetBundleManager>.Instance.gameplayVideoSequenceList = videoSquenceList;
    }
    public void onCloseBtnClick()
    {
        if (!InputController.canInput)
            return;

        Singleton<AudioManager>.Instance.PlayButtonClickSound();

        Singleton<StackManager>.Instance.OnBackButtonPressed(false);

        Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
    }

    public void OnVideoBtnClicked(GameObject button)
    {
        if (!InputController.canInput)
            return;

        Singleton<AudioManager>.Instance.PlayButtonClickSound();
        Singleton<InputController>.Instance.DisableInputForDelay(0.5f);

        // The id is the part of the button name after the underscore, so Btn_5 is bundle 5.
        int clickBundleId = int.Parse(button.name.Split('_')[1]);
        int findIndex = lstBundleDataLocal.FindIndex(f => f.Bundle_Id == clickBundleId);

        if (lstBundleDataLocal[findIndex].isBundleDownloaded)
        {
            Singleton<VideoAssetBundleManager>.Instance.gameplayVideoClickId = clickBundleId;
            SpawnVideoModeGameplay();
        }
        else if (Singleton<GameUIController>.Instance.isInternetAvailable())
        {
            // Marks Videos as the source, so OpenSettingsScreen on the download screen opens its
            // Videos tab.
            Singleton<GameUIController>.Instance.nextScreen_fromParentSection = GameUIController.NEXTSCREEN_FROMPARENTSECTION.Videos;
            Singleton<StackManager>.Instance.SpawnUIScreen("DownloadFromSettingScreenPopup", false, true);
        }
        else
        {
            Singleton<StackManager>.Instance.SpawnUIScreen("NoInternetConnectionErrorPopup", false, true);
        }
     
    }

    private void SpawnVideoModeGameplay()
    {
        Singleton<GameUIController>.Instance.ShowBalloonAnimation(true);
        // Input stays locked for 2.5 s, which covers the 0.8 s wait and continues into the start
        // of gameplay.
        Singleton<InputController>.Instance.DisableInputForDelay(2.5f);

        Invoke("StartGame", 0.8f);

    }

    private void StartGame()
    {
        // Closes this popup before GamePlay is pushed onto the stack.
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
        Singleton<StackManager>.Instance.SpawnUIScreen("GamePlay", false, true);
    }
}
