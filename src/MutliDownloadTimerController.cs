/*
 * Rate-limits content downloads. Each download raises a persisted count, and from the second
 * download a deadline thirty minutes ahead is stored and further downloads are blocked.
 * ReadStoredData compares the stored deadline with the clock: it either starts a one-second
 * repeating UpdateTimer that writes an HH:MM:SS countdown, or it clears the block through
 * ResetDownload. The pause and focus callbacks share one flag so each pause/resume pair is handled
 * once, and on resume the deadline is read again after half a second.
 */
using UnityEngine;
using System;

public class MutliDownloadTimerController : Singleton<MutliDownloadTimerController>
{
    /// <summary>
    /// Becomes true two seconds after Start, so pause and focus events fired during launch are
    /// ignored.
    /// </summary>
    bool isGameStart = false;
    /// <summary>
    /// Focus and pause callbacks can both fire for one transition; only the first one flips this
    /// flag and reaches CallFromPause.
    /// </summary>
    bool PauseCalled;
    [HideInInspector]
    public string displayTimeRemaining;
    bool isTimerRunning;
    DateTime lastAssetBundleDate;
    [HideInInspector]
    public bool isDownloadAssetBundleForToday = true;

    // Use this for initialization
    void Start()
    {
        lastAssetBundleDate = GetCurrentDateTime();
        ReadStoredData();
        Invoke("StartGame", 2f);
    }

    void StartGame()
    {
        isGameStart = true;
    }

    DateTime GetCurrentDateTime()
    {
        return System.DateTime.Now;
    }

    #region Pause Calls

    void OnApplicationFocus(bool focus)
    {
        if (isGameStart)
        {
            if (focus)
            {
                if (PauseCalled)
                {
                    PauseCalled = false;
                    CallFromPause(!focus);
                }
            }
            else
            {
                if (!PauseCalled)
                {
                    PauseCalled = true;
                    CallFromPause(!focus);
                }
            }
        }
    }

    void OnApplicationPause(bool ispaused)
    {
        if (isGameStart)
        {
            if (!ispaused)
            {
                if (PauseCalled)
                {
                    PauseCalled = false;
                    CallFromPause(ispaused);
                }
            }
            else
            {
                if (!PauseCalled)
                {
                    PauseCalled = true;
                    CallFromPause(ispaused);
                }
            }
        }
    }

    void CallFromPause(bool IsPaused)
    {
        if (isGameStart)
        {
            if (!isDownloadAssetBundleForToday)
            {
                if (!IsPaused)
                {
                    // Only a resume during an active block reads the deadline again, giving the
                    // countdown a fresh start from the real clock.
                    Invoke("ReadStoredData", 0.5f);
                }
            }
        }
    }
    #endregion

    public void UpdateDownloadAssetBundleDate()
    {
        int downloadAssetBundleCount = PlayerPrefs.GetInt("TotalBundleDownloadedInHalfHour", 0);
        downloadAssetBundleCount += 1;
        PlayerPrefs.SetInt("TotalBundleDownloadedInHalfHour", downloadAssetBundleCount);

        // The first download only raises the count. The second sets count 2 and a deadline of now
        // plus 1800 s. The count is cleared only by ResetDownload once a stored deadline has
        // passed.
        if (downloadAssetBundleCount > 1)
        {
            DateTime nextDownloadDate = GetCurrentDateTime();
            nextDownloadDate = nextDownloadDate.AddSeconds(1800);
            // The deadline is written with the current culture's ToString and parsed back with
            // Convert.ToDateTime, so both depend on the same culture and local clock.
            PlayerPrefs.SetString("NextAssetBundleDownloadDate", nextDownloadDate.ToString());

            isDownloadAssetBundleForToday = false;
            ReadStoredData();
        }
    }

    void ResetDownload()
    {
        isTimerRunning = false;
        isDownloadAssetBundleForToday = true;
        // The count is cleared only when a deadline was stored. A single earlier download
        // therefore keeps count 1 through the ResetDownload that runs at Start with no deadline.
        if (PlayerPrefs.GetString("NextAssetBundleDownloadDate", string.Empty) != string.Empty)
        {
            PlayerPrefs.SetInt("TotalBundleDownloadedInHalfHour", 0);
        }
        PlayerPrefs.SetString("NextAssetBundleDownloadDate", string.Empty);
    }

    void ReadStoredData()
    {
        StopTimer();
        string StoredCommonTimerValue = PlayerPrefs.GetString("NextAssetBundleDownloadDate", string.Empty);
        // Empty or whitespace-only values are treated as no deadline.
        if (StoredCommonTimerValue.Trim().Length > 1)
        {
            DateTime currentDateTime = GetCurrentDateTime();
            lastAssetBundleDate = Convert.ToDateTime(StoredCommonTimerValue);
            TimeSpan diffResult = lastAssetBundleDate.Subtract(currentDateTime);
            if (diffResult.TotalSeconds > 0)
            {
                isDownloadAssetBundleForToday = false;
                isTimerRunning = true;
                // This guard stops a second repeating timer from starting when the data is read
                // again while one is already ticking.
                if (!IsInvoking("UpdateTimer"))
                {
                    InvokeRepeating("UpdateTimer", 0, 1f);
                }
            }
            else
            {
                ResetDownload();
            }
        }
        else
        {
            ResetDownload();
        }
    }

    void UpdateTimer()
    {
        if (isTimerRunning)
        {
            TimeSpan difference = lastAssetBundleDate.Subtract(GetCurrentDateTime());

            // This uses the Hours component rather than the total hours, which is enough for a
            // deadline of at most 1800 s; for example, 1799 s left shows "00:29:59".
            displayTimeRemaining = string.Format("{0:D2}:{1:D2}:{2:D2}",
                difference.Hours,
                difference.Minutes,
                difference.Seconds);

            if (difference.TotalSeconds <= 0)
            {
                // Once the deadline is reached, the label switches to this marker string, the
                // block clears and the repeating call stops itself.
                displayTimeRemaining = "NextDownloadStart";
                ResetDownload();
                CancelInvoke("UpdateTimer");
            }
        }
        else
        {
            // Reached when the running flag was cleared elsewhere; the timer resets the block and
            // cancels itself.
            ResetDownload();
            CancelInvoke("UpdateTimer");
        }
    }

    void StopTimer()
    {
        isTimerRunning = false;
    }
}
