/*
 * While enabled, it refreshes a percentage label from the photo bundle manager every 0.25 s and
 * listens for the photo bundle completion event. A successful download plays the click, steps back
 * once and locks input, while a failed one leaves the popup open. OnDisable stops the refresh and
 * unsubscribes, pairing with OnEnable.
 */
using UnityEngine;
using UnityEngine.UI;

public class DownloadingRunningDisplay : MonoBehaviour
{
    [SerializeField]
    Text txt_percentage;

    void OnEnable()
    {
        InvokeRepeating("DisplayDownloadingProgressTextForImageBundle", 0f, 0.25f);
        // Subscribing in OnEnable and removing the handler in OnDisable keeps the static event
        // from calling into a disabled popup.
        PhotoAssetBundleManager.OnPhotoBundleDownloadCompleted += OnPhotoBundleDownloadCompleted;
    }

    void OnPhotoBundleDownloadCompleted(int ID, bool isSuccessfullyDownload)
    {
        // This path does not check canInput, so the popup closes on success even while input is
        // locked.
        if (isSuccessfullyDownload)
        {
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Singleton<StackManager>.Instance.OnBackButtonPressed(true);
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
        }
    }
	public void OnClose()
	{
		if (InputController.canInput) {
			Singleton<AudioManager>.Instance.PlayButtonClickSound ();
			Singleton<StackManager>.Instance.OnBackButtonPressed (false);
			Singleton<InputController>.Instance.DisableInputForDelay (0.5f);
		}
	}

    void DisplayDownloadingProgressTextForImageBundle()
    {
        txt_percentage.text = "" + Singleton<PhotoAssetBundleManager>.Instance.downloadingProgress + "%";
    }

    void DisplayDownloadingProgressTextForVideoBundle()
    {
        txt_percentage.text = "" + Singleton<VideoAssetBundleManager>.Instance.downloadingProgress + "%";
    }

    void OnDisable()
    {
        if (IsInvoking("DisplayDownloadingProgressTextForImageBundle"))
        {
            CancelInvoke("DisplayDownloadingProgressTextForImageBundle");
        }
        if (IsInvoking("DisplayDownloadingProgressTextForVideoBundle"))
        {
            CancelInvoke("DisplayDownloadingProgressTextForVideoBundle");
        }
        PhotoAssetBundleManager.OnPhotoBundleDownloadCompleted -= OnPhotoBundleDownloadCompleted;
    }
}
