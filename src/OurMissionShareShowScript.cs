/*
 * Share buttons for a mission panel: a tap records the button's name, and 0.3 s later either
 * starts a native share directly when opened from settings or spawns "ParentSectionPopUp". The
 * flag set by SetValueFromSettingScreen also raises the canvas sorting order. It also stops
 * OnDestroy from restarting the main screen's logo animation.
 */
using UnityEngine;

public class OurMissionShareShowScript : MonoBehaviour
{
    [SerializeField]
    GameObject androidShareObject;
 
    [SerializeField]
    GameObject iosShareObject;

    bool isCalledFromSettingScreen = false;

    string NativeShareAppName = string.Empty;



	// Use this for initialization
	void Start () 
    {
        androidShareObject.SetActive(true);
	}

    public void onShareButtonClick(GameObject btn)
    {
		if (InputController.canInput) {
			Singleton<AudioManager>.Instance.PlayButtonClickSound ();
			Singleton<InputController>.Instance.DisableInputForDelay (0.8f);
			// The tapped GameObject's name is the value later handed to NativeShareController as
			// nativeShareButtonName.
			NativeShareAppName = btn.name;
			Invoke ("onNativeButtonPress", 0.3f);
		}
    }

    public void SetValueFromSettingScreen()
    {
        isCalledFromSettingScreen = true;

        // Sorting order 5 draws this canvas above canvases with a lower order.
        GetComponent<Canvas>().sortingOrder = 5;

    }


    void onNativeButtonPress()
    { 
       
        // Both fields are set before branching, so either path uses the same share target.
        Singleton<GameUIController>.Instance.NextOpen_ParentShareScreen = GameUIController.NEXTOPEN_PARENTSHARESCREEN.NativeShare;
        Singleton<NativeShareController>.Instance.nativeShareButtonName = NativeShareAppName;

        if(isCalledFromSettingScreen)
            Singleton<NativeShareController>.Instance.onNativeShare(Singleton<NativeShareController>.Instance.nativeShareButtonName , NativeShareController.nativeSharePlace.ourMission);
        else
            Singleton<StackManager>.Instance.SpawnUIScreen("ParentSectionPopUp",false,true);

        
    }


    /// <summary>
    /// share To close Button 
    /// </summary>
    public void onButtonCloseClick()
    {
		if (InputController.canInput) {
			Singleton<InputController>.Instance.DisableInputForDelay (0.5f);
			Singleton<StackManager>.Instance.OnBackButtonPressed (true);
			Singleton<AudioManager>.Instance.PlayButtonClickSound ();
		}
    }

    void OnDestroy()
    {
        // The coroutine is started by name on MainScreen, and only when that screen is active and
        // this panel was not opened from settings.
        if(MainScreen.Instance.gameObject.activeSelf && !isCalledFromSettingScreen)
        {
            MainScreen.Instance.StartCoroutine("PlayLogoAnimation");
        }
    }
}
