/*
 * Handles a download prompt opened from settings. The download button unwinds the screen stack by
 * a depth that depends on the parent-section target, then spawns "ParentSectionPopUp". The back
 * button steps back once. Both run only while input is allowed and then lock input for 0.5 s.
 */
using UnityEngine;

public class DownloadFromSettingScreenPopup : MonoBehaviour
{
    public void OnDownloadButtonClick()
    {
        if (InputController.canInput)
        {
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            // Videos unwinds two levels and Images unwinds three. Any other target unwinds nothing
            // before the parent popup is spawned.
            if (Singleton<GameUIController>.Instance.nextScreen_fromParentSection == GameUIController.NEXTSCREEN_FROMPARENTSECTION.Videos)
            {
                Singleton<StackManager>.Instance.OnBackButtonPressed(false);
                Singleton<StackManager>.Instance.OnBackButtonPressed(false);
            }
            else if (Singleton<GameUIController>.Instance.nextScreen_fromParentSection == GameUIController.NEXTSCREEN_FROMPARENTSECTION.Images)
            {
                Singleton<StackManager>.Instance.OnBackButtonPressed(false);
                Singleton<StackManager>.Instance.OnBackButtonPressed(false);
                Singleton<StackManager>.Instance.OnBackButtonPressed(false);
            }
            Singleton<StackManager>.Instance.SpawnUIScreen("ParentSectionPopUp", false, true);
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
        }
    }
    public void OnBackButtonPressed()
    {
        if (InputController.canInput)
        {
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Singleton<StackManager>.Instance.OnBackButtonPressed(false);
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
        }
    }
}
