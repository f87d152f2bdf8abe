/*
 * Drives a four-page story that slides between child pages named "Screen-1" to "Screen-4" and
 * lights the matching "page-1" to "page-4" dot. The next and previous clicks run a slide coroutine
 * that moves the current page out one side and brings its neighbour in from the other, then
 * updates the page counter, the arrows and the dots. The tracked page and its ScrollRect let drag
 * callbacks show the scrollbar handle only during fast scrolling. Close pops the screen; share
 * reopens the parent gate with a request to share the story image.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class WhyItsfreeBannerScript : MonoBehaviour {
    [SerializeField]
    public GameObject dotContainer, screenContainer, btnPreviousArrow, btnNextArrow;

    /// <summary>
    /// Page currently tracked and its scroll view; onDragValueChange and hideScrollBar work on
    /// these.
    /// </summary>
    Transform currentScreen;
    ScrollRect currentScreenScrollView;
    /// <summary>
    /// Set for the length of a slide, so clicks made during it are ignored.
    /// </summary>
    bool isAnimation;
    /// <summary>
    /// One-based page number, clamped to 1 through 4 after every slide.
    /// </summary>
    int currentPageCount = 1;

    void Start () {
        currentScreen = screenContainer.transform.Find("Screen-" + currentPageCount);
        currentScreenScrollView = currentScreen.Find("scrollView").transform.GetComponent<ScrollRect>();
        hideScrollBar();
        pageDotSet();
        btnPreviousArrow.GetComponent<Button>().interactable = false;
        // Page 1 has no previous page, so that arrow starts disabled and dimmed to 40% alpha.
        btnPreviousArrow.GetComponent<Image>().color = new Color(btnPreviousArrow.GetComponent<Image>().color.r, btnPreviousArrow.GetComponent<Image>().color.g, btnPreviousArrow.GetComponent<Image>().color.b, 0.4f);
        // Records in PlayerPrefs that the story has been shown; the value is only ever raised from
        // 0 to 1 here.
        if (PlayerPrefs.GetInt("AppLaunchCountForOurHelpStory", 0) == 0)
        {
            PlayerPrefs.SetInt("AppLaunchCountForOurHelpStory", 1);
        }
    }

    public void onNextButtonClick()
    {
        Singleton<AudioManager>.Instance.PlayButtonClickSound();
        StartCoroutine(onScreenAnim(true));
    }

    public void onPreviousButtonClick()
    {
        Singleton<AudioManager>.Instance.PlayButtonClickSound();
        StartCoroutine(onScreenAnim(false));
    }

    /// <summary>
    /// Both directions follow the same steps. The old page tweens out to x = ±3000, the new page is
    /// placed one screen width to the other side and tweens to 0 over 0.5 seconds. After a
    /// 0.6-second wait, by which both tweens have ended, the old page is hidden and the counter
    /// changes.
    /// </summary>
    IEnumerator onScreenAnim(bool isNextClick)
    {
        if (!isAnimation)
        {
            isAnimation = true;
            int currentWidth = Screen.width;
            Singleton<InputController>.Instance.DisableInputForDelay(0.6f);
            // Previous only moves back from page 2 or higher.
            if (!isNextClick && currentPageCount > 1)
            {
                currentScreen = screenContainer.transform.Find("Screen-" + currentPageCount);
                ((RectTransform)currentScreen).DOAnchorPosX(3000f, 0.5f).SetEase(Ease.Linear);
                Transform nextScreen = screenContainer.transform.Find("Screen-" + (currentPageCount - 1));
                // Uses Screen.width as the entry offset, so the incoming page starts just past the
                // left edge.
                nextScreen.GetComponent<RectTransform>().anchoredPosition = new Vector2(-currentWidth, 0);
                nextScreen.gameObject.SetActive(true);
                ((RectTransform)nextScreen).DOAnchorPosX(0f, 0.5f).SetEase(Ease.Linear);
                yield return new WaitForSeconds(0.6f);
                currentScreen.gameObject.SetActive(false);
                currentPageCount = currentPageCount - 1;
                // The tracked page and scroll view change only when the new page is below 4;
                // landing on page 4 keeps the earlier references.
                if (currentPageCount < 4)
                {
                    currentScreen = nextScreen;
                    currentScreenScrollView = nextScreen.Find("scrollView").transform.GetComponent<ScrollRect>();
                    hideScrollBar();
                }
            }
            else if (currentPageCount < 4)
            {
                // Next only moves forward from pages 1 to 3; on page 4 no slide happens, but the
                // arrows and dots are still refreshed.
                currentScreen = screenContainer.transform.Find("Screen-" + currentPageCount);
                ((RectTransform)currentScreen).DOAnchorPosX(-3000f, 0.5f).SetEase(Ease.Linear);
                Transform nextScreen = screenContainer.transform.Find("Screen-" + (currentPageCount + 1));
                nextScreen.GetComponent<RectTransform>().anchoredPosition = new Vector2(currentWidth, 0);
                nextScreen.gameObject.SetActive(true);
                ((RectTransform)nextScreen).DOAnchorPosX(0f, 0.5f).SetEase(Ease.Linear);
                yield return new WaitForSeconds(0.6f);
                currentScreen.gameObject.SetActive(false);
                currentPageCount = currentPageCount + 1;
                if (currentPageCount < 4)
                {
                    currentScreen = nextScreen;
                    currentScreenScrollView = nextScreen.Find("scrollView").transform.GetComponent<ScrollRect>();
                    hideScrollBar();
                }
            }
            // Arrow state follows the new page; for example, going from page 3 to page 4 leaves
            // previous enabled at full alpha and disables next, dimmed to 40%.
            if (currentPageCount < 2)
            {
                currentPageCount = 1;
                btnPreviousArrow.GetComponent<Button>().interactable = false;
                btnPreviousArrow.GetComponent<Image>().color = new Color(btnPreviousArrow.GetComponent<Image>().color.r, btnPreviousArrow.GetComponent<Image>().color.g, btnPreviousArrow.GetComponent<Image>().color.b, 0.4f);
            }
            else
            {
                btnPreviousArrow.GetComponent<Image>().color = new Color(btnPreviousArrow.GetComponent<Image>().color.r, btnPreviousArrow.GetComponent<Image>().color.g, btnPreviousArrow.GetComponent<Image>().color.b, 1f);
                btnPreviousArrow.GetComponent<Button>().interactable = true;
            }
            if (currentPageCount > 3)
            {
                currentPageCount = 4;
                btnNextArrow.GetComponent<Button>().interactable = false;
                btnNextArrow.GetComponent<Image>().color = new Color(btnNextArrow.GetComponent<Image>().color.r, btnNextArrow.GetComponent<Image>().color.g, btnNextArrow.GetComponent<Image>().color.b, 0.4f);
            }
            else
            {
                btnNextArrow.GetComponent<Button>().interactable = true;
                btnNextArrow.GetComponent<Image>().color = new Color(btnNextArrow.GetComponent<Image>().color.r, btnNextArrow.GetComponent<Image>().color.g, btnNextArrow.GetComponent<Image>().color.b, 1f);
            }
            // Dots are refreshed after the counter is clamped, so exactly one matches the page
            // shown.
            pageDotSet();
            isAnimation = false;
        }
    }

    public void onCloseButtonClick(GameObject currentButton)
    {
        if(InputController.canInput)
        {
            Singleton<CommonAnimationController>.Instance.Object_Scale_Animation(currentButton.transform, 0f);
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            // Input is held for 0.8 seconds, past the 0.3-second delay before the screen is
            // popped.
            Singleton<InputController>.Instance.DisableInputForDelay(0.8f);

            Invoke("onClosePress", 0.3f);
        }
    }

    void onClosePress()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed();
    }

    public void onDragValueChange(Vector2 v2)
    {
        // The handle shows only while vertical scroll speed is above 2 in either direction, and
        // hides again once scrolling slows.
        if (currentScreenScrollView.velocity.y > 2f || currentScreenScrollView.velocity.y < -2f)
        {
            currentScreen.Find("Scrollbar/Sliding Area/Handle").gameObject.SetActive(true);
        }
        else
        {
            // Only the hide path checks that a Scrollbar child exists.
            if (currentScreen.Find("Scrollbar") != null)
            {
                currentScreen.Find("Scrollbar/Sliding Area/Handle").gameObject.SetActive(false);
            }
        }
    }

    void hideScrollBar()
    {
        currentScreen.Find("Scrollbar/Sliding Area/Handle").gameObject.SetActive(false);
    }

    void pageDotSet()
    {
        // Exactly one dot is active, the one matching currentPageCount.
        dotContainer.transform.Find("page-1").gameObject.SetActive( currentPageCount == 1);
        dotContainer.transform.Find("page-2").gameObject.SetActive(currentPageCount == 2);
        dotContainer.transform.Find("page-3").gameObject.SetActive(currentPageCount == 3);
        dotContainer.transform.Find("page-4").gameObject.SetActive(currentPageCount == 4);
    }

    public void onShareButtonClick(GameObject currentButton)
    {
        if (InputController.canInput)
        {
            Singleton<CommonAnimationController>.Instance.Object_Scale_Animation(currentButton.transform, 0f);
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Singleton<InputController>.Instance.DisableInputForDelay(0.8f);

            Invoke("onNativeButtonPress", 0.3f);
        }
    }

    void onNativeButtonPress()
    {
        // The parent gate spawned below reads this request after a correct code and then shares
        // the story image; the stored share button name is cleared first.
        Singleton<GameUIController>.Instance.NextOpen_ParentShareScreen = GameUIController.NEXTOPEN_PARENTSHARESCREEN.OurStoryHelp;
        Singleton<NativeShareController>.Instance.nativeShareButtonName = string.Empty;
        Singleton<StackManager>.Instance.SpawnUIScreen("ParentSectionPopUp");
    }
}
