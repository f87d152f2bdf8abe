/*
 * Lets the user switch game modes on or off with the toggles under mainContainer, saving each one
 * as is<toggle name> through MultiUserController, where 0 means on and 1 means off. It counts the
 * modes that are off. Once only one mode remains on, the on toggles become non-interactable so at
 * least one mode stays on, and switching a mode back on unlocks them.
 */
using UnityEngine;
using UnityEngine.UI;

public class VisibleMode : MonoBehaviour
{

    [SerializeField]
    private GameObject mainContainer;

    /// <summary>
    /// With 5 modes, reaching 4 off leaves a single mode on and triggers the lock.
    /// </summary>
    private int totalGameModeOn = 5;

    private int countGameModeOff = 0;

    private bool isEnableToClick;

    private void Start()
    {
        // Setting isOn below fires the toggles' change events. This flag keeps GamePlayModeVisible
        // from treating those events as user taps.
        isEnableToClick = false;
        bool isSelcted = false;

        foreach (Transform item in mainContainer.transform)
        {
            Toggle tempToggle = item.GetComponent<Toggle>();
            bool isOn = Singleton<MultiUserController>.Instance.GetCurrentChildValueInt("is" + item.name) == 0;
            isSelcted = isOn;
            tempToggle.isOn = isOn;

            if (isSelcted == false)
            {
                countGameModeOff += 1;
                if (countGameModeOff == totalGameModeOn - 1)
                {
                    onEnableDisableAllToggle(false);
                }
            }
        }

        isEnableToClick = true;

    }

    public void GamePlayModeVisible(Toggle Status)
    {

        if (!InputController.canInput || !isEnableToClick)
            return;
        
        Singleton<AudioManager>.Instance.PlayButtonClickSound();
        
        if (Status.isOn)
        {
            // Example: with 4 modes off, the user turns one on. Every on toggle becomes
            // interactable again and the count drops to 3.
            if (countGameModeOff == totalGameModeOn - 1)
            {
            onEnableDisableAllToggle(true);
            }
            countGameModeOff -= 1;
            Singleton<MultiUserController>.Instance.SetCurrentChildModeValue("is"+Status.transform.name, "0", true);
        }
        else
        {
            countGameModeOff += 1;
            if (countGameModeOff == totalGameModeOn - 1)
            {
                onEnableDisableAllToggle(false);
            }
            Singleton<MultiUserController>.Instance.SetCurrentChildModeValue("is"+Status.transform.name, "1", true);

        }
    }

    public void OnCloseButtonPressed(GameObject thisGameObject)
    {
        if (!InputController.canInput)
            return;
        
        Singleton<AudioManager>.Instance.PlayButtonClickSound();

        Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
        Singleton<CommonAnimationController>.Instance.Object_Scale_Animation(thisGameObject.transform,0);
        Invoke("onClose", 0.35f);

    }
	
	void onClose(){
		 Singleton<StackManager>.Instance.OnBackButtonPressed(true);
	}

    /// <summary>
    /// Only toggles that are on change, so off toggles stay clickable and a mode can always be
    /// turned back on.
    /// </summary>
    private void onEnableDisableAllToggle(bool value)
    {
        foreach (Transform item in mainContainer.transform)
        {
            Toggle tempToggle = item.GetComponent<Toggle>();
            if (tempToggle.isOn)
            {
                tempToggle.interactable = value;
            }
        }
    }
}
