/*
 * Lists one row per saved child profile under OptionSelection and keeps the active child's row
 * highlighted. It also opens the add, edit, delete, close and share screens after a short delay.
 * Start builds the rows from MultiUserController's list. onCurrentChildChange, which receives
 * MultiUserController's static event while the popup is enabled, adds rows for new names and moves
 * the highlight. Rows are found by their GameObject name, which is the child name. isChildChange
 * and the StopToggle image's raycastTarget together lock out new selections while a switch is in
 * progress.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AddEditUserPopUp : MonoBehaviour
{
    [HideInInspector]
    public GameObject AddChildSettingScreen;
    [SerializeField]
    GameObject OptionSelection, HintImage, goStudentDetail, Addbtn;
    [SerializeField]
    Image StopToggle;

    /// <summary>
    /// Row waiting for the edit or delete screen; it is handed over and cleared when the delayed
    /// Invoke runs.
    /// </summary>
    GameObject selectChild;
    /// <summary>
    /// Gate for selection changes: while false, OnBoolChange and the event handler skip their work.
    /// </summary>
    bool isChildChange;
    List<string> lstStudentName = new List<string>();
    /// <summary>
    /// Name of the row that currently shows the highlight; it can lag behind CurrentActiveChildName
    /// until a handler syncs it.
    /// </summary>
    string CurrentChildName = string.Empty;
    int TotalChildUserCount = 1;

    private void Awake()
    {

    }
    private void OnEnable()
    {
        // Paired with OnDisable so the static event keeps no handler for a disabled or destroyed
        // popup.
        MultiUserController.onCurrentChildChange += onCurrentChildChange;        
    }
    void OnDisable()
    {
        MultiUserController.onCurrentChildChange -= onCurrentChildChange;        
    }

    private void Start()
    {
        // The lock is held while rows are built, so when ToggleOnTextColor sets isOn, any
        // OnBoolChange it raises does nothing.
        isChildChange = false;
        StopToggle.raycastTarget = true;
        CurrentChildName = Singleton<MultiUserController>.Instance.CurrentActiveChildName;
        lstStudentName = Singleton<MultiUserController>.Instance.LoadCreatedUserDataFromAddUser();
        TotalChildUserCount = lstStudentName.Count;
        // The hint stays on until an add or edit screen stores IsFirstTimeUserAdd as 1.
        if (PlayerPrefs.GetInt("IsFirstTimeUserAdd", 0) == 0)
        {
            HintImage.GetComponent<Canvas>().enabled = true;
        }
        // Each row is inserted as the first sibling, so the last name in the list ends up at the
        // top.
        for (int i = 0; i < TotalChildUserCount; i++)
        {
            DisplayStudentData(lstStudentName[i]);
        }
        SetScrollPosition(false);
        isChildChange = true;
        StopToggle.raycastTarget = false;
    }
    private void onCurrentChildChange()
    {
        StopToggle.raycastTarget = true;
        // If OnBoolChange started the switch, isChildChange is already false and the highlight is
        // already set, so only the lock release below runs.
        if (isChildChange)
        {
            isChildChange = false;
            lstStudentName.Clear();
            lstStudentName = Singleton<MultiUserController>.Instance.LoadCreatedUserDataFromAddUser();
            TotalChildUserCount = lstStudentName.Count;
            // Names without a row get one. For existing rows, only the active child's row is
            // checked, and the highlight moves to it from CurrentChildName's row.
            for (int i = 0; i < TotalChildUserCount; i++)
            {
                if (OptionSelection.transform.Find(lstStudentName[i]) == null)
                {
                    DisplayStudentData(lstStudentName[i]);
                }
                else
                {
                    if (lstStudentName[i] == Singleton<MultiUserController>.Instance.CurrentActiveChildName)
                    {
                        if (lstStudentName[i] != CurrentChildName)
                        {
                            Transform thisTransform = OptionSelection.transform.Find(CurrentChildName);
                            if (thisTransform != null)
                            {
                                ToggleOffTextColor(thisTransform.gameObject);
                            }
                            CurrentChildName = lstStudentName[i];
                        }
                        ToggleOnTextColor(OptionSelection.transform.Find(CurrentChildName).gameObject);
                    }
                }
            }
            SetScrollPosition(false);
        }
        StopToggle.raycastTarget = false;
        isChildChange = true;
    }

    /// <summary>
    /// Clones the goStudentDetail template into OptionSelection, names and labels it studentName,
    /// and gives it the unselected colour; if it is the active child, it takes the highlight.
    /// </summary>
    void DisplayStudentData(string studentName)
    {
        GameObject newStudentRow = Instantiate(goStudentDetail);
        newStudentRow.name = studentName;
        newStudentRow.transform.SetParent(OptionSelection.transform);
        newStudentRow.transform.SetAsFirstSibling();
        RectTransform nameTr = newStudentRow.GetComponent<RectTransform>();
        // SetParent keeps the world position by default, so scale and position are reset to suit
        // the parent.
        nameTr.localScale = Vector3.one;
        nameTr.anchoredPosition3D = Vector3.zero;
        newStudentRow.transform.Find("Text").GetComponent<Text>().text = studentName;
        newStudentRow.transform.Find("Text").GetComponent<Text>().color = new Color32(31, 72, 148, 255);
        newStudentRow.gameObject.SetActive(true);
        if (studentName == Singleton<MultiUserController>.Instance.CurrentActiveChildName)
        {
            if (studentName != CurrentChildName)
            {
                Transform thisTransform = OptionSelection.transform.Find(CurrentChildName);
                if (thisTransform != null)
                {
                    ToggleOffTextColor(thisTransform.gameObject);
                }
                CurrentChildName = studentName;
            }
            ToggleOnTextColor(newStudentRow);
        }
    }
    /// <summary>
    /// Scrolls so the active row is visible. Because the rows are reversed, index is that row's
    /// position from the top, counting from 1. Example: with 6 profiles and the active one at list
    /// index 1, index is 5, so y = 4 * 80 - 25 = 295. With 3 or fewer profiles, or the row in the
    /// top 3, y stays 0.
    /// </summary>
    public void SetScrollPosition(bool checkFromNew = false)
    {
        int index = TotalChildUserCount - lstStudentName.IndexOf(Singleton<MultiUserController>.Instance.CurrentActiveChildName);
        if (TotalChildUserCount > 3 && index > 3)
        {
            OptionSelection.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, (index - 1) * 80 - 25, 0);
        }
        else
        {
            OptionSelection.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
        }
        DoAddbtnVisible();
    }
    void DoAddbtnVisible()
    {
        // The Add button is hidden once 20 or more profiles exist.
        if (TotalChildUserCount >= 20)
        {
            Addbtn.gameObject.SetActive(false);
        }
        else
        {
            Addbtn.gameObject.SetActive(true);
        }
    }
    void InstantiateStudentRow()
    {
        DisplayStudentData(Singleton<MultiUserController>.Instance.CurrentActiveChildName);
        DoAddbtnVisible();
        SetScrollPosition(true);
    }

    public void DestroyHelp()
    {
        HintImage.GetComponent<Canvas>().enabled = false;
    }

    public void OnAddBtnClick(GameObject thisGameObject)
    {
        if (InputController.canInput)
        {
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<CommonAnimationController>.Instance.Object_Scale_Animation(thisGameObject.transform);
            HintImage.GetComponent<Canvas>().enabled = false;
            // The one-time label is hidden on the first click only. The key is stored first, so
            // later clicks skip this lookup on the field that is cleared just below.
            if (PlayerPrefs.GetInt("DoesAddBtnClickedOnce", 0) == 0)
            {
                AddChildSettingScreen.transform.Find("Txt-ADD").gameObject.SetActive(false);
                PlayerPrefs.SetInt("DoesAddBtnClickedOnce", 1);
            }
            AddChildSettingScreen = null;
            // The 0.4 s delay falls within the 0.5 s input lock, so no second tap lands before the
            // screen opens.
            Invoke("AddUser", 0.4f);
        }
    }

    private void AddUser()
    {
        Singleton<StackManager>.Instance.SpawnUIScreen("AddUserDetails", false, true);
    }
    public void OnEditClicked(GameObject btnParent)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Singleton<CommonAnimationController>.Instance.Object_Scale_Animation(btnParent.transform.Find("btn_EditStudentName"));
            selectChild = btnParent;
            Invoke("editChild", 0.3f);
        }
    }
    private void editChild()
    {
        var editScreen = Singleton<StackManager>.Instance.SpawnUIScreen("EditUserDetails", false, true);
        // EditUserDetails takes this row's name as the name being edited and renames the row
        // itself.
        editScreen.GetComponent<EditUserDetails>().currentSelectObject = selectChild;
        selectChild = null;
    }
    public void OnDeleteClicked(GameObject btnParent)
    {
        // Deletion runs only while more than one profile exists.
        if (InputController.canInput && Singleton<MultiUserController>.Instance.CheckUsersCount() > 1)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Singleton<CommonAnimationController>.Instance.Object_Scale_Animation(btnParent.transform.Find("btn_DeleteStudent"));
            selectChild = btnParent;
            Invoke("deleteChild", 0.3f);
        }
    }
    private void deleteChild()
    {
        var deleteScreen = Singleton<StackManager>.Instance.SpawnUIScreen("DeleteUserFromGame", false, true);
        // DeleteUserDataPopup shows this row's name and destroys the row when the user confirms.
        deleteScreen.GetComponent<DeleteUserDataPopup>().ObjToDelete = selectChild;
        selectChild = null;
    }
    /// <summary>
    /// Handles a tap on a row's toggle; the row name comes from the toggle's parent. Switching a
    /// toggle on moves the highlight and asks MultiUserController to switch, and the lock stays on
    /// until onCurrentChildChange releases it.
    /// </summary>
    public void OnBoolChange(Toggle IsonToggle)
    {
        if (isChildChange)
        {
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            string currentNameobj = IsonToggle.transform.parent.name;
            isChildChange = false;
            StopToggle.raycastTarget = true;
            if (IsonToggle.isOn)
            {
                if (currentNameobj != CurrentChildName)
                {
                    Transform thisTransform = OptionSelection.transform.Find(CurrentChildName);
                    if (thisTransform != null)
                    {
                        ToggleOffTextColor(thisTransform.gameObject);
                    }
                    CurrentChildName = currentNameobj;
                }
                ToggleOnTextColor(IsonToggle.transform.parent.gameObject);
                Singleton<MultiUserController>.Instance.SetCurrentActiveChild(currentNameobj, true, false);                
            }
            else
            {
                // Switching off the selected row's own toggle is undone, so a row stays selected.
                // The lock is released here because no switch follows.
                if (!IsonToggle.isOn && currentNameobj == CurrentChildName)
                {
                    ToggleOnTextColor(IsonToggle.transform.parent.gameObject);
                    isChildChange = true;
                    StopToggle.raycastTarget = false;
                }
            }
        }
    }


    void ToggleOnTextColor(GameObject thisGameObject)
    {
        thisGameObject.transform.Find("Toggle").GetComponent<Toggle>().isOn = true;
        thisGameObject.transform.Find("Text").GetComponent<Text>().color = new Color32(255, 146, 56, 255);
    }
    /// <summary>
    /// Clears a row's selection and returns its label to the colour DisplayStudentData gives new
    /// rows.
    /// </summary>
    void ToggleOffTextColor(GameObject thisGameObject)
    {
        thisGameObject.transform.Find("Toggle").GetComponent<Toggle>().isOn = false;
        thisGameObject.transform.Find("Text").GetComponent<Text>().color = new Color32(31, 72, 148, 255);
    }

    public void OnClosebtnClick(GameObject thisGameObject)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Singleton<CommonAnimationController>.Instance.Object_Scale_Animation(thisGameObject.transform);
            Invoke("onClose", 0.4f);
        }
    }

    void onClose()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }

    public void onShareClick(GameObject thisGameObject)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(.5f);
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Singleton<CommonAnimationController>.Instance.Object_Scale_Animation(thisGameObject.transform);
            Invoke("onShare", 0.5f);
        }
    }
    private void onShare()
    {
        Singleton<NativeShareController>.Instance.onNativeShare("General", NativeShareController.nativeSharePlace.settingScreen);
    }
}
