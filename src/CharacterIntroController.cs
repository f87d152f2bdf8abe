/*
 * Plays the lion's greeting on the main screen when the character intro is switched on
 * (IsShowCharIntroOnLaunch, set in the settings), and stops it when the main screen goes away.
 */
using Spine.Unity;
using UnityEngine;

public class CharacterIntroController : Singleton<CharacterIntroController>
{
    SkeletonAnimation MainScreenLion()
    {
        Transform lion = MainScreen.Instance.transform.Find("Lion_MainMenu");
        return lion != null ? lion.GetComponent<SkeletonAnimation>() : null;
    }

    public void StartAnimationFromMainScreen()
    {
        SkeletonAnimation lion = MainScreenLion();
        if (PlayerPrefs.GetInt("IsShowCharIntroOnLaunch", 1) == 1 && lion != null)
        {
            lion.state.ClearTracks();
            lion.state.SetAnimation(0, "Saying_Hiii", false);
        }
    }

    public void StopAnimationFromMainScreen()
    {
        SkeletonAnimation lion = MainScreen.Instance != null ? MainScreenLion() : null;
        if (lion != null)
        {
            lion.state.ClearTracks();
        }
    }
}
