/*
 * OK and close handlers for a popup shown when a download finishes. Both run only while
 * InputController.canInput is set and lock input for 0.5 s. OK steps back twice and, when the
 * parent-section target is Images, opens the picture-mode category screen.
 */
using UnityEngine;

public class DownloadCompletePopup : MonoBehaviour {

    public void onOK()
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<AudioManager>.Instance.PlayButtonClickSound();

            // Two back steps in a row, each passing true, unwind this popup and the screen under
            // it before any new screen is spawned.
            Singleton<StackManager>.Instance.OnBackButtonPressed(true);
            Singleton<StackManager>.Instance.OnBackButtonPressed(true);


            if (Singleton<GameUIController>.Instance.nextScreen_fromParentSection == GameUIController.NEXTSCREEN_FROMPARENTSECTION.Images)
            {
                   
                // The extra back step happens only when the settings panel exists and is active,
                // so it is removed before "Select Category" is pushed.
                if (Setting_Panel.Instance != null && Setting_Panel.Instance.gameObject.activeSelf)
                {
                    Singleton<StackManager>.Instance.OnBackButtonPressed(true);
                }
                   
                Singleton<GameUIController>.Instance.gameModeName = "PictureMode";
                Singleton<StackManager>.Instance.SpawnUIScreen("Select Category", false, true);
            }
           
        }
    }
    public void OnClose()
    {
        if (InputController.canInput)
        {
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Singleton<StackManager>.Instance.OnBackButtonPressed(false);
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
        }
    }
	       
}
