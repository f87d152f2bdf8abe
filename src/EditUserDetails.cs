/*
 * Renames an existing profile using the list row passed in by AddEditUserPopUp, whose name is the
 * starting text. Characters are filtered to letters, digits and spaces, as on the add screen.
 * Saving checks for duplicates, then renames the row object and its label and passes the new and
 * old names to MultiUserController.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Text.RegularExpressions;

public class EditUserDetails : MonoBehaviour
{
    [SerializeField]
    InputField InputField;
    [SerializeField]
    GameObject AlreadyAddText;

    [HideInInspector]
    public GameObject currentSelectObject;

    string currentChildName;

    /// <summary>
    /// Set by any text change, so once the user has typed, even unchanged text goes through the
    /// duplicate check.
    /// </summary>
    bool isUpdateText;

    void Start()
    {
        currentChildName = currentSelectObject.name;
        InputField.text = currentChildName;
    }

    void OnEnable()
    {
        InputField.onValidateInput += delegate(string input, int charIndex, char addedChar) { return MyValidate(addedChar); };
    }

    void OnDisable()
    {
        currentSelectObject = null;
    }

    private char MyValidate(char charToValidate)
    {
        bool check = Regex.IsMatch(charToValidate.ToString(), "[a-zA-Z0-9]");
        if (!check && charToValidate != ' ')
        {
            charToValidate = '\0';
        }
        return charToValidate;
    }
    public void OnStartField(GameObject btnAddObj)
    {
        if (InputField.text.Trim().Length >= 1)
        {
            btnAddObj.GetComponent<Button>().interactable = true;
            btnAddObj.transform.Find("Text").GetComponent<Outline>().enabled = true;
        }
        else
        {
            btnAddObj.GetComponent<Button>().interactable = false;
            btnAddObj.transform.Find("Text").GetComponent<Outline>().enabled = false;
        }
    }

    public void OnInputFieldText(string textValue)
    {
        isUpdateText = true;
    }

    public void OnADDBtnClick(GameObject thisGameObject)
    {
        if (InputController.canInput)
        {
            PlayerPrefs.SetInt("IsFirstTimeUserAdd", 1);
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Singleton<CommonAnimationController>.Instance.Object_Scale_Animation(thisGameObject.transform);
            string name = InputField.text.Trim().ToString();
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            // If the name is untouched and nothing was typed, the screen just closes.
            if (name != currentChildName || isUpdateText)
            {
                if (Singleton<MultiUserController>.Instance.IsStudentAddAlready(name))
                {
                    StartCoroutine("ToastAlreadyAddText");
                }
                else
                {
                    // Renaming the GameObject keeps AddEditUserPopUp's lookups by name matching
                    // this row.
                    currentSelectObject.name = name;
                    currentSelectObject.transform.Find("Text").GetComponent<Text>().text = name;
                    Singleton<MultiUserController>.Instance.OnEditUserDetails(name,currentChildName);
                    Invoke("onClose", .3f);
                    currentSelectObject = null;
                }
            }
            else
            {
                Invoke("onClose",0.3f);
                currentSelectObject = null;
            }
        }
    }
    /// <summary>
    /// Unlike a cancel, the notice clears the field, so the old name is gone.
    /// </summary>
    IEnumerator ToastAlreadyAddText()
    {
        AlreadyAddText.SetActive(true);
        yield return new WaitForSeconds(1f);
        AlreadyAddText.SetActive(false);
        InputField.text = string.Empty;
    }

    public void OnCloseButtonPressed(GameObject thisGameObject)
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
}
