/*
 * Phone mode's part of its missing gameplay that the first commit's lines need: at start it shows
 * the close control, as every other mode does, and its rhymes button opens the rhymes settings.
 */
using UnityEngine;

public class PhoneModeGameplay : MonoBehaviour
{
    void Start()
    {
        GamePlayUI.Instance.EnableCloseButton();
    }

    public void OnRhymesButtonPressed()
    {
        if (InputController.canInput)
        {
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Singleton<StackManager>.Instance.SpawnUIScreen("RhymesSettings", false, true);
        }
    }
}
