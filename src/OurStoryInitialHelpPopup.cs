/*
 * Shows a first-run help overlay for the why-its-free button. On Start it lifts the button's
 * canvas to sort order 5, makes the button non-interactable and places the mask exactly over it,
 * with no offset. Closing restores sort order 1 and interactivity, then pops the overlay.
 * OnDisable repeats the restore and starts the main screen's character intro.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class OurStoryInitialHelpPopup : MonoBehaviour
{
    public GameObject completeHelpText;

    void Start()
    {
        MainScreen.Instance.WhyItsFreeButton.GetComponent<Canvas>().sortingOrder = 5;
        MainScreen.Instance.WhyItsFreeButton.GetComponent<Button>().interactable = false;
        completeHelpText.SetActive(false);

        transform.Find("Screen/maskContainer").transform.localScale = MainScreen.Instance.WhyItsFreeButton.transform.localScale;
        transform.Find("Screen/maskContainer").transform.GetComponent<RectTransform>().anchoredPosition3D =
              MainScreen.Instance.WhyItsFreeButton.transform.GetComponent<RectTransform>().anchoredPosition3D;

    }

    public void onCloseClick()
    {
        if (InputController.canInput)
        {
            MainScreen.Instance.WhyItsFreeButton.GetComponent<Button>().interactable = true;
            MainScreen.Instance.WhyItsFreeButton.GetComponent<Canvas>().sortingOrder = 1;

            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Singleton<StackManager>.Instance.OnBackButtonPressed(true);
        }
    }

    /// <summary>
    /// Closes the overlay first, then opens the story screen through MainScreen.UpdateResolution,
    /// which also marks the badge as seen.
    /// </summary>
    public void onButtonClick()
    {
        if (InputController.canInput)
        {
            onCloseClick();

            MainScreen.Instance.UpdateResolution();
        }
    }

    void OnDisable()
    {
        MainScreen.Instance.WhyItsFreeButton.GetComponent<Button>().interactable = true;
        MainScreen.Instance.WhyItsFreeButton.GetComponent<Canvas>().sortingOrder = 1;

        MainScreen.Instance.CallOtherSpineAnim();
    }
}
