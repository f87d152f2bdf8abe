/*
 * Runs a parent gate that must be passed before a protected action. Each time the panel is
 * enabled, it draws four random digits, shows them as localized words and clears any earlier
 * entry. OnBtnNumPadPress appends the visible digit, while ConcatString appends the English number
 * word that is actually compared and counts entries; every ConcatString call starts a delayed
 * check. On a match, the gate pops itself off the screen stack and then, in priority order,
 * switches the child, shares, or opens the download or settings screen requested through
 * GameUIController. Deleting removes one word and one displayed digit together.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ParentSectionScript : MonoBehaviour
{
    #region Veriable
    [SerializeField]
    Text RandomPassword;

    [SerializeField]
    Text DisplayPassword;

    /// <summary>
    /// English words of the four drawn digits joined with no separator; for example, digits 2, 7,
    /// 0, 9 give "TwoSevenZeroNine". Input is compared against this, not against the localized
    /// text.
    /// </summary>
    string RandomTextReference;
    /// <summary>
    /// Words collected by ConcatString, built in the same shape as RandomTextReference so a plain
    /// string comparison decides the match.
    /// </summary>
    string PasswordToMatch;
    /// <summary>
    /// Count of words entered through ConcatString, kept between 0 and 4. It limits appends and
    /// controls whether the delete button is visible.
    /// </summary>
    int IsEnterDIgit;

    [SerializeField] Button btn_DeleteEnterDigit;

    string[] numbers = new string[] { "Zero", "One", "Two", "Three", "Four",
        "Five", "Six", "Seven", "Eight", "Nine" };

    /// <summary>
    /// Next free slot in LastWordLength; it moves in step with IsEnterDIgit on both append and
    /// delete.
    /// </summary>
    int CountWord = 0;
    string masterKey;
    /// <summary>
    /// Length of each entered word, so delete can trim exactly the last one; after "Two" and
    /// "Seven" it holds 3 and 5.
    /// </summary>
    int[] LastWordLength = new int[4];

    [HideInInspector]
    public string txtCurrentOpenScreen = string.Empty;
    [HideInInspector]
    public bool isChildChange;
    #endregion


    /// <summary>
    /// Start this Instance.
    /// </summary>

    #region Default Function
    void Start()
    {
    }

    /// <summary>
    /// Runs on every show, so a reopened gate starts empty, with a fresh code and the delete button
    /// hidden.
    /// </summary>
    private void OnEnable()
    {
        btn_DeleteEnterDigit.gameObject.SetActive(false);
        IsEnterDIgit = 0;
        CountWord = 0;
        DisplayPassword.text = string.Empty;
        PasswordToMatch = string.Empty;
        GenerateRandomPassword();
    }

    private void OnDisable()
    {
        // Reapplies the current active child whenever the gate closes in child-change mode,
        // whether or not the code was matched.
        if (isChildChange)
        {
            Singleton<MultiUserController>.Instance.SetCurrentActiveChild(Singleton<MultiUserController>.Instance.CurrentActiveChildName, false, true);
        }
    }
    #endregion


    /// <summary>
    /// generate Random Numbers Text 
    /// and take reference of it
    /// </summary>
    #region Password SetUp
    void GenerateRandomPassword()
    {

        int i1 = Random.Range(0, 10);
        int i2 = Random.Range(0, 10);
        int i3 = Random.Range(0, 10);
        int i4 = Random.Range(0, 10);

        // Localized words are for display only; the lookup key is built from the English word, for
        // example "txt_digit_Seven".
        string s1 = Singleton<LocaleManager>.Instance.GetTextFromID("txt_digit_" + numbers[i1]);
        string s2 = Singleton<LocaleManager>.Instance.GetTextFromID("txt_digit_" + numbers[i2]);
        string s3 = Singleton<LocaleManager>.Instance.GetTextFromID("txt_digit_" + numbers[i3]);
        string s4 = Singleton<LocaleManager>.Instance.GetTextFromID("txt_digit_" + numbers[i4]);

        RandomTextReference = numbers[i1] + numbers[i2] + numbers[i3] + numbers[i4];

        masterKey = numbers[2] + numbers[2] + numbers[3] + numbers[3];

        // Shown as comma-separated words such as "Two, Seven, Zero, Nine" in the current locale,
        // after which the font is switched to suit that locale.
        RandomPassword.text = s1 + ", " + s2 + ", " + s3 + ", " + s4;
        Singleton<LocaleManager>.Instance.ChangeFontForText(RandomPassword);
    }

    public void OnBtnNumPadPress(GameObject Numpad)
    {
        if (InputController.canInput)
        {
            Singleton<AudioManager>.Instance.PlayButtonClickSound();

            Singleton<CommonAnimationController>.Instance.Object_Scale_Animation(Numpad.transform, 0f);

            // This limit follows IsEnterDIgit, which only ConcatString raises; this method leaves
            // the count unchanged.
            if (IsEnterDIgit < 4)
            {
                // Reads the digit from the button's child label named "Text"; int.Parse throws if
                // that label holds anything other than an integer.
                int IndexPress = int.Parse(Numpad.transform.Find("Text").GetComponent<Text>().text);
                DisplayPassword.text += IndexPress;
            }
        }
    }
    /// <summary>
    /// Same as the public overload, except that it takes the digit directly and plays no scale
    /// animation.
    /// </summary>
    void OnBtnNumPadPress(int Numpad)
    {
        if (InputController.canInput)
        {
            Singleton<AudioManager>.Instance.PlayButtonClickSound();

            if (IsEnterDIgit < 4)
            {
                DisplayPassword.text += Numpad;
            }
        }
    }

    public void ConcatString(string StringToConcat)
    {
        if (InputController.canInput)
        {
            // A fifth word is dropped, but the match check below still runs.
            if (IsEnterDIgit < 4)
            {
                IsEnterDIgit++;
                if (IsEnterDIgit == 1)
                {
                    btn_DeleteEnterDigit.gameObject.SetActive(true);
                }
                // The length is stored before appending, so delete can later remove exactly this
                // word.
                LastWordLength[CountWord++] = StringToConcat.Length;
                PasswordToMatch += StringToConcat;
            }
            // Started by name, and every accepted press starts its own check.
            StartCoroutine("OnCheckPasswordMatch");
        }
    }

    IEnumerator OnCheckPasswordMatch()
    {
        // The comparison runs 0.2 seconds after the press and also requires input to still be
        // enabled at that moment.
        yield return new WaitForSeconds(0.2f);
        if (RandomTextReference == PasswordToMatch && InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.7f);
            // This first pop removes the gate itself before the chosen action runs.
            Singleton<StackManager>.Instance.OnBackButtonPressed();

            // Branches are tested in order, so a child change wins over any pending share or
            // screen request.
            if (isChildChange)
            {
                // The chosen child is handed over through PlayerPrefs and cleared after use; an
                // empty or whitespace-only name switches nothing.
                string strSelectChildName = PlayerPrefs.GetString("SelectChildName", string.Empty);
                if (strSelectChildName.Trim().Length > 0)
                {
                    Singleton<MultiUserController>.Instance.SetCurrentActiveChild(strSelectChildName, true, false);
                    PlayerPrefs.SetString("SelectChildName", string.Empty);
                }
            }
            else if (Singleton<GameUIController>.Instance.NextOpen_ParentShareScreen == GameUIController.NEXTOPEN_PARENTSHARESCREEN.NativeShare)
            {                
                Singleton<NativeShareController>.Instance.onNativeShare(Singleton<NativeShareController>.Instance.nativeShareButtonName,NativeShareController.nativeSharePlace.ourMission);
                // Each share branch resets the request to otherScreen, so the next gate opening
                // falls through to the screen branches unless a new request is set.
                Singleton<GameUIController>.Instance.NextOpen_ParentShareScreen = GameUIController.NEXTOPEN_PARENTSHARESCREEN.otherScreen;
            }
            else if(Singleton<GameUIController>.Instance.NextOpen_ParentShareScreen == GameUIController.NEXTOPEN_PARENTSHARESCREEN.WhyItsFree)
            {
                // Pops the stack a second time, removing the screen beneath the gate as well.
                Singleton<StackManager>.Instance.OnBackButtonPressed();
                MainScreen.Instance.UpdateResolution();

                Singleton<GameUIController>.Instance.NextOpen_ParentShareScreen = GameUIController.NEXTOPEN_PARENTSHARESCREEN.otherScreen;
            }
            else if (Singleton<GameUIController>.Instance.NextOpen_ParentShareScreen == GameUIController.NEXTOPEN_PARENTSHARESCREEN.OurStoryHelp)
            {
                Singleton<NativeShareController>.Instance.onNativeShareWithImage();
                Singleton<GameUIController>.Instance.NextOpen_ParentShareScreen = GameUIController.NEXTOPEN_PARENTSHARESCREEN.otherScreen;
            }
            else if (Singleton<GameUIController>.Instance.nextScreen_fromParentSection == GameUIController.NEXTSCREEN_FROMPARENTSECTION.Images || Singleton<GameUIController>.Instance.nextScreen_fromParentSection == GameUIController.NEXTSCREEN_FROMPARENTSECTION.Videos)
            {
                GameObject g = Singleton<StackManager>.Instance.SpawnUIScreen("SelectCategoryForDownload");
                // Passes the Images or Videos enum value to the download screen as an int.
                g.GetComponent<SelectCategoryForDownload>().OpenSettingsScreen((int)Singleton<GameUIController>.Instance.nextScreen_fromParentSection);
            }
            else
            {
                GameObject g = Singleton<StackManager>.Instance.SpawnUIScreen("Setting_Panel");
                g.GetComponent<Setting_Panel>().OpenSettingsScreen(txtCurrentOpenScreen);
            }
        }
    }
    #endregion


    /// <summary>
    /// Delete Enter Digit This function.
    /// </summary>

    #region Delete Enter Digit
    public void OnbtnDeleteEnterDigit(GameObject thisGameObject)
    {
        if (InputController.canInput)
        {
            Singleton<AudioManager>.Instance.PlayButtonClickSound();

            if(thisGameObject != null)
            {
                Singleton<CommonAnimationController>.Instance.Object_Scale_Animation(thisGameObject.transform, 0f);
            }
            
            // Removes the last word by its saved length and one displayed digit; for example,
            // "TwoSeven" minus 5 leaves "Two".
            if (IsEnterDIgit > 0)
            {
                PasswordToMatch = PasswordToMatch.Substring(0, PasswordToMatch.Length - LastWordLength[--CountWord]);
                DisplayPassword.text = DisplayPassword.text.Substring(0, DisplayPassword.text.Length - 1);
                IsEnterDIgit--;

                if (IsEnterDIgit == 0)
                {
                    btn_DeleteEnterDigit.gameObject.SetActive(false);
                }
            }
            else
            {
                // With nothing entered, both counters are forced back to zero.
                CountWord = 0;
                IsEnterDIgit = 0;
            }
        }
    }
    #endregion

    /// <summary>
    /// Close Popup this panel.
    /// </summary>

    #region Close Popup
    public void OnCloseButtonPressed(GameObject thisGameObject)
    {
        if (InputController.canInput)
        {
            Singleton<CommonAnimationController>.Instance.Object_Scale_Animation(thisGameObject.transform, 0f);
            Singleton<AudioManager>.Instance.PlayButtonClickSound();

            // Input stays blocked for 0.5 seconds, longer than the 0.4-second delay before
            // closing, so no other tap lands while the button animates.
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Invoke("ClosePopup", 0.4f);
        }
    }

    void ClosePopup()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed();
    }
    #endregion

}
