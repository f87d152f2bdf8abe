/*
 * Stages a Spine lion for balloon-mode rewards: a jump up from below, four hops across the screen,
 * a confetti skateboard pass, and a Good Job or Well Done board entry. Public entry points set the
 * lion's position, start a clip and tweens, and record a transition state. The Complete handler
 * reads that state to decide what a finished clip does, and the Event handler spawns confetti when
 * a clip fires the Throw_Confetti event. Sounds play on the parent's AudioSource while
 * AudioManager reports sound enabled.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class lionSpineForBalloonModeGameplay : MonoBehaviour
{
    enum TRANSITION_STATE
    {
        sketboard = 0,
        jumpFly = 2,
        ShowBoard = 3
    }

    /// <summary>
    /// Set by the first instance to run Awake; later instances leave it unchanged.
    /// </summary>
    public static lionSpineForBalloonModeGameplay Instance;

    [SerializeField] SkeletonAnimation LionSpineSkeletonGraphics;

    [SerializeField] RectTransform rectTransform;

    [SerializeField] AudioClip Lion_bottomJumpWingsound;
    [SerializeField] AudioClip Lion_bottomJump_Happysound;
    [SerializeField] AudioClip Lion_DoubleJump;
    [SerializeField] AudioClip Lion_ThrowConfetti;
    [SerializeField] AudioClip Lion_SkateBoardHappyVoice;

    [SerializeField] GameObject GoodJob;
    [SerializeField] GameObject WellDone;

    /// <summary>
    /// Counts board entries so they alternate between Good Job and Well Done.
    /// </summary>
    int LionEnterWithBoardCount;

    /// <summary>
    /// Defaults to sketboard, the zero value, until an entry point sets it.
    /// </summary>
    TRANSITION_STATE transitionState;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    void Start()
    {
        LionSpineSkeletonGraphics.state.Complete += new Spine.AnimationState.TrackEntryDelegate(LionAnimationsCompleteCallbacks);
        LionSpineSkeletonGraphics.state.Event += new Spine.AnimationState.TrackEntryEventDelegate(LionAnimationsEventCallbacks);
    }

    void OnDestroy()
    {
        LionSpineSkeletonGraphics.state.Complete -= new Spine.AnimationState.TrackEntryDelegate(LionAnimationsCompleteCallbacks);
        LionSpineSkeletonGraphics.state.Event -= new Spine.AnimationState.TrackEntryEventDelegate(LionAnimationsEventCallbacks);
    }

    void LionAnimationsEventCallbacks(Spine.TrackEntry TrackEntry, Spine.Event e)
    {

        string EventData = e.Data.name.ToString();

        // Each confetti event spawns two confetti prefabs as children at X 80 and X -100, 160 up,
        // at Z -1, and plays the confetti sound.
        if (EventData == "Throw_Confetti")
        {
            GameObject RabbitConffetti = (GameObject)Instantiate(Resources.Load("Prefabs/UIScreens/" + "rabbit_throw_confetti"));
            RabbitConffetti.transform.SetParent(this.transform);
            RabbitConffetti.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(80, 160, -1);
            RabbitConffetti.gameObject.SetActive(true);

            GameObject RabbitConffetti1 = (GameObject)Instantiate(Resources.Load("Prefabs/UIScreens/" + "rabbit_throw_confetti"));
            RabbitConffetti1.transform.SetParent(this.transform);
            RabbitConffetti1.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-100, 160, -1);
            RabbitConffetti1.gameObject.SetActive(true);

            StartCoroutine(PlaySound(Lion_ThrowConfetti));
        }
    }

    void LionAnimationsCompleteCallbacks(Spine.TrackEntry entry)
    {
        string completeAnimationName = entry.animation.name.ToString();

        // Only clips named for the current state are acted on; Jump_Loop from the hop sequence
        // matches no name here, so that sequence is driven only by its coroutine.
        if (transitionState == TRANSITION_STATE.sketboard)
        {

            // In the skateboard state the two confetti clips alternate on each completion; the
            // pass tween clears the track when it ends.
            if (completeAnimationName.ToString().Equals("Throw_Confetti_Loop"))
            {
                LionSpineSkeletonGraphics.state.ClearTracks();
                LionSpineSkeletonGraphics.state.SetAnimation(0, "Throw_Confetti", false);

            }
            else if (completeAnimationName.ToString().Equals("Throw_Confetti"))
            {

                LionSpineSkeletonGraphics.state.ClearTracks();
                LionSpineSkeletonGraphics.state.SetAnimation(0, "Throw_Confetti_Loop", false);
            }
        }
        else if (transitionState == TRANSITION_STATE.jumpFly)
        {

            if (completeAnimationName.ToString().Equals("Jump_Fly"))
            {
                // Puts the lion back below the screen at Y -400, the same start point
                // LionJumpAnimation uses, and leaves the skeleton empty.
                rectTransform.anchoredPosition3D = new Vector3(0, -400, 0);

                LionSpineSkeletonGraphics.state.ClearTracks();
            }
        }
        else if (transitionState == TRANSITION_STATE.ShowBoard)
        {
            if (completeAnimationName.ToString().Equals("Enter_With_Board"))
            {
                LionSpineSkeletonGraphics.state.ClearTracks();

                // After a 0.2 s pause the lion slides off to X 820, and only then are the anchors
                // set back to bottom centre; the other entry points set anchored positions without
                // touching anchors, so they measure from these.
                rectTransform.DOAnchorPosX(820, 0.2f).SetDelay(0.2f).OnComplete(() =>
                {
                    rectTransform.anchorMin = new Vector2(0.5f, 0);
                    rectTransform.anchorMax = new Vector2(0.5f, 0);
                    GoodJob.SetActive(false);
                    WellDone.SetActive(false);
                });
            }
        }

    }

    public void LionJumpAnimation()
    {
        GoodJob.SetActive(false);
        WellDone.SetActive(false);
        LionSpineSkeletonGraphics.state.ClearTracks();

        // Starts 400 units below centre and rises to Y 0 in 0.6 s; the happy sound follows the
        // wing sound by 0.5 s.
        rectTransform.anchoredPosition3D = new Vector3(0, -400, 0);

        LionSpineSkeletonGraphics.state.SetAnimation(0, "Jump_Fly", false);

        StartCoroutine(PlaySound(Lion_bottomJumpWingsound));
        StartCoroutine(PlaySound(Lion_bottomJump_Happysound, 0.5f));

        transitionState = TRANSITION_STATE.jumpFly;

        rectTransform.DOAnchorPosY(0, 0.6f);
    }

    /// <summary>
    /// Four hops from X -820 to 820 in steps of about 400: each plays Jump_Loop, waits 0.26 s, then
    /// tweens about 0.9 s to the next X. The 0.93 s wait outlasts the tween, so each new hop begins
    /// after landing, and a full run takes about 4 × 1.19 ≈ 4.8 s. Callers must run it with
    /// StartCoroutine.
    /// </summary>
    public IEnumerator lionJumpTowardsRightSide()
    {
        GoodJob.SetActive(false);
        WellDone.SetActive(false);
        rectTransform.anchoredPosition3D = new Vector3(-820, 0, 0);

        for (int i = 0; i < 4; i++)
        {
            LionSpineSkeletonGraphics.state.ClearTracks();
            LionSpineSkeletonGraphics.state.SetAnimation(0, "Jump_Loop", false);

            yield return new WaitForSeconds(0.26f);

            // Hops 0 to 2 play the double-jump sound 0.1 s after landing; the last hop clears the
            // skeleton once it is off screen instead.
            if (i == 0)
            {
                rectTransform.DOAnchorPosX(-400f, 0.92f).OnComplete(() =>
                {
                    StartCoroutine(PlaySound(Lion_DoubleJump, 0.1f));
                });
            } else if (i == 1){
                rectTransform.DOAnchorPosX(0, 0.9f).OnComplete(() =>
                {
                    StartCoroutine(PlaySound(Lion_DoubleJump, 0.1f));
                });
            }
            else if (i == 2)
            {
                rectTransform.DOAnchorPosX(400, 0.9f).OnComplete(() =>
                {
                    StartCoroutine(PlaySound(Lion_DoubleJump, 0.1f));
                });
            }
            else if (i == 3)
            {
                rectTransform.DOAnchorPosX(820, 0.9f).OnComplete(() =>
                {
                    LionSpineSkeletonGraphics.state.ClearTracks();
                });
            }

            yield return new WaitForSeconds(0.93f);
        }
    }


    /// <summary>
    /// Enters from X 1200 and crosses linearly to X -830 in 3.5 s, about 580 units a second, with
    /// the confetti loop playing; the voice starts 0.8 s in.
    /// </summary>
    public void LionSketboardLoop()
    {
        GoodJob.SetActive(false);
        WellDone.SetActive(false);
        transitionState = TRANSITION_STATE.sketboard;
        LionSpineSkeletonGraphics.state.ClearTracks();

        rectTransform.anchoredPosition3D = new Vector3(1200, 30, 0);

        LionSpineSkeletonGraphics.state.SetAnimation(0, "Throw_Confetti_Loop", false);

        StartCoroutine(PlaySound(Lion_SkateBoardHappyVoice, 0.8f));

        rectTransform.DOAnchorPosX(-830f, 3.5f).SetEase(Ease.Linear).OnComplete(() =>
        {
            LionSpineSkeletonGraphics.state.ClearTracks();
        });

    }

    public void lionGoodJob()
    {
        // Example: the first call sets the count to 1 (odd) and shows Good Job; the second sets 2,
        // shows Well Done and resets to 0, so the next call is odd again.
        LionEnterWithBoardCount++;

        if (LionEnterWithBoardCount % 2 != 0)
        {
            GoodJob.SetActive(true);
            WellDone.SetActive(false);
            StartCoroutine(PlaySound(BackgroundMusicController.Instance.GoodJob_Sound, 0.3f));
        }
        else
        {
            WellDone.SetActive(true);
            GoodJob.SetActive(false);
            LionEnterWithBoardCount = 0;
            StartCoroutine(PlaySound(BackgroundMusicController.Instance.WellDone_Sound, 0.3f));

        }

        LionSpineSkeletonGraphics.state.ClearTracks();

        // Anchors to the bottom-right corner so the board enters 100 units right of and above it;
        // the completion handler later restores bottom-centre anchors.
        rectTransform.anchorMin = new Vector2(1, 0);
        rectTransform.anchorMax = new Vector2(1, 0);
        rectTransform.anchoredPosition3D = new Vector3(100, 100, 0);

        transitionState = TRANSITION_STATE.ShowBoard;
        LionSpineSkeletonGraphics.state.SetAnimation(0, "Enter_With_Board", false);
    }

    /// <summary>
    /// The sound-enabled check runs before the delay, so a clip already waiting still plays if
    /// sound is turned off meanwhile; the parent must have an AudioSource.
    /// </summary>
    IEnumerator PlaySound(AudioClip _clip, float _delay = 0)
    {
        if (AudioManager.Instance.isSoundEnabled)
        {
            if (_delay != 0)
            {
                yield return new WaitForSeconds(_delay);
            }

            transform.parent.GetComponent<AudioSource>().PlayOneShot(_clip);
        }
    }

}
