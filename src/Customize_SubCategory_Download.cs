/*
 * Builds a tabbed item checklist for the category in
 * ObjectsCategoriesManager.SelectedCustomizeCategory. It creates one named tab button and one
 * named detail panel per subcategory, with a Toggle per item in each panel. Toggle changes are
 * written straight to the manager, with no rule about keeping an item enabled and no select-all
 * indicator. Tab clicks swap which panel's Canvas is enabled, tracked in CurrentOpenTab. The
 * download button records Images as the next screen on GameUIController before spawning a popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class Customize_SubCategory_Download : MonoBehaviour
{
    [SerializeField]
    private Text Title;
    [SerializeField]
    private GameObject Template_Subcategory, Template_Item, Template_panel;
    [SerializeField]
    private Transform TabSelectionPanel,SelectionDetailsPanel;
    /// <summary>
    /// Holds the open subcategory's name, which is also the subcategory passed to the manager on
    /// every toggle change.
    /// </summary>
    [SerializeField]
    private string CurrentOpenTab=string.Empty;

    void Awake()
    {
        // SelectedCustomizeCategory must already be set when this object awakes.
        Title.text = Singleton<ObjectsCategoriesManager>.Instance.SelectedCustomizeCategory;
        CreateTabClickField();
    }

    void Start()
    {
        
    }

    private void CreateTabClickField()
    {
        int CategoriesCount = Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories.Count;
        for (int i = 0; i < CategoriesCount; i++)
        {
            if (Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].Categoryname == Singleton<ObjectsCategoriesManager>.Instance.SelectedCustomizeCategory)
            {
                int SubCategoryCount = Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].ListOfSubCategories.Count;
                for (int j = 0; j < SubCategoryCount; j++)
                {                    
                    onSpawnsubcategory(i, j);
                    CreateSelectionDetailPanel(Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].ListOfSubCategories[j]);                    
                }
                // The first child of the tab panel becomes the open tab, so at least one
                // subcategory is expected.
                CurrentOpenTab = TabSelectionPanel.GetChild(0).name;
                OpenCloseTabSelectionDetails(CurrentOpenTab, true);
                // With one subcategory the tab strip is hidden. The details area is resized to
                // 900x380, moved to y 40, and given an 830x360 first child.
                if (SubCategoryCount == 1)
                {
                    TabSelectionPanel.gameObject.SetActive(false);
                    SelectionDetailsPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(900, 380);
                    SelectionDetailsPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 40f);
                    SelectionDetailsPanel.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(830, 360);
                }
            }
        }
       
    }


    private void onSpawnsubcategory(int i, int j)
    {
        GameObject Spawnsubcategory = Instantiate(Template_Subcategory);
        Spawnsubcategory.transform.SetParent(TabSelectionPanel);
        Spawnsubcategory.transform.localScale = new Vector3(1f, 1f, 1f);
        // This name is the key used by Find in OpenCloseTabSelectionDetails and is read at click
        // time by the lambda.
        Spawnsubcategory.name = Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].ListOfSubCategories[j].SubCategoryname;
        Spawnsubcategory.GetComponent<Button>().onClick.AddListener(() => { onTabButtonClicked(Spawnsubcategory.name); });
        Spawnsubcategory.transform.Find("Txt-Deselect").GetComponent<Text>().text = Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].ListOfSubCategories[j].SubCategoryname;
        Spawnsubcategory.transform.Find("Selectbtn/Txt-Select").GetComponent<Text>().text = Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].ListOfSubCategories[j].SubCategoryname;
        Spawnsubcategory.SetActive(true);

    }

    private GameObject InstantiateClone(GameObject CloneObject, Transform Parent, string NameOFGameobject)
    {
        GameObject SpawnSelectionDetailPanel = Instantiate(CloneObject);
        SpawnSelectionDetailPanel.transform.SetParent(Parent);
        SpawnSelectionDetailPanel.name = NameOFGameobject;
        SpawnSelectionDetailPanel.transform.localScale = Vector3.one;
        SpawnSelectionDetailPanel.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        SpawnSelectionDetailPanel.SetActive(true);
        return SpawnSelectionDetailPanel;
    }

    private void CreateSelectionDetailPanel(SubCategories _subcategory)
    {
        GameObject SpawnSelectionDetailPanel = InstantiateClone(Template_panel, SelectionDetailsPanel, _subcategory.SubCategoryname);
        int count = _subcategory.ListOfItemList.Count;
        for (int i = 0; i < count; i++)
        {
            GameObject Spawnitem = InstantiateClone(Template_Item, SpawnSelectionDetailPanel.transform.Find("Container"), _subcategory.ListOfItemList[i].ObjectName);
            Spawnitem.transform.Find("Label").GetComponent<Text>().text = _subcategory.ListOfItemList[i].ObjectName;
            Toggle SpawnitemToggle = Spawnitem.GetComponent<Toggle>();
            // isOn is set before AddListener, so the initial value is not sent back to the
            // manager.
            SpawnitemToggle.isOn = _subcategory.ListOfItemList[i].IsObjectEnable;
            SpawnitemToggle.onValueChanged.AddListener((bool _) => { OnSelectToggleItem(SpawnitemToggle); });
          
        }
    }

    /// <summary>
    /// Every change, including clearing the last enabled item, is stored directly under the open
    /// tab's subcategory.
    /// </summary>
    private void OnSelectToggleItem(Toggle _toggleItem)
    {   

        Singleton<ObjectsCategoriesManager>.Instance.EnableDisableitems(Singleton<ObjectsCategoriesManager>.Instance.SelectedCustomizeCategory, CurrentOpenTab, _toggleItem.name, _toggleItem.isOn);
    }


    private void onTabButtonClicked(string thisGameObject)
    {
        if (InputController.canInput == true)
        {
            if (thisGameObject != CurrentOpenTab)
            {
                Singleton<AudioManager>.Instance.PlayButtonClickSound();
                Singleton<InputController>.Instance.DisableInputForDelay(0.5f);

                // Both calls must run before CurrentOpenTab is reassigned, so that the old tab is
                // the one closed.
                OpenCloseTabSelectionDetails(thisGameObject, true);
                OpenCloseTabSelectionDetails(CurrentOpenTab, false);

                CurrentOpenTab = thisGameObject;
            }

        }

    }

    private void OpenCloseTabSelectionDetails(string thisGameObjectName, bool isOpen)
    {
        GameObject tabButton = TabSelectionPanel.Find(thisGameObjectName).gameObject;
        tabButton.transform.Find("Selectbtn").gameObject.SetActive(isOpen);
        tabButton.transform.Find("Txt-Deselect").gameObject.SetActive(!isOpen);

        // Hiding uses the Canvas component, so hidden panels remain active GameObjects.
        SelectionDetailsPanel.Find(thisGameObjectName).GetComponent<Canvas>().enabled = isOpen;
    }

    #region Button Event
    public void onCloseButtonPressed(GameObject thisGameObject)
    {
        if (InputController.canInput == true)
        {
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Singleton<CommonAnimationController>.Instance.Object_Scale_Animation(thisGameObject.transform, 0);
            Invoke("Close", 0.5f);
        }
    }
    private void Close()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }
    /// <summary>
    /// Sets nextScreen_fromParentSection to Images before the spawn call, then blocks input for 0.5
    /// s.
    /// </summary>
    public void OnDownloadButton()
    {
        if (InputController.canInput == true)
        {
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Singleton<GameUIController>.Instance.nextScreen_fromParentSection = GameUIController.NEXTSCREEN_FROMPARENTSECTION.Images;
            Singleton<StackManager>.Instance.SpawnUIScreen("DownloadFromSettingScreenPopup", false, true);
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
        }
    }
    #endregion

}
