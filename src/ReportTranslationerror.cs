/*
 * Feedback form whose Send button stays disabled until the text has a non-blank character, checked
 * by a polling loop in Start. Send posts the text with the current locale's language name when
 * online and shows a toast either way. After 0.45 s it clears the toast and steps back. Close
 * shrinks the popup and steps back after 0.4 s.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ReportTranslationerror : MonoBehaviour 
{

    [SerializeField]
    Text Entertext;

    [SerializeField]
    Button SendBtn;

    [SerializeField]
    Outline SendBtnText;

    void Awake()
    {
        // Send is disabled before the first poll, so an empty form never shows it as usable.
        SendBtn.interactable = false;
        SendBtnText.enabled = false;
    }


	// Use this for initialization
	IEnumerator Start () 
	{
        // One WaitForSeconds is reused on every pass instead of allocating a new one each loop.
        var wait_PointZeroOne = new WaitForSeconds(0.01f);

        // The loop has no exit of its own; Unity stops it when the object is deactivated or
        // destroyed.
        while (true) 
		{
				yield return wait_PointZeroOne;

				// Trim makes whitespace-only input count as empty: "   " trims to length 0 and
				// keeps Send off.
				if (Entertext.text.Trim().Length >= 1 && !string.IsNullOrEmpty(Entertext.text)) 
				{
					SendBtn.interactable = true;
					SendBtnText.enabled = true;
				}
				else 
				{

            
                    SendBtn.interactable = false;
                    SendBtnText.enabled = false;
				}
			
		}
	}


    public void OnCloseButtonPressed(GameObject thisGameObject)
    {
		if (InputController.canInput) {
			Singleton<InputController>.Instance.DisableInputForDelay (0.5f);
			Singleton<AudioManager>.Instance.PlayButtonClickSound ();
			Singleton<CommonAnimationController>.Instance.Object_Scale_Animation (thisGameObject.transform, 0f);
			Invoke ("onclose", 0.4f);
		}
    }
    void onclose()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }

    public void OnSendButtonPressed(GameObject thisGameObject)
    {
		if (InputController.canInput) {
			Singleton<InputController>.Instance.DisableInputForDelay (0.5f);
			Singleton<AudioManager>.Instance.PlayButtonClickSound ();
			Singleton<CommonAnimationController>.Instance.Object_Scale_Animation (thisGameObject.transform, 0f);
			// Whitespace-only text is just cleared, with no post, toast or back step.
			if (Entertext.text.Trim ().Length > 0) {
				if (Singleton<GameUIController>.Instance.isInternetAvailable ()) {
					Singleton<GameUIController>.Instance.postuserfeedback (Entertext.text, LocaleManager.Instance.currentLocale.languageName);
					Entertext.text = "";
					Singleton<GameUIController>.Instance.ShowReportTranslationToast (false);
				} else {
					Singleton<GameUIController>.Instance.ShowReportTranslationToast (true);
				}
				Invoke ("DestoryPopUp", 0.45f);
			} else {
				Entertext.text = "";
			}
		}
    }
    void DestoryPopUp()
    {
        Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
        Singleton<GameUIController>.Instance.DisableReportTranslationToast();
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }
}
