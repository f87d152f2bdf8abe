/*
 * A pop-up panel that, on enable, hands its Text and Button to AudioReplaceManager for progress
 * lines and button locking; it passes taps to StartReplacingAudio only while input is allowed and
 * destroys itself 0.1 seconds after closing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;



public class ReplaceSounds : MonoBehaviour
{
    public Text replaceText;
    public Button replaceButton;

    void OnEnable()
    {
        Singleton<AudioReplaceManager>.Instance.replace_text = replaceText;
        Singleton<AudioReplaceManager>.Instance.ReplaceBtn = replaceButton;
    }

    public void StartReplace()
    {
        if(InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<AudioReplaceManager>.Instance.StartReplacingAudio();
        }
    }

    public void OnClose()
    {
        Destroy(gameObject,0.1f);
    }
}
