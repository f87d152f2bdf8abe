/*
 * Polls MutliDownloadTimerController every 0.25 s while enabled and copies its remaining-time text
 * into the label. Once that text equals "NextDownloadStart", it steps back once instead. Close
 * steps back on request when input is allowed.
 */
using UnityEngine;
using UnityEngine.UI;

public class NextDownloadTimerPopup : MonoBehaviour
{
    [SerializeField]
    Text txt_Timer;

	public void OnClose()
	{
		if (InputController.canInput) {
			Singleton<AudioManager>.Instance.PlayButtonClickSound();
			Singleton<StackManager>.Instance.OnBackButtonPressed (false);
			Singleton<InputController>.Instance.DisableInputForDelay (0.5f);
		}
	}

    void OnEnable()
    {
        InvokeRepeating("DisplayNextDownloadTime", 0f, 0.25f);
    }

    void OnDisable()
    {
        if (IsInvoking("DisplayNextDownloadTime"))
        {
            CancelInvoke("DisplayNextDownloadTime");
        }
    }

    void DisplayNextDownloadTime()
    {
        string displayTime = Singleton<MutliDownloadTimerController>.Instance.displayTimeRemaining;
        // The marker is compared exactly, so any other value, including an empty string, is
        // written to the label.
        if (displayTime != "NextDownloadStart")
        {
            txt_Timer.text = displayTime;
        }
        else
        {
            Singleton<StackManager>.Instance.OnBackButtonPressed(true);
        }
    }
}
