/*
 * Collects a new profile name in an input field that accepts only letters, digits and spaces. The
 * Add button is enabled only while the trimmed text is non-empty. On Add, a duplicate name shows a
 * one-second notice; any other name is passed to MultiUserController, and the screen closes after
 * a short delay.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Text.RegularExpressions;

public class AddUserPopupScript : MonoBehaviour
{
    [SerializeField]
    private InputField InputField;
    [SerializeField]
    private GameObject AlreadyAddText;
    void Start()
    {

    }
    private void OnEnable()
    {
        InputField.text = string.Empty;
        // Plain assignment replaces any earlier validator, and the field is cleared each time the
        // popup is shown.
        InputField.onValidateInput = delegate(string input, int charIndex, char addedChar) { return MyValidate(addedChar); };
    }

    /// <summary>
    /// Returning '\0' makes the InputField drop the character: '-' is dropped, while 'a', '7' and '
    /// ' are kept.
    /// </summary>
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
        // Spaces alone don't count, so "   " leaves the button disabled.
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
    public void OnADDBtnClick(GameObject thisGameObject)
    {
        if (InputController.canInput)
        {
            // Stored even when the name is a duplicate; this turns off the hint in
            // AddEditUserPopUp.
            PlayerPrefs.SetInt("IsFirstTimeUserAdd", 1);
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Singleton<CommonAnimationController>.Instance.Object_Scale_Animation(thisGameObject.transform);
            string name = InputField.text.Trim().ToString();
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            if (Singleton<MultiUserController>.Instance.IsStudentAddAlready(name))
            {
                StartCoroutine("ToastAlreadyAddText");
            }
            else
            {
                Singleton<MultiUserController>.Instance.OnAddNewUser(name,true);
                Invoke("onClose", 0.4f);
            }
        }
    }
    /// <summary>
    /// The notice shows for one second, then the field is emptied for a new attempt.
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
