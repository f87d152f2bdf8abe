/*
 * Closing locks input for 0.5 s, scales the passed item to zero and plays the click. After 0.4 s
 * it steps back once, so the shrink shows before the popup leaves.
 */
using UnityEngine;

public class NoInternetConnectionErrorPopup : MonoBehaviour {


	public void OnClose(GameObject currentItem)
	{

  
		if (InputController.canInput) {
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<CommonAnimationController>.Instance.Object_Scale_Animation (currentItem.transform, 0f);
			Singleton<AudioManager>.Instance.PlayButtonClickSound ();
			Invoke ("onBackClick", 0.4f);
		}
	}

	void onBackClick()
	{
		Singleton<StackManager>.Instance.OnBackButtonPressed(true);
	}

}
