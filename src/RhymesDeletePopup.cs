/*
 * Lists the downloaded rhymes packs that can be deleted and hands a chosen row to the confirmation
 * popup. Start builds one row for each downloaded pack except id 1, named "Rhymes_<id>" so
 * DeleteRhymesDataPopup can parse the id back. Tapping a row's delete button blocks input, then
 * spawns the confirmation screen and gives it the row. Closing steps back and reopens the
 * RhymesSettings screen; after a deletion the confirmation popup calls onShowNoRhymesMessage
 * through the singleton.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
public class RhymesDeletePopup : Singleton<RhymesDeletePopup>
{
    public GameObject RhymesContainer;
    public GameObject defaultRhymesObject;
    [SerializeField] private RectTransform HeaderTxt_Rect;
    [SerializeField] private RectTransform BackBtn_Rect;
    Transform selectChild;
    /// <summary>
    /// Set when the component is created, as height over width; e.g. 2436/1125 is about 2.17, which
    /// triggers the adjusted layout in Start.
    /// </summary>
    float AspectRatio = (float)Screen.height / (float)Screen.width;
    public GameObject NoRhymesText;
    private List<PhotoDownloadAssetBundleDetails> RhymesList;
    private int idForSelectedRhymesForDelete;
    ArrayList enableRhymes = new ArrayList();

    void Start()
    {
        RhymesList = Singleton<RhymesAssetBundleManager>.Instance.lstRhymesBundleDataDetails.ToList();
        int count = RhymesList.Count;
        int downloadedCount = 0;
        for (int i = 0; i < count; i++)
        {
            PhotoDownloadAssetBundleDetails item = RhymesList[i];
            // Pack 1 never gets a row, so it cannot be deleted here.
            if (item.isBundleDownloaded && item.Bundle_Id != 1)
            {
                downloadedCount++;
                GameObject rhymesItem = Instantiate(defaultRhymesObject);
                rhymesItem.transform.SetParent(RhymesContainer.transform);
                rhymesItem.transform.name = "Rhymes_" + item.Bundle_Id;
                RectTransform itemRect = rhymesItem.GetComponent<RectTransform>();
                itemRect.localScale = Vector3.one;
                itemRect.anchoredPosition3D = Vector3.zero;
                rhymesItem.transform.Find("RhymesName").GetComponent<Text>().text = item.CategoryName;
                rhymesItem.SetActive(true);
            }
        }
        // With fewer than five rows, vertical scrolling is turned off.
        if (downloadedCount < 5)
        {
            RectTransform scroll_rect = RhymesContainer.transform.parent.gameObject.GetComponent<RectTransform>();

            scroll_rect.GetComponent<ScrollRect>().vertical = false;
        }
        // Adds one for pack 1, which has no row: with no deletable rows the value is 1 and the
        // empty message shows.
        onShowNoRhymesMessage(downloadedCount+1);
        if (AspectRatio > 2)
        {
            SetUI_ForIphoneX();
        }
    }
    private void SetUI_ForIphoneX()
    {
        HeaderTxt_Rect.anchoredPosition3D = new Vector3(0, -50, 0);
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
                if (_toggle[i] != string.Empty && _toggle[i] != null && !enableRhymes.Contains(int.Parse(_toggle[i])))
                {
                    enableRhymes.Add(int.Parse(_toggle[i]));
                }
            }
        }
        
    }
    public void onShowNoRhymesMessage(int count)
    {
        // Shown when the count is below 2, i.e. 0 or 1.
        NoRhymesText.SetActive((count<2));
    }
    public void onCloseClick(GameObject currentItem)
    {
        Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
        Singleton<CommonAnimationController>.Instance.Object_Scale_Animation(currentItem.transform, 0);
        Singleton<AudioManager>.Instance.PlayButtonClickSound();
        Invoke("onBackClick", 0.4f);
    }
    void onBackClick()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
        Singleton<StackManager>.Instance.SpawnUIScreen("RhymesSettings",false,true);
    }
    public void onDeleteRhymesClick(GameObject currentItem)
    {
        if (InputController.canInput)
        {
            // Input stays blocked for 2 s, covering the 0.4 s delay and the spawn of the
            // confirmation screen.
            Singleton<InputController>.Instance.DisableInputForDelay(2f);
            Singleton<CommonAnimationController>.Instance.Object_Scale_Animation(currentItem.transform.Find("DeleteBtn").transform, 0);
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            selectChild = currentItem.transform;
            Invoke("deleteChild",0.4f);
        }
    }
    void deleteChild()
    {
        GameObject popup = Singleton<StackManager>.Instance.SpawnUIScreen("DeleteRhymesFromGamePortrait", false, true);
        // Set after spawning, so the confirmation's OnEnable has already run before it receives
        // the row.
        popup.GetComponent<DeleteRhymesDataPopup>().ObjToDelete = selectChild;
        selectChild = null;
    }
}
