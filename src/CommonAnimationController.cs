/*
 * Provides reusable DOTween feedback animations (bounce-and-wiggle, wiggle, text pop-in, question
 * shake, squash-and-stretch) for any Transform passed in. Each method starts its first tweens at
 * once and chains later steps through OnComplete callbacks, so it returns long before the
 * animation ends. None of them kills tweens already running on the Transform, so overlapping calls
 * run competing tweens on the same properties. Movement is in local Y, rotation is around Z in
 * degrees, and the final steps return rotation to zero and Y to zero where it was moved.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class CommonAnimationController : Singleton<CommonAnimationController>
{
    // Use this for initialization
    void Start()
    {
        // Initialises DOTween with default settings when this singleton starts.
        DOTween.Init();
    }
    #region Object_Shake_Move_Rotate_Animation
    /// <summary>
    /// Timeline with a multiplier of 1: it rises 20 units over 0.3s and grows to 1.1 over 0.2s. At
    /// 0.2s it tilts to 3° (ending at 0.31s), then to -3° (ending at 0.42s). After a further 0.1s
    /// it drops and shrinks back, finishing at about 0.87s. The multiplier scales durations only,
    /// not delays.
    /// </summary>
    public void Object_Shake_Move_Rotate_Animation(Transform thisTransform)
    {
        float SpeedMultiplayer = 1;

        thisTransform.DOLocalMoveY(20, 0.3f * SpeedMultiplayer).SetEase(Ease.InQuad);
        thisTransform.DOScale(new Vector3(1.1f, 1.1f, 1), 0.2f * SpeedMultiplayer);

        thisTransform.DOLocalRotate(new Vector3(0, 0, 3), 0.11f * SpeedMultiplayer).SetDelay(0.2f).OnComplete(() =>
        {
            thisTransform.DOLocalRotate(new Vector3(0, 0, -3), 0.11f * SpeedMultiplayer).OnComplete(() =>
            {
                thisTransform.DOLocalRotate(Vector3.zero, 0.08f * SpeedMultiplayer);

                thisTransform.DOLocalMoveY(0, 0.35f * SpeedMultiplayer).SetDelay(0.1f).SetEase(Ease.OutQuad);
                thisTransform.DOScale(Vector3.one, 0.35f * SpeedMultiplayer).SetDelay(0.1f);
            });
        });
    }
    /// <summary>
    /// It grows to 1.1 over 0.15s, then swings to 3° and -3°, ending at 0.30s. It then settles back
    /// in rotation by 0.35s and in scale by 0.45s.
    /// </summary>
    public void Object_Shake_Rotate_Animation(Transform thisTransform)
    {
        thisTransform.DOScale(new Vector3(1.1f, 1.1f, 1), 0.15f);

        thisTransform.DOLocalRotate(new Vector3(0, 0, 3), 0.08f).SetDelay(0.15f).OnComplete(() =>
        {
            thisTransform.DOLocalRotate(new Vector3(0, 0, -3), 0.07f).OnComplete(() =>
            {
                thisTransform.DOLocalRotate(Vector3.zero, 0.05f);
                thisTransform.DOScale(Vector3.one, 0.15f);
            });
        });
    }

    /// <summary>
    /// The Transform must carry a Text component. Alpha rises to 1 over 0.6s while the scale
    /// overshoots to 1.1 by 1.2 in 0.4s and settles over 0.2s.
    /// </summary>
    public void Text_Object_Scale_Fading_Animation(Transform thisTransform)
    {
        thisTransform.GetComponent<Text>().DOFade(1, 0.6f);
        thisTransform.DOScale(new Vector3(1.1f, 1.2f, 1), 0.4f).OnComplete(() =>
        {
            thisTransform.DOScale(Vector3.one, 0.2f);
        });
    }

    /// <summary>
    /// SetDelay applies only to the first tweens. After it, the tilt swings 3°, -3°, 3° at 0.15s
    /// each, then returns with the lift and scale, ending 0.6s after the delay.
    /// </summary>
    public void Object_Question_Shake_Animation(Transform thisTransform, float SetDelay = 0)
    {
        thisTransform.DOLocalRotate(new Vector3(0, 0, -3), 0.001f).SetDelay(SetDelay);
        thisTransform.DOLocalMoveY(5, 0.15f).SetDelay(SetDelay);
        thisTransform.DOScale(new Vector3(1.07f, 1.07f, 1), 0.23f).SetDelay(SetDelay);

        thisTransform.DOLocalRotate(new Vector3(0, 0, 3), 0.15f).SetDelay(SetDelay).OnComplete(() =>
        {
            thisTransform.DOLocalRotate(new Vector3(0, 0, -3), 0.15f).OnComplete(() =>
            {
                thisTransform.DOLocalRotate(new Vector3(0, 0, 3), 0.15f).OnComplete(() =>
                {
                    thisTransform.DOLocalRotate(new Vector3(0, 0, 0), 0.15f);
                    thisTransform.DOScale(Vector3.one, 0.15f);
                    thisTransform.DOLocalMoveY(0, 0.15f);
                });
            });
        });
    }

    /// <summary>
    /// Squashes to 0.96 in 0.05s, then stretches Y to 1.1 and X to 1.07 before easing each back to
    /// 1, about 0.3s in all. Z is not reset, so it stays at 0.96.
    /// </summary>
    public void Object_Scale_Animation(Transform thisTransform, float SetDelay = 0f)
    {
        float SpeedMultiplayer = 1;
        thisTransform.DOScale(new Vector3(0.96f, 0.96f, 0.96f), 0.05f * SpeedMultiplayer).SetDelay(SetDelay)
                        .OnComplete(() =>
                        {
                            thisTransform.DOScaleY(1.1f, 0.07f * SpeedMultiplayer).OnComplete(() =>
                            {
                                thisTransform.DOScaleY(1f, 0.18f * SpeedMultiplayer);
                            });
                            thisTransform.DOScaleX(1.07f, 0.15f * SpeedMultiplayer).OnComplete(() =>
                            {
                                thisTransform.DOScaleX(1f, 0.1f * SpeedMultiplayer);
                            });
                        });
    }

}
#endregion
