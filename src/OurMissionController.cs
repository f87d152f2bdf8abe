/*
 * Decides when the "our mission" popup shows: once on the main screen and once in the settings,
 * remembered in PlayerPrefs.
 */
using UnityEngine;

public class OurMissionController : Singleton<OurMissionController>
{
    public bool isShowOurMissionPopup(bool isFromMainScreen)
    {
        string prefsName = isFromMainScreen ? "IsOurMissionShownOnMainScreen" : "IsOurMissionShownOnSettingScreen";
        if (PlayerPrefs.GetInt(prefsName, 0) == 0)
        {
            PlayerPrefs.SetInt(prefsName, 1);
            return true;
        }
        return false;
    }
}
