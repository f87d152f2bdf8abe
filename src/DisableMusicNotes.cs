/*
 * Yes/No handlers for a popup: Yes also turns sound off through AudioManager. Both play the click,
 * lock input for 0.5 s, and step back once through StackManager after 0.3 s.
 */
using UnityEngine;

public class DisableMusicNotes : MonoBehaviour
{
    public void OnYesBtnClick()
    {
        if (InputController.canInput)
        {
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Singleton<AudioManager>.Instance.SetSoundStatus(false);
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            // The 0.3 s delay is shorter than the 0.5 s input lock, so no other tap can arrive
            // before the back step runs.
            Invoke("OnClose", 0.3f);
        }
    }
    public void OnNoBtnClick()
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Invoke("OnClose", 0.3f);
        }
    }
    void OnClose()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }
}
