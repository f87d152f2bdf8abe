/*
 * Makes the share button pulse. The Android button's animator is triggered 4 seconds after
 * enabling and every 16 seconds after that, and 5 seconds after each trigger the whole button
 * squashes briefly and springs back.
 */
using DG.Tweening;
using UnityEngine;

public class ShareButtonAnimation : MonoBehaviour
{
    [SerializeField]
    GameObject AndroidButton, iOSButton;

    Animator CurrentActiveAnimator;

    RectTransform thisRectTransform;

    void OnEnable()
    {
        AndroidButton.SetActive(true);

        CurrentActiveAnimator = AndroidButton.GetComponent<Animator>();
        thisRectTransform = GetComponent<RectTransform>();

        // Scheduled on every enable; OnDisable cancels it so schedules do not stack.
        InvokeRepeating("ShareAnimationHightlight", 4f,16f);

    }
    private void OnDisable()
    {
        CancelInvoke("ShareAnimationHightlight");
        CancelInvoke("buttonAnimationAfterHighlight");
    }
    void ShareAnimationHightlight()
    {
        CurrentActiveAnimator.SetTrigger("StartAnimation");
        Invoke("buttonAnimationAfterHighlight", 5f);
    }

    void buttonAnimationAfterHighlight()
    {
        // Squashes to 97% width and 90% height over 0.11 seconds, then after 0.1 seconds returns
        // to full size over 0.11 seconds.
        thisRectTransform.DOScale(new Vector3(0.97f, 0.9f, 1f), 0.11f).OnComplete(delegate () {

            thisRectTransform.DOScale(new Vector3(1f, 1f, 1f), 0.11f).SetDelay(0.1f);
        });
    }
}
