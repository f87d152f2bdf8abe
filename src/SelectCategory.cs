/*
 * Category picker for picture mode. Each CategoryButtonList pairs a button with a category string.
 * CheckCategoryEnableDisable matches these against ObjectsCategoriesManager's categories and sets
 * each button's Download, Toogle_true and Toggle_false children, counting enabled ones in
 * CurrentSelectedBtn. A tap toggles a downloaded category, or starts or shows the download for the
 * rest. Select-all works on the comma-joined list of downloaded names built on Start, and a
 * successful photo bundle download reruns the check.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

/// <summary>
/// Serializable so Unity shows and edits the button/name pairs in the inspector.
/// </summary>
[Serializable]
public class CategoryButtonList
{
    public Button button;
    /// <summary>
    /// Matched with Contains against category names, so "Animals_Farm" would match a category named
    /// "Animals".
    /// </summary>
    public string CategoryName;
}

public class SelectCategory : MonoBehaviour
{
    [SerializeField]
	GameObject SelectAllToggle_On;
	[SerializeField]
	GameObject SelectAllToggle_Off;
	public List<CategoryButtonList> lstCategoryButton= new List<CategoryButtonList>();

	/// <summary>
	/// Number of categories currently shown as on; a tap can switch one off only while this is
	/// above 1, so at least one stays on.
	/// </summary>
	private int CurrentSelectedBtn;
	/// <summary>
	/// Comma-joined names of downloaded categories, such as "A,B" once the trailing comma is
	/// trimmed; passed to the select-all calls.
	/// </summary>
	private string totalBandleDownloadString=string.Empty;

	void Start()
	{
		CheckCategoryEnableDisable (true);

		// A stored 1 shows the reset-data popup once, and writing 2 stops it on later opens. The 1
		// s input lock covers the 0.5 s wait.
		if (PlayerPrefs.GetInt ("isNotesForRecetDownload", 0) == 1) {
			
			PlayerPrefs.SetInt ("isNotesForRecetDownload", 2);
			Singleton<InputController>.Instance.DisableInputForDelay (1f);
			Invoke("ShowResetDownloadDataPopup",0.5f);
		}

		List<Transform> lst_Tr = new List<Transform> ();

		foreach (CategoryButtonList categorylist in lstCategoryButton) {

			// Buttons whose Download child the check above hid are collected so they can be moved
			// to the front.
			if (!categorylist.button.transform.Find ("Download").gameObject.activeSelf) {

				lst_Tr.Add (categorylist.button.transform);

			}
		}
		// Walking backwards and moving each one to first sibling keeps their order. For B1, B2,
		// B3, B3 moves first, then B2, then B1, so the top reads B1, B2, B3.
		for (int i = lst_Tr.Count; i > 0; i--) {
		
			Transform tr = lst_Tr [i - 1];
			tr.SetAsFirstSibling ();

		}

		lst_Tr.Clear ();
	}

    void ShowResetDownloadDataPopup()
    {
        Singleton<StackManager>.Instance.SpawnUIScreen("ResetDownloadDataPopup", false, true);
    }

    void OnEnable()
    {
        PhotoAssetBundleManager.OnPhotoBundleDownloadCompleted += OnPhotoBundleDownloadCompleted;
    }

    void OnDisable()
    {
        PhotoAssetBundleManager.OnPhotoBundleDownloadCompleted -= OnPhotoBundleDownloadCompleted;
    }


    void OnPhotoBundleDownloadCompleted(int ID, bool IsSuccefullyDownload)
    {
        if (IsSuccefullyDownload)
        {
            // The string is emptied first because a call passing true appends every downloaded
            // name again.
            totalBandleDownloadString = string.Empty;
            CheckCategoryEnableDisable(true);
        }
    }

	void CheckSelectAllbtn()
	{
		if (IsSelectAllOn ()) {
			
			EnableSelectAllButton ();


		} 
		else 
		{
			DisableSelectAllButton ();
		}
	}

	/// <summary>
	/// Returns false as soon as a downloaded button's Toogle_true child is not active in the
	/// hierarchy. Buttons with no downloaded match are skipped, and an empty list returns true.
	/// </summary>
	bool IsSelectAllOn()
	{
		bool isAllEnable = true;
		bool isCurrentCategoryAvailabel = false;

		int buttonListCount = lstCategoryButton.Count;
		int _listOfCategoriesCount = Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories.Count;

		for (int j = 0; j < buttonListCount; j++) 
		{
			bool isCurrentButtonAvailble = false;
			for (int i = 0; i < _listOfCategoriesCount; i++) {


                if (Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].isDownloadedFromAssetBundle && lstCategoryButton[j].CategoryName.Contains(Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].Categoryname))
                    {

						isCurrentButtonAvailble = true;
						isCurrentCategoryAvailabel = true;
						break;

				}
			}

			if (isCurrentButtonAvailble) {

				if (isCurrentCategoryAvailabel && !lstCategoryButton [j].button.transform.Find ("Toogle_true").gameObject.activeInHierarchy) {
					isAllEnable = false;
					break;
				}
				isCurrentCategoryAvailabel = false;
			}
		}
		return isAllEnable;
	}


	void CheckCategoryEnableDisable(bool isCalledFromStart = false)
	{
		int listOfCatCount = Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories.Count;
		int buttonC = lstCategoryButton.Count;

		bool isAllCategorEnable = true;

		// The counter is rebuilt from zero, adding one for each matching pair of button and
		// downloaded, enabled category.
		CurrentSelectedBtn = 0;

		for (int i = 0; i < listOfCatCount; i++)
        {

			for (int j = 0; j < buttonC; j++) {

				if (lstCategoryButton [j].CategoryName.Contains (Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories [i].Categoryname)) {

                    if (Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].isDownloadedFromAssetBundle)
                        {

						// Names are appended only when called with true, so select-all refreshes,
						// which pass false, leave the list unchanged.
						if (isCalledFromStart) 
						{
                                totalBandleDownloadString += Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].Categoryname + ",";

						}

						// Removing CurrentDownloadCategoryDetails marks the button as downloaded.
						// OnButtonClicked toggles buttons without it and treats buttons with it as
						// download buttons.
						Destroy (lstCategoryButton [j].button.transform.GetComponent <CurrentDownloadCategoryDetails>());

						lstCategoryButton [j].button.transform.Find ("Download").gameObject.SetActive (false);

						GameObject gameOn = lstCategoryButton [j].button.transform.Find ("Toogle_true").gameObject;
						GameObject gameOff = lstCategoryButton [j].button.transform.Find ("Toggle_false").gameObject;

						if (Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories [i].IsCategoryEnable) {

							CurrentSelectedBtn++;

							gameOn.SetActive (true);
							gameOff.SetActive (false);
						}
						else 
						{

							isAllCategorEnable = false;

							gameOn.SetActive (false);
							gameOff.SetActive (true);

						}


					} else {

						lstCategoryButton [j].button.transform.Find ("Download").gameObject.SetActive (true);

					}

				}

			}
		}

		if (isCalledFromStart) 
		{

			// Select-all shows on only when no downloaded category is disabled; with nothing
			// downloaded it also shows on.
			if (isAllCategorEnable) 
			{
				EnableSelectAllButton ();
			}
			else 
			{
				DisableSelectAllButton ();
			}
			// Drops the trailing comma: "A,B," becomes "A,B".
			if (totalBandleDownloadString.Length > 0)
				totalBandleDownloadString =	totalBandleDownloadString.Remove(totalBandleDownloadString.Length - 1);


		}

	}

	public void OnButtonClicked(Transform CategoryName)
	{
		if (InputController.canInput) {
			if (!CategoryName.GetComponent <CurrentDownloadCategoryDetails>()) {

				GameObject gameOn = CategoryName.Find ("Toogle_true").gameObject;
				GameObject gameOff = CategoryName.Find ("Toggle_false").gameObject;

				// Switching off needs the count above 1. With one left on, the tap changes nothing
				// on screen but still reports the on state below.
				if (gameOn.activeInHierarchy && CurrentSelectedBtn > 1) {

					gameOn.SetActive (false);

					if (CurrentSelectedBtn > 0) {

						CurrentSelectedBtn--;
					}

					gameOff.SetActive (true);


				} else if (gameOff.activeInHierarchy) {

					CurrentSelectedBtn++;

					gameOn.SetActive (true);
					gameOff.SetActive (false);
				}
				int buttonC = lstCategoryButton.Count;
				for (int j = 0; j < buttonC; j++) 
				{

					// Buttons are matched by GameObject name, and the first match's category
					// string and new state go to ObjectsCategoriesManager.
					if (CategoryName.name == lstCategoryButton [j].button.name) 
					{
						Singleton<ObjectsCategoriesManager>.Instance.EnableDisableCategory (lstCategoryButton [j].CategoryName, gameOn.activeInHierarchy);
						break;
					}
				}
				Singleton<AudioManager>.Instance.PlayButtonClickSound ();
				CheckSelectAllbtn ();

			} else {


				if (Singleton<GameUIController>.Instance.isInternetAvailable ()) {

				
					int CategoryIdFromDownload = CategoryName.GetComponent <CurrentDownloadCategoryDetails> ().currentId;

					// Finds the bundle entry whose Bundle_Id equals the currentId stored on the
					// button.
					int indexAtBundleData = Singleton<PhotoAssetBundleManager>.Instance.lstPhotoBundleDataDetails.FindIndex (delegate(PhotoDownloadAssetBundleDetails f) {
						return f.Bundle_Id == CategoryIdFromDownload;
					});

					// A bundle neither downloaded nor started opens the download screen for its
					// category. One started but unfinished opens the progress screen. A finished
					// bundle does nothing here.
					if (!Singleton<PhotoAssetBundleManager>.Instance.lstPhotoBundleDataDetails [indexAtBundleData].isBundleDownloaded && !Singleton<PhotoAssetBundleManager>.Instance.lstPhotoBundleDataDetails [indexAtBundleData].isStartBundleDownload) {

						Singleton<ObjectsCategoriesManager>.Instance.SelectedCustomizeCategory = Singleton<PhotoAssetBundleManager>.Instance.lstPhotoBundleDataDetails [indexAtBundleData].CategoryName;

						Singleton<AudioManager>.Instance.PlayButtonClickSound ();
						Singleton<StackManager>.Instance.SpawnUIScreen ("Customize_SubCategory_Download", false, true);
						Singleton<InputController>.Instance.DisableInputForDelay (0.5f);
					} else if (Singleton<PhotoAssetBundleManager>.Instance.lstPhotoBundleDataDetails [indexAtBundleData].isStartBundleDownload && !Singleton<PhotoAssetBundleManager>.Instance.lstPhotoBundleDataDetails [indexAtBundleData].isBundleDownloaded) {
						Singleton<AudioManager>.Instance.PlayButtonClickSound ();

						Singleton<StackManager>.Instance.SpawnUIScreen ("DownloadingRunning", false, true);
						Singleton<InputController>.Instance.DisableInputForDelay (0.5f);
					}
				} else {
					Singleton<AudioManager>.Instance.PlayButtonClickSound ();
					Singleton<StackManager>.Instance.SpawnUIScreen ("NoInternetConnectionErrorPopup", false, true);
					Singleton<InputController>.Instance.DisableInputForDelay (0.5f);
				}

			}
			}

	}

	/// <summary>
	/// With select-all on, every listed category is disabled and the counter set to 1; otherwise
	/// all are enabled and it is set to 0. The closing check then recounts from the manager's
	/// flags.
	/// </summary>
	public void OnSelectAllCategory()
	{
		if(SelectAllToggle_On.activeInHierarchy)
		{
			CurrentSelectedBtn = 1;
			Singleton<ObjectsCategoriesManager>.Instance.disableAllCategory (totalBandleDownloadString);
			DisableSelectAllButton ();
		}
		else
		{
			Singleton<ObjectsCategoriesManager>.Instance.EnableAllCategory (totalBandleDownloadString);
			CurrentSelectedBtn = 0;
			EnableSelectAllButton ();
		}
		Singleton<AudioManager>.Instance.PlayButtonClickSound ();
		CheckCategoryEnableDisable ();
	}

	public void OnPlayBtnClicked()
	{
		if (InputController.canInput) {
			Singleton<AudioManager>.Instance.PlayButtonClickSound ();
			Singleton<GameUIController>.Instance.ShowBalloonAnimation (true);
			// StartGame runs 0.8 s after the balloon animation starts, stepping back once and then
			// spawning "GamePlay".
			Invoke ("StartGame", 0.8f);
		}
	}

	void StartGame()
	{
		
		Singleton<StackManager>.Instance.OnBackButtonPressed (false);
		Singleton<StackManager>.Instance.SpawnUIScreen ("GamePlay",false,true);

	}

	public void OnCloseBtnPressed()
	{
		if (InputController.canInput) {
			Singleton<AudioManager>.Instance.PlayButtonClickSound ();
			Singleton<StackManager>.Instance.OnBackButtonPressed (false);
			Singleton<InputController>.Instance.DisableInputForDelay (0.5f);
		}
	}

	void EnableSelectAllButton()
    {
        SelectAllToggle_On.SetActive(true);
        SelectAllToggle_Off.SetActive(false); 
    }

    void DisableSelectAllButton()
    {
        SelectAllToggle_On.SetActive(false);
        SelectAllToggle_Off.SetActive(true);
    }

    /// <summary>
    /// Uses the same bundle lookup as a tap but without the internet check, and acts only when the
    /// bundle is neither downloaded nor started.
    /// </summary>
    public void OnDownloadbuttonClick(int CategoryIdFromDownload)
	{
		if (InputController.canInput) {

			int indexAtBundleData = Singleton<PhotoAssetBundleManager>.Instance.lstPhotoBundleDataDetails.FindIndex(delegate(PhotoDownloadAssetBundleDetails f)
				{
					return f.Bundle_Id == CategoryIdFromDownload;
				});

			if (!Singleton<PhotoAssetBundleManager>.Instance.lstPhotoBundleDataDetails[indexAtBundleData].isBundleDownloaded && !Singleton<PhotoAssetBundleManager>.Instance.lstPhotoBundleDataDetails[indexAtBundleData].isStartBundleDownload)
			{

				Singleton<ObjectsCategoriesManager>.Instance.SelectedCustomizeCategory = Singleton<PhotoAssetBundleManager>.Instance.lstPhotoBundleDataDetails[indexAtBundleData].CategoryName;

				Singleton<AudioManager>.Instance.PlayButtonClickSound();
				Singleton<StackManager>.Instance.SpawnUIScreen("Customize_SubCategory_Download", false, true);
				Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			}
		}
	
	}

}
