/*
 * Slide-to-close control for parents. Hovering over or touching the slider plays a click and shows
 * a dark overlay, the slider track and target, and a looping hand that glides toward the target;
 * the static isClosePressed flag is true while these are showing. Only a value of exactly 1 while
 * input is allowed sends a back press through StackManager. Ending a drag, leaving the slider,
 * enabling the control or pausing the app all snap the slider to 0 and hide the hints, so closing
 * needs one continuous drag to the end.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GamePlayClose : MonoBehaviour
{
    GameObject BlackBackground;
    GameObject HandObj;
    private bool isClose;
    [SerializeField] private Slider slidermenu;
    [SerializeField] private Image right_CloseImage;
    [SerializeField] private Image left_CloseImage;
    [SerializeField] private Sprite FireMode_Close;
    [SerializeField] private Sprite OtherMode_Close;
    /// <summary>
    /// Static, so other classes can read whether the close hint is showing without a reference to
    /// this object.
    /// </summary>
    public static bool isClosePressed = false;
    void Start()
    {

    }

    private void OnEnable()
    {
        BlackBackground = this.transform.Find("BlackBackGround").gameObject;
        HandObj = this.transform.Find("Slider/HandImage").gameObject;
        if(slidermenu != null)
        {
            slidermenu.value = 0;
            BlackBackground.SetActive(false);
            slidermenu.transform.Find("Background").gameObject.SetActive(false);
            slidermenu.transform.Find("CloseTargetImage").gameObject.SetActive(false);
            HandObj.transform.DOKill();
            HandObj.SetActive(false);
            // Every reset returns the hand to this same start position before hiding it.
            HandObj.GetComponent<RectTransform>().anchoredPosition3D = new Vector2(37, 0f);
        }

        // FireWorkMode gets its own close sprite; every other mode shares OtherMode_Close.
        if (GameUIController.Instance.gameModeName == "FireWorkMode")
        {
            right_CloseImage.sprite = FireMode_Close;
            left_CloseImage.sprite = FireMode_Close;
        }
        else
        {
            right_CloseImage.sprite = OtherMode_Close;
            left_CloseImage.sprite = OtherMode_Close;
        }
    }

    public void OnCloseSlider(Slider slider)
    {
        // Needs the handle at the end value of 1; partial drags are reset by OnDRagingEnd.
        if (slider.value == 1 && InputController.canInput)
        {
            GamePlayUI.Instance.IsSliderCall = true;
            StackManager.Instance.OnBackButtonPressed(true);   
            BlackBackground.SetActive(false);
            isClosePressed = false;
        }
    }

    public void OnPointerExit(Slider slider)
    {
        if(!isClose)
        {
            HandObj.SetActive(false);
            // Kills the tween by the id set in OnPointerEnter, which stops the hand loop.
            DOTween.Kill("HandAnim");
            HandObj.GetComponent<RectTransform>().anchoredPosition3D = new Vector2(37, 0f);
            slider.value = 0;
            BlackBackground.SetActive(false);
            isClosePressed = false;
            slider.transform.Find("Background").gameObject.SetActive(false);
            slider.transform.Find("CloseTargetImage").gameObject.SetActive(false);
        }
    }

    public void OnDragBegin(Slider slider)
    {
        HandObj.SetActive(false);
        HandObj.GetComponent<RectTransform>().anchoredPosition3D = new Vector2(37, 0f);
    }

    public void OnPointerEnter(Slider slider)
    {
        AudioManager.Instance.PlayButtonClickSound();
        HandObj.SetActive(true);
        HandObj.transform
            .DOMoveX(slider.transform.Find("CloseTargetImage").transform.position.x + 3f, 1.5f)
            .SetLoops(-1)
            .SetId("HandAnim");
        slider.transform.Find("Background").gameObject.SetActive(true);
        slider.transform.Find("CloseTargetImage").gameObject.SetActive(true);
        BlackBackground.SetActive(true);
        isClosePressed = true;
    }

    public void CloseButtonDisplay()
    {
    }

    public void OnDRagingEnd(Slider slider)
    {
        // Runs when the drag ends, so a drag that stops short never leaves the slider partway.
        slider.value = 0;
        BlackBackground.SetActive(false);
        isClosePressed = false;
        slider.transform.Find("Background").gameObject.SetActive(false);
        slider.transform.Find("CloseTargetImage").gameObject.SetActive(false);
        HandObj.SetActive(false);
    }

    void OnApplicationPause()
    {
        if (slidermenu != null)
        {
            slidermenu.value = 0;
            BlackBackground.SetActive(false);
            isClosePressed = false;
            slidermenu.transform.Find("Background").gameObject.SetActive(false);
            slidermenu.transform.Find("CloseTargetImage").gameObject.SetActive(false);
            HandObj.transform.DOKill();
            HandObj.SetActive(false);
            HandObj.GetComponent<RectTransform>().anchoredPosition3D = new Vector2(37, 0f);
        }
    }
}
