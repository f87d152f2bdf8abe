/*
 * Shows a first-run help overlay for the more-apps button. On Start it raises the button's canvas
 * to sort order 5, makes the button non-interactable and aligns the overlay's mask with it,
 * shifted 10 units right. Closing restores sort order 1 and interactivity, then pops the overlay
 * from the stack. OnDisable repeats the restore and starts the main screen's character intro.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MoreAppsInitialHelp : MonoBehaviour
{
    public GameObject completeHelpText;

    void Start()
    {
        MainScreen.Instance.MoreAppButton.GetComponent<Canvas>().sortingOrder = 5;
        MainScreen.Instance.MoreAppButton.GetComponent<Button>().interactable = false;
        completeHelpText.SetActive(false);

        // Copies the button's scale and anchored position onto the mask container. Both are read
        // through MainScreen.Instance, so MainScreen must have woken first.
        transform.Find("Screen/maskContainer").transform.localScale = MainScreen.Instance.MoreAppButton.transform.localScale;
        transform.Find("Screen/maskContainer").transform.GetComponent<RectTransform>().anchoredPosition3D =
              new Vector3(MainScreen.Instance.MoreAppButton.transform.GetComponent<RectTransform>().anchoredPosition3D.x + 10,
              MainScreen.Instance.MoreAppButton.transform.GetComponent<RectTransform>().anchoredPosition3D.y,
               MainScreen.Instance.MoreAppButton.transform.GetComponent<RectTransform>().anchoredPosition3D.z);
    }

    public void onCloseClick()
    {
        if (InputController.canInput)
        {
            MainScreen.Instance.MoreAppButton.GetComponent<Button>().interactable = true;
            MainScreen.Instance.MoreAppButton.GetComponent<Canvas>().sortingOrder = 1;
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Singleton<StackManager>.Instance.OnBackButtonPressed(true);
        }
    }

    /// <summary>
    /// Shows the completion text, closes the overlay, then opens the parent-section popup labelled
    /// MoreApps.
    /// </summary>
    public void onButtonClick()
    {
        if (InputController.canInput)
        {
            completeHelpText.SetActive(true);
            onCloseClick();

            GameObject popup = Singleton<StackManager>.Instance.SpawnUIScreen("ParentSectionPopUp", false, true);

            popup.GetComponent<ParentSectionScript>().txtCurrentOpenScreen = "MoreApps";

            Singleton<GameUIController>.Instance.NextOpen_ParentShareScreen = GameUIController.NEXTOPEN_PARENTSHARESCREEN.MoreApps;
        }
    }

    void OnDisable()
    {
        MainScreen.Instance.MoreAppButton.GetComponent<Canvas>().sortingOrder = 1;
        MainScreen.Instance.MoreAppButton.GetComponent<Button>().interactable = true;

        MainScreen.Instance.CallOtherSpineAnim();
    }
}
