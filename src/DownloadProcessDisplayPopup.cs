/*
 * Shows the photo bundle download percentage, refreshed every 0.25 s from Start. It offers two
 * exits: close, which steps back once, or leaving for picture mode's category screen. The
 * repeating refresh is cancelled in OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;

public class DownloadProcessDisplayPopup : MonoBehaviour
{
    [SerializeField]
    Text txt_percentage;

    void Start()
    {
        // The first call runs with no delay. InvokeRepeating finds the method by its name string,
        // so a renamed method must be renamed here too.
        InvokeRepeating("DisplayDownloadingProgressTextForImageBundle", 0f, 0.25f);
    }
    public void onPlayOtherMode()
    {
        if (InputController.canInput)
        {
            Singleton<AudioManager>.Instance.PlayButtonClickSound();

            // The back steps are one for this popup, one more only if the settings panel is
            // active, then one more before gameModeName is set and "Select Category" is spawned.
            Singleton<StackManager>.Instance.OnBackButtonPressed(false);

            if (Setting_Panel.Instance != null && Setting_Panel.Instance.gameObject.activeSelf)
            {
                Singleton<StackManager>.Instance.OnBackButtonPressed(false);
            }
            Singleton<StackManager>.Instance.OnBackButtonPressed(false);

            Singleton<GameUIController>.Instance.gameModeName = "PictureMode";
            Singleton<StackManager>.Instance.SpawnUIScreen("Select Category", false, true);
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
        }
    }
	public void OnClose()
	{
		if (InputController.canInput) {
			Singleton<AudioManager>.Instance.PlayButtonClickSound();
			Singleton<StackManager>.Instance.OnBackButtonPressed (false);
			Singleton<InputController>.Instance.DisableInputForDelay (0.5f);

		}
	}

    void OnDisable()
    {
        // Cancelling on disable stops the timer from writing to the label after the popup has
        // gone.
        if (IsInvoking("DisplayDownloadingProgressTextForImageBundle"))
        {
            CancelInvoke("DisplayDownloadingProgressTextForImageBundle");
        }
        if (IsInvoking("DisplayDownloadingProgressTextForVideoBundle"))
        {
            CancelInvoke("DisplayDownloadingProgressTextForVideoBundle");
        }
    }

    void DisplayDownloadingProgressTextForImageBundle()
    {
        // Concatenating with "" turns the progress value into text, so 42 shows as "42%".
        txt_percentage.text = "" + Singleton<PhotoAssetBundleManager>.Instance.downloadingProgress + "%";
    }

    void DisplayDownloadingProgressTextForVideoBundle()
    {
        txt_percentage.text = "" + Singleton<VideoAssetBundleManager>.Instance.downloadingProgress + "%";
    }

}
