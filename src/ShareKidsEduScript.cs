/*
 * Handles a popup's share and close buttons. A share tap works only when input is open and the
 * internet is available; it keeps the button's name and passes it 0.5 s later to
 * NativeShareController with the settingScreen place.
 */
using UnityEngine;

public class ShareKidsEduScript : MonoBehaviour {
	private string SocialShare = string.Empty;

	void Start () {
		
	}
	
    public void onCloseBtnPressed() {
        if (!InputController.canInput)
            return;
        
        Singleton <StackManager>.Instance.OnBackButtonPressed(false);
        Singleton<AudioManager>.Instance.PlayButtonClickSound();
    }
	
    public void onShareClick(GameObject thisGameObject){
		if(!InputController.canInput || Singleton<GameUIController>.Instance.isInternetAvailable() == false)
			return;
		
		Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
		Singleton<AudioManager>.Instance.PlayButtonClickSound();
		
		SocialShare = thisGameObject.name;
		Invoke("onShare", 0.5f);
    }
	
	void onShare(){
		Debug.Log("isthis called "+SocialShare);
		Singleton<NativeShareController>.Instance.onNativeShare(SocialShare, NativeShareController.nativeSharePlace.settingScreen);

	}
}
