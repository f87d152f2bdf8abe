/*
 * Handles an informational popup's share and close buttons. Each tap plays the click sound and
 * shrinks the tapped object. After 0.5 s the popup either passes the button's name to
 * NativeShareController with the whyItsFree place or pops this screen from StackManager. Sharing
 * requires an internet connection.
 */
using UnityEngine;
using UnityEngine.UI;

public class WhyItsFree : MonoBehaviour {

    private string SocialShare = string.Empty;

    void Start () {
    }

    public void onShareClick(GameObject thisGameObject){
		if(!InputController.canInput || Singleton<GameUIController>.Instance.isInternetAvailable() == false)
			return;
			
		Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
		Singleton<AudioManager>.Instance.PlayButtonClickSound();
		Singleton<CommonAnimationController>.Instance.Object_Scale_Animation(thisGameObject.transform,0);
		
		SocialShare = thisGameObject.name;
		Invoke("onShare", 0.5f);
    }
	
	void onShare(){
		Singleton<NativeShareController>.Instance.onNativeShare(SocialShare, NativeShareController.nativeSharePlace.whyItsFree);
	}
	
    public void onCloseButtonPressed(GameObject thisGameObject) {
        if (!InputController.canInput)
            return;
        
		Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
		Singleton<AudioManager>.Instance.PlayButtonClickSound();
		Singleton<CommonAnimationController>.Instance.Object_Scale_Animation(thisGameObject.transform,0);
		
        Invoke("Close", 0.5f);
    }
	
	private void Close(){
		 Singleton <StackManager>.Instance.OnBackButtonPressed(true);
	}
	
		
	public void ScrollChangeValue(Vector2 pos){
	}
}
