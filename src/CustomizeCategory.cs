/*
 * Shows the category buttons for photo bundles that are downloaded and records which category the
 * user picks. On Start it may also show the reset-download popup once, then activates each button
 * whose CategoryName matches a downloaded bundle. Selecting a category stores its name in
 * ObjectsCategoriesManager.SelectedCustomizeCategory before the sub-category screen is spawned.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class CustomizeCategoryButtonList
{
    public Button button;
    public string CategoryName;
}


public class CustomizeCategory : MonoBehaviour
{

    #region Variable Declaration

    [SerializeField]
    private List<CustomizeCategoryButtonList> lstCategoryButton = new List<CustomizeCategoryButtonList>();

    #endregion

    void Start()
    {
        int photoBundleCount = Singleton<PhotoAssetBundleManager>.Instance.lstPhotoBundleDataDetails.Count;
       
        // The value 1 shows the reset popup once: it is rewritten to 2 before the popup appears,
        // so later visits skip it. Input is blocked for the same 0.5 s that the popup is delayed.
        if(PlayerPrefs.GetInt("isNotesForRecetDownload", 0) == 1)
        {
            PlayerPrefs.SetInt("isNotesForRecetDownload", 2);
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Invoke("ShowResetDownloadDataPopup", 0.5f);
        }

        int btnCount = lstCategoryButton.Count;
        // Only buttons whose CategoryName matches a downloaded bundle are switched on. Nothing
        // here deactivates a button, so the others keep their scene state.
        for (int i = 0; i < photoBundleCount; i++)
        {
            if (Singleton<PhotoAssetBundleManager>.Instance.lstPhotoBundleDataDetails[i].isBundleDownloaded == true)
            {
                for (int j = 0; j < btnCount; j++)
                {
                    if (lstCategoryButton[j].CategoryName == Singleton<PhotoAssetBundleManager>.Instance.lstPhotoBundleDataDetails[i].CategoryName)
                    {
                        lstCategoryButton[j].button.gameObject.SetActive(true);
                    }
                }
            }
        }
        
    }

    private void ShowResetDownloadDataPopup()
    {
        Singleton<StackManager>.Instance.SpawnUIScreen("ResetDownloadDataPopup", false, true);
    }

    public void OnSelectCategory(Transform CategoryName) 
    {
        int btnCount = lstCategoryButton.Count;
        string CategoryTitle = string.Empty;
        // Matches by GameObject name. With no match the selected category becomes an empty string,
        // and with several matches the last one wins.
        for (int i = 0; i < btnCount; i++)
        {
            if(lstCategoryButton[i].button.name == CategoryName.name)
            {
                CategoryTitle = lstCategoryButton[i].CategoryName;  
            }
        }

        // This is written even while input is blocked, because only the popup spawn checks
        // canInput.
        Singleton<ObjectsCategoriesManager>.Instance.SelectedCustomizeCategory = CategoryTitle;

        SpawnSubCategoryPopup();

    }

    private void SpawnSubCategoryPopup()
    {
        if (InputController.canInput == true)
        {
            Singleton<AudioManager>.Instance.PlayButtonClickSound();  
            Singleton<StackManager>.Instance.SpawnUIScreen("Customize_SubCategory", false, true);
        }
    }

    public void onCloseButtonPressed(GameObject thisGameObject)
    {
        if (InputController.canInput == true)
        {
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<CommonAnimationController>.Instance.Object_Scale_Animation(thisGameObject.transform, 0);
            // Close runs after the same 0.5 s used for the scale animation and the input block.
            Invoke("Close", 0.5f);
        }
    }

    private void Close()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }
}
