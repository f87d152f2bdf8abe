/*
 * Shows a promoted-games screen: a row of game buttons in btnGameObjectPanel and banners in
 * BigBaneerPanel, both found by game name. CurrentActiveGame names the shown game; clicking
 * another game moves the highlight and banner and records the new name. The bottom button shows
 * Play if SpotAdsController reports that game as installed, otherwise Download. That button opens
 * the current game after a short delay.
 */
using UnityEngine;

public class SpotAds_Screen : MonoBehaviour
{
    [SerializeField] GameObject btnPlay, btnDownload;
    [SerializeField] GameObject btnGameObjectPanel;
    [SerializeField] GameObject BigBaneerPanel;
    [SerializeField] GameObject GoogleCategory;
    [SerializeField] GameObject ParentText;
    /// <summary>
    /// Must name a child of both panels, because onGameClick looks it up there before switching.
    /// </summary>
    [SerializeField] string CurrentActiveGame = string.Empty;

    // Start is called before the first frame update
    void Start()
    {
        BottomButtonActive();
    }
    void BottomButtonActive()
    {
        bool isInstall = Singleton<SpotAdsController>.Instance.isApplicationInstall(CurrentActiveGame);
        btnDownload.SetActive(!isInstall);
        btnPlay.SetActive(isInstall);
    }
    public void onGameClick(GameObject thisGameObject)
    {
        if (InputController.canInput)
        {
            string gameName = thisGameObject.name;
            if (ParentText != null)
            {
                // The layout step runs even when the current game is clicked again. "JPC" hides
                // GoogleCategory and centres ParentText at x 0; any other game shows it and moves
                // the text to x -190.
                if(gameName== "JPC")
                {
                    GoogleCategory.SetActive(false);
                    ParentText.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -5, 0);
                }
                else
                {
                    ParentText.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-190, -5, 0);
                    GoogleCategory.SetActive(true);
                }
                   

            }
            if (gameName != CurrentActiveGame)
            {
                Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
                Singleton<AudioManager>.Instance.PlayButtonClickSound();
                Singleton<CommonAnimationController>.Instance.Object_Scale_Animation(thisGameObject.transform, 0);

                // Turns off the old button's highlight (its first child) and turns on the new one.
                btnGameObjectPanel.transform.Find(CurrentActiveGame).GetChild(0).gameObject.SetActive(false);
                btnGameObjectPanel.transform.Find(gameName).GetChild(0).gameObject.SetActive(true);

               

                BigBaneerPanel.transform.Find(CurrentActiveGame).gameObject.SetActive(false);
                BigBaneerPanel.transform.Find(gameName).gameObject.SetActive(true);

                CurrentActiveGame = gameName;
                BottomButtonActive();
            }
        }
    }

    public void onDownloadOrPlayButtonClick(GameObject thisGameObject)
    {
        if (InputController.canInput)
        {

            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Singleton<CommonAnimationController>.Instance.Object_Scale_Animation(thisGameObject.transform, 0);
            // The 0.5 s input lock outlasts this 0.4 s delay, so CurrentActiveGame cannot change
            // before OpenApplication reads it.
            Invoke("OpenApplication", 0.4f);
        }
    }

    void OpenApplication()
    {
        Singleton<SpotAdsController>.Instance.OpenApplicationInDevice(CurrentActiveGame);
    }
}
