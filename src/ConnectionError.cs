/*
 * Closes a connection-error dialog: click sound and shrink animation play first, and the screen
 * stack steps back half a second later.
 */
using UnityEngine;

public class ConnectionError : MonoBehaviour {
    void Start () {
        
	}

    public void onCloseButtonPressed (GameObject thisGameObject) {
        if (InputController.canInput) {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Singleton<CommonAnimationController>.Instance.Object_Scale_Animation(thisGameObject.transform,0f);
            // Matches the half-second input block above.
            Invoke("Close", 0.5f);
        }
    }

    private void Close () {
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }
}
