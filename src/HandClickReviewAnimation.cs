/*
 * Bounces a serialized button transform when an event trigger fires and resets its scale whenever
 * the object is disabled or destroyed.
 */
using UnityEngine;
using DG.Tweening;


public class HandClickReviewAnimation : MonoBehaviour {

    [SerializeField] private Transform ButtonClick;

	private void OnDestroy() {
        ButtonClick.DOKill();
        // Matches the 1.2 scale the bounce settles at, so a killed tween leaves no half-done size.
        ButtonClick.localScale = new Vector3(1.2f,1.2f,1.2f);
    }
    private void OnDisable() {
        ButtonClick.DOKill();
        ButtonClick.localScale = new Vector3(1.2f,1.2f,1.2f);
    }
	public void onEventTriggerCalled () {
        if (ButtonClick != null) {
            Object_Scale_Animation(ButtonClick);
        }
	}

    void Object_Scale_Animation(Transform thisTransform,float SetDelay = 0f)
    {
        float SpeedMultiplayer = 1.5f;
        // Times are scaled by 1.5, so 0.1 becomes 0.15 s; Y and X then overshoot separately and
        // settle at 1.2.
        thisTransform.DOScale(new Vector3(1.15f, 1.15f, 1f), 0.1f * SpeedMultiplayer).SetDelay(SetDelay).OnComplete(() =>
        {
            thisTransform.DOScaleY(1.27f, 0.1f * SpeedMultiplayer).OnComplete(() =>
            {
                thisTransform.DOScaleY(1.2f, 0.18f * SpeedMultiplayer);
            });
            thisTransform.DOScaleX(1.24f, 0.15f * SpeedMultiplayer).OnComplete(() =>
            {
                thisTransform.DOScaleX(1.2f, 0.1f * SpeedMultiplayer);
            });
        });
    }
}
