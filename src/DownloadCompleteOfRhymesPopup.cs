/*
 * Acknowledgement popup shown after a rhymes pack downloads; OK and close both go through OnClose,
 * which shrinks the button, plays a click and, 0.4 s later, asks StackManager for a back step
 * while input stays blocked for 0.5 s.
 */
using UnityEngine;
using UnityEngine.UI;

public class DownloadCompleteOfRhymesPopup : MonoBehaviour {

    public void onOK(GameObject currentItem)
    {
        if (InputController.canInput)
        {
            OnClose(currentItem);
        }
    }
    public void OnClose(GameObject currentItem)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<CommonAnimationController>.Instance.Object_Scale_Animation(currentItem.transform, 0);
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Invoke("onBackClick", 0.4f);
        }
    }
    void onBackClick()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }
}
