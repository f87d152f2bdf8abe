/*
 * Builds a tabbed checklist for the category named by
 * ObjectsCategoriesManager.SelectedCustomizeCategory. It creates one tab button and one detail
 * panel per subcategory, with a Toggle per item in each panel. Every object is named after the
 * manager's subcategory or item name, so later Transform.Find lookups locate it. Toggle changes go
 * back through EnableDisableitems under a rule that forces the last enabled item of the category
 * back on. A select-all indicator pair mirrors whether every item in the open tab is enabled and
 * is refreshed after each change or tab switch. CanChnageToggleValue mutes the toggle listener
 * while this code sets toggles itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class Customize_SubCategory : MonoBehaviour
{
    [SerializeField]
    private Text Title;
    [SerializeField]
    private GameObject Template_Subcategory, Template_Item, Template_panel;
    [SerializeField]
    private Transform TabSelectionPanel, SelectionDetailsPanel;
    [SerializeField]
    private GameObject SelectAllToggle_On, SelectAllToggle_Off;

    /// <summary>
    /// Name of the open tab. It is also the subcategory name passed to the manager and the child
    /// name used to find tab buttons and panels.
    /// </summary>
    [SerializeField]
    private string CurrentOpenTab = string.Empty;
    /// <summary>
    /// PlaySoundForCategoryClick is cleared for 0.5 s after a select-all click.
    /// CanChnageToggleValue stays false until construction ends and whenever this class sets
    /// toggles itself, so OnSelectToggleItem ignores those events.
    /// </summary>
    private bool PlaySoundForCategoryClick = true, CanChnageToggleValue;
    void Awake()
    {
        // Awake reads the selection, so it must already be set when this screen is spawned.
        Title.text = Singleton<ObjectsCategoriesManager>.Instance.SelectedCustomizeCategory;      
        CreateTabClickField();
    }

    /// <summary>
    /// Passes the selected category to the manager's store call, then returns true unconditionally.
    /// </summary>
    public bool OnBackButton()
    {
        Singleton<ObjectsCategoriesManager>.Instance.storeCategoryForSaveUpdatedItem(Singleton<ObjectsCategoriesManager>.Instance.SelectedCustomizeCategory);
        return true;
    }

    private void CreateTabClickField()
    {
        int CategoriesCount = Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories.Count;
        for (int i = 0; i < CategoriesCount; i++)
        {
            // Only the category whose name equals the selection is built, and its tabs and panels
            // are spawned in subcategory order.
            if (Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].Categoryname == Singleton<ObjectsCategoriesManager>.Instance.SelectedCustomizeCategory)
            {
                int SubCategoryCount = Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].ListOfSubCategories.Count;
                for (int j = 0; j < SubCategoryCount; j++)
                {                    
                    onSpawnsubcategory(i, j);
                    CreateSelectionDetailPanel(Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].ListOfSubCategories[j]);                    
                }
                // The first child of the tab panel becomes the open tab, so at least one
                // subcategory is expected here.
                CurrentOpenTab = TabSelectionPanel.GetChild(0).name;
                OpenCloseTabSelectionDetails(CurrentOpenTab, true);
                CheckForSelectAllToggle();
                // With a single subcategory the tab strip is hidden. The detail area is resized to
                // 900x450, moved to y 20, and its first child set to 830x440 so it fills the
                // space.
                if(SubCategoryCount == 1)
                {
                    TabSelectionPanel.gameObject.SetActive(false);
                    SelectionDetailsPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(900, 450);
                    SelectionDetailsPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 20);
                    SelectionDetailsPanel.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(830, 440);
                }
            }
        }
        // The listener is enabled only now, so no toggle event raised during building reaches the
        // manager.
        CanChnageToggleValue = true;

    }


    /// <summary>
    /// i and j index the manager's category list and that category's subcategory list.
    /// </summary>
    private void onSpawnsubcategory(int i, int j)
    {
        GameObject Spawnsubcategory = Instantiate(Template_Subcategory);
        // SetParent keeps the world transform by default, so the scale is reset to 1 after
        // parenting.
        Spawnsubcategory.transform.SetParent(TabSelectionPanel);
        Spawnsubcategory.transform.localScale = new Vector3(1f, 1f, 1f);
        // This name is the key used by OpenCloseTabSelectionDetails. The click lambda reads it at
        // click time from the captured object.
        Spawnsubcategory.name = Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].ListOfSubCategories[j].SubCategoryname;
        Spawnsubcategory.GetComponent<Button>().onClick.AddListener(() => { onTabButtonClicked(Spawnsubcategory.name); });
        // Both label children get the same text, so the selected and deselected looks show the
        // same subcategory name.
        Spawnsubcategory.transform.Find("Txt-Deselect").GetComponent<Text>().text = Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].ListOfSubCategories[j].SubCategoryname;
        Spawnsubcategory.transform.Find("Selectbtn/Txt-Select").GetComponent<Text>().text = Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].ListOfSubCategories[j].SubCategoryname;
        Spawnsubcategory.SetActive(true);

    }
    /// <summary>
    /// Shared clone helper: it parents the clone, names it, sets unit scale and zero anchored
    /// position, then activates it. The name matters because panels and items are later found by
    /// it.
    /// </summary>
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

    /// <summary>
    /// Creates the panel named after the subcategory. Under its Container child it adds one Toggle
    /// per item, named after ObjectName.
    /// </summary>
    private void CreateSelectionDetailPanel(SubCategories _subcategory)
    {
        GameObject SpawnSelectionDetailPanel = InstantiateClone(Template_panel, SelectionDetailsPanel, _subcategory.SubCategoryname);

        int count = _subcategory.ListOfItemList.Count;
        for (int i = 0; i < count; i++)
        {
            GameObject Spawnitem = InstantiateClone(Template_Item, SpawnSelectionDetailPanel.transform.Find("Container"), _subcategory.ListOfItemList[i].ObjectName);
            Spawnitem.transform.Find("Label").GetComponent<Text>().text = _subcategory.ListOfItemList[i].ObjectName;
            Toggle SpawnitemToggle = Spawnitem.GetComponent<Toggle>();
            // isOn is set before the listener is added, so the initial state fires no callback
            // into the manager.
            SpawnitemToggle.isOn = _subcategory.ListOfItemList[i].IsObjectEnable;
            // The bool argument is ignored; the handler reads the toggle's own isOn and name.
            SpawnitemToggle.onValueChanged.AddListener((bool _) => { OnSelectToggleItem(SpawnitemToggle); });
        }



    }

    /// <summary>
    /// Applies a user toggle while keeping at least one item enabled across the selected category.
    /// </summary>
    private void OnSelectToggleItem(Toggle _toggleItem)
    {
        if (CanChnageToggleValue == true)
        {
            // Counts from the manager's data, which has not yet received this change, so the count
            // reflects the state before the click.
            bool status = isUncheckCurrentItem();

            if (status)
            {
                if (PlaySoundForCategoryClick)
                {
                    Singleton<AudioManager>.Instance.PlayButtonClickSound();
                }

                // At least two items were enabled, so the new value is stored as is. Example: A
                // and B on, the user clears A; the count is 2, so A is stored off.
                Singleton<ObjectsCategoriesManager>.Instance.EnableDisableitems(Singleton<ObjectsCategoriesManager>.Instance.SelectedCustomizeCategory, CurrentOpenTab, _toggleItem.name, _toggleItem.isOn);
                CheckForSelectAllToggle();
            }
            else
            {
                // One or no item was enabled. The toggle is forced on with the listener muted, so
                // the assignment does not re-enter this method, and true is stored. Clearing the
                // sole enabled item A therefore puts A back on, while turning on another item just
                // stores it on.
                CanChnageToggleValue = false;
                _toggleItem.isOn = true;
                Singleton<ObjectsCategoriesManager>.Instance.EnableDisableitems(Singleton<ObjectsCategoriesManager>.Instance.SelectedCustomizeCategory, CurrentOpenTab, _toggleItem.name, _toggleItem.isOn);
                CanChnageToggleValue = true;
                CheckForSelectAllToggle();
            }         
        }

    }


    /// <summary>
    /// Receives the tab's name. Clicking the tab that is already open does nothing.
    /// </summary>
    private void onTabButtonClicked(string thisGameObject)
    {
        if (InputController.canInput == true)
        {
            if (thisGameObject != CurrentOpenTab)
            {
                Singleton<AudioManager>.Instance.PlayButtonClickSound();
                 Singleton<InputController>.Instance.DisableInputForDelay(0.5f);

                // The old tab is closed through CurrentOpenTab before that field is overwritten,
                // so this order and the assignment after it must be kept.
                OpenCloseTabSelectionDetails(thisGameObject, true);
                OpenCloseTabSelectionDetails(CurrentOpenTab, false);

                CurrentOpenTab = thisGameObject;
                // Refreshes the select-all indicator for the subcategory now shown.
                CheckForSelectAllToggle();
            }
           
        }

    }

    /// <summary>
    /// Returns true when at least two items are enabled across the selected category's
    /// subcategories. Each subcategory's enabled count is added to a running total, and a
    /// subcategory reaching two ends the scan early. Example: sub1 with 1 enabled and sub2 with 1
    /// gives a total of 2, so true; sub1 with 1 and sub2 with 0 gives 1, so false.
    /// </summary>
    private bool isUncheckCurrentItem()
    {
        int count = Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories.Count;
        int CounterOfEnabledItems = 0;
        bool isABreak = false;
        for (int i = 0; i < count; i++)
        {
            if (Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].Categoryname == Singleton<ObjectsCategoriesManager>.Instance.SelectedCustomizeCategory)
            {
                int SubCategoryCount = Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].ListOfSubCategories.Count;
                for (int j = 0; j < SubCategoryCount; j++)
                {
                    int ItemCount = Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].ListOfSubCategories[j].ListOfItemList.Count;
                    int CounterOfEnabledItemsInSameSubcategory = 0;
                    for (int k = 0; k < ItemCount; k++)
                    {
                        if(Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].ListOfSubCategories[j].ListOfItemList[k].IsObjectEnable == true)
                        {
                            CounterOfEnabledItemsInSameSubcategory++;
                            if(CounterOfEnabledItemsInSameSubcategory > 1)
                            {
                                // Two enabled items in one subcategory already decide the result,
                                // so every loop is left.
                                CounterOfEnabledItems = CounterOfEnabledItems + CounterOfEnabledItemsInSameSubcategory;
                                isABreak = true;
                                break;
                            }

                        }
                    }
                    if (isABreak == true)
                    {
                        break;
                    }
                    else
                    {
                        CounterOfEnabledItems = CounterOfEnabledItems + CounterOfEnabledItemsInSameSubcategory;
                        if (CounterOfEnabledItemsInSameSubcategory > 1)
                        {
                            isABreak = true;
                            break;
                        }
                    }
                }
                if (isABreak == true)
                {
                    break;
                }
            }
            if (isABreak == true)
            {
                break;
            }
        }

        if(CounterOfEnabledItems > 1)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Shows the tab button's Selectbtn child when open and its Txt-Deselect child when closed. The
    /// matching panel is shown or hidden by enabling its Canvas, so hidden panels remain active
    /// GameObjects. Both objects are found by the given name.
    /// </summary>
    private void OpenCloseTabSelectionDetails(string thisGameObjectName, bool isOpen)
    {
        GameObject tabButton = TabSelectionPanel.Find(thisGameObjectName).gameObject;
        tabButton.transform.Find("Selectbtn").gameObject.SetActive(isOpen);
        tabButton.transform.Find("Txt-Deselect").gameObject.SetActive(!isOpen);

        SelectionDetailsPanel.Find(thisGameObjectName).GetComponent<Canvas>().enabled = isOpen;
    }

    /// <summary>
    /// Sets the indicator pair from the manager's data for the open tab.
    /// </summary>
    private void CheckForSelectAllToggle()
    {
        if (IsSelectAll())
        {
            EnableSelectAllButton();
        }
        else
        {
            DisableSelectAllButton();
        }
    }
    /// <summary>
    /// Scales the screen away now and pops the stack 0.5 s later through Close.
    /// </summary>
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
    /// Pops the stack with false, whereas Close passes true, and then blocks input for 0.5 s.
    /// </summary>
    public void OnBackButtonPressed()
    {
        if (InputController.canInput == true)
        {
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Singleton<StackManager>.Instance.OnBackButtonPressed(false);
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
        }
    }


    /// <summary>
    /// Returns false as soon as any item in the open tab's subcategory is disabled. A subcategory
    /// with no items, or no matching names, gives true.
    /// </summary>
    private bool IsSelectAll()
    {
        int count = Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories.Count;
        for (int i = 0; i < count; i++)
        {
            if (Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].Categoryname == Singleton<ObjectsCategoriesManager>.Instance.SelectedCustomizeCategory)
            {
                int SubCategoryCount = Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].ListOfSubCategories.Count;
                for (int j = 0; j < SubCategoryCount; j++)
                {
                    if (Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].ListOfSubCategories[j].SubCategoryname == CurrentOpenTab)
                    {
                        int ItemCount = Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].ListOfSubCategories[j].ListOfItemList.Count;
                        for (int k = 0; k < ItemCount; k++)
                        {
                            if (Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].ListOfSubCategories[j].ListOfItemList[k].IsObjectEnable == false)
                            {
                                return false;
                            }
                        }
                    }
                }
            }
        }
        return true;
    }
    private void EnableSoundforCategoryClick()
    {
        PlaySoundForCategoryClick = true;
    }


    /// <summary>
    /// There is no canInput check here. The indicator, not the data, decides the action: with On
    /// visible every item is cleared, otherwise every item is set. The indicator is then set
    /// directly rather than recomputed.
    /// </summary>
    public void OnSelectAllCategory()
    {
        Singleton<AudioManager>.Instance.PlayButtonClickSound();
        // Mutes item click sounds for 0.5 s; the invoked EnableSoundforCategoryClick restores
        // them.
        PlaySoundForCategoryClick = false;
        Invoke("EnableSoundforCategoryClick", 0.5f);

        if (SelectAllToggle_On.activeInHierarchy)
        {
            onEnableDisableAllitems(false);
            DisableSelectAllButton();
        }
        else
        {
            onEnableDisableAllitems(true);
            EnableSelectAllButton();
        }
    }

    private void EnableSelectAllButton()
    {
        SelectAllToggle_On.SetActive(true);
        SelectAllToggle_Off.SetActive(false);
    }

    private void DisableSelectAllButton()
    {
        SelectAllToggle_On.SetActive(false);
        SelectAllToggle_Off.SetActive(true);
    }


    /// <summary>
    /// Setting isOn below fires onValueChanged, so the listener is muted. Otherwise each assignment
    /// would run the one-item rule and write to the manager again.
    /// </summary>
    private void onEnableDisableAllitems(bool isOn)
    {
        CanChnageToggleValue = false;
        if (isOn)
        {
            int count = Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories.Count;
            // Item toggles are found by item name under the open panel's Container child.
            Transform findTransform = SelectionDetailsPanel.Find(CurrentOpenTab + "/Container");
            for (int i = 0; i < count; i++)
            {
                if (Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].Categoryname == Singleton<ObjectsCategoriesManager>.Instance.SelectedCustomizeCategory)
                {
                    int SubCategoryCount = Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].ListOfSubCategories.Count;
                    for (int j = 0; j < SubCategoryCount; j++)
                    {
                        if (Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].ListOfSubCategories[j].SubCategoryname == CurrentOpenTab)
                        {



                            int ItemCount = Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].ListOfSubCategories[j].ListOfItemList.Count;
                            for (int k = 0; k < ItemCount; k++)
                            {
                                Singleton<ObjectsCategoriesManager>.Instance.EnableDisableitems(Singleton<ObjectsCategoriesManager>.Instance.SelectedCustomizeCategory, CurrentOpenTab, Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].ListOfSubCategories[j].ListOfItemList[k].ObjectName, isOn);
                                findTransform.Find(Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].ListOfSubCategories[j].ListOfItemList[k].ObjectName).GetComponent<Toggle>().isOn = isOn;
                            }
                            // Only the open subcategory is changed; the inner loop stops once it
                            // is handled.
                            break;
                        }
                    }
                }
            }
        }
        else
        {
            CheckOperationForDisableAllItem(CurrentOpenTab);
        }
        CanChnageToggleValue = true;
    }

    /// <summary>
    /// Clearing all never leaves the category with nothing enabled. If another subcategory still
    /// has an enabled item, the whole tab is cleared; otherwise the tab's first item is kept on.
    /// </summary>
    private void CheckOperationForDisableAllItem(string CurrentSubCategoryName)
    {

        if (IsAllOtherSubcategoryItemsDisable(CurrentSubCategoryName))
        {
            DisableAllCurrentSubcategoryItem(CurrentSubCategoryName);
        }
        else
        {
            DisableAllCurrentSubcategoryItemExceptOne(CurrentSubCategoryName);
        }
    }

    /// <summary>
    /// Returns true when at least one item in another subcategory of the selected category is
    /// enabled, and false when none is. Example: tabs Hats and Shoes with one Shoes item on;
    /// clearing Hats gives true, so every Hats item goes off.
    /// </summary>
    private bool IsAllOtherSubcategoryItemsDisable(string CurrentSubCategoryName)
    {
        bool isAllOthersDisable = false;
        int count = Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories.Count;
        for (int i = 0; i < count; i++)
        {
            if (Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].Categoryname == Singleton<ObjectsCategoriesManager>.Instance.SelectedCustomizeCategory)
            {
                int SubCategoryCount = Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].ListOfSubCategories.Count;
                for (int j = 0; j < SubCategoryCount; j++)
                {
                    int ItemCount = Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].ListOfSubCategories[j].ListOfItemList.Count;

                    if (Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].ListOfSubCategories[j].SubCategoryname != CurrentSubCategoryName)
                    {
                        for (int k = 0; k < ItemCount; k++)
                        {
                            if (Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].ListOfSubCategories[j].ListOfItemList[k].IsObjectEnable == true)
                            {
                                isAllOthersDisable = true;
                               
                                return isAllOthersDisable;
                            }
                        }
                    }
                }
            }
        }
        return isAllOthersDisable;

    }

    private void DisableAllCurrentSubcategoryItem(string CurrentSubCategoryName)
    {
        int count = Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories.Count;
        // Toggles are found under CurrentOpenTab while the data match uses the parameter. The
        // caller passes CurrentOpenTab, so both refer to the same subcategory.
        Transform findTransform = SelectionDetailsPanel.Find(CurrentOpenTab + "/Container");
        for (int i = 0; i < count; i++)
        {
            if (Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].Categoryname == Singleton<ObjectsCategoriesManager>.Instance.SelectedCustomizeCategory)
            {
                int SubCategoryCount = Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].ListOfSubCategories.Count;
                for (int j = 0; j < SubCategoryCount; j++)
                {
                    int ItemCount = Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].ListOfSubCategories[j].ListOfItemList.Count;
                    if (Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].ListOfSubCategories[j].SubCategoryname == CurrentSubCategoryName)
                    {
                        for (int k = 0; k < ItemCount; k++)
                        {
                            // Each item is written to the manager and mirrored on its toggle,
                            // keeping data and UI in step.
                            Singleton<ObjectsCategoriesManager>.Instance.EnableDisableitems(Singleton<ObjectsCategoriesManager>.Instance.SelectedCustomizeCategory, CurrentOpenTab, Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].ListOfSubCategories[j].ListOfItemList[k].ObjectName, false);
                            findTransform.Find(Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].ListOfSubCategories[j].ListOfItemList[k].ObjectName).GetComponent<Toggle>().isOn = false;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Keeps item index 0 enabled and clears the rest. Example: items A, B and C become A on, B
    /// off, C off.
    /// </summary>
    private void DisableAllCurrentSubcategoryItemExceptOne(string CurrentSubCategoryName)
    {
        int count = Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories.Count;
        Transform findTransform = SelectionDetailsPanel.Find(CurrentOpenTab + "/Container");
        for (int i = 0; i < count; i++)
        {
            if (Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].Categoryname == Singleton<ObjectsCategoriesManager>.Instance.SelectedCustomizeCategory)
            {
                int SubCategoryCount = Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].ListOfSubCategories.Count;
                for (int j = 0; j < SubCategoryCount; j++)
                {
                    int ItemCount = Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].ListOfSubCategories[j].ListOfItemList.Count;
                    if (Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].ListOfSubCategories[j].SubCategoryname == CurrentSubCategoryName)
                    {
                        for (int k = 0; k < ItemCount; k++)
                        {
                            if (k == 0)
                            {
                                Singleton<ObjectsCategoriesManager>.Instance.EnableDisableitems(Singleton<ObjectsCategoriesManager>.Instance.SelectedCustomizeCategory, CurrentOpenTab, Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].ListOfSubCategories[j].ListOfItemList[k].ObjectName, true);
                                findTransform.Find(Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].ListOfSubCategories[j].ListOfItemList[k].ObjectName).GetComponent<Toggle>().isOn = true;
                            }
                            else
                            {
                                Singleton<ObjectsCategoriesManager>.Instance.EnableDisableitems(Singleton<ObjectsCategoriesManager>.Instance.SelectedCustomizeCategory, CurrentOpenTab, Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].ListOfSubCategories[j].ListOfItemList[k].ObjectName, false);
                                findTransform.Find(Singleton<ObjectsCategoriesManager>.Instance.ListOfCategories[i].ListOfSubCategories[j].ListOfItemList[k].ObjectName).GetComponent<Toggle>().isOn = false;
                            }
                        }

                    }
                }
            }
        }

    }


}
