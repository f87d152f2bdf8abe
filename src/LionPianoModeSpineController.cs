/*
 * Drives a Spine lion in piano mode as a chain of one-shot clips. Each finished clip is looked up
 * by name in the Complete handler, which picks the next clip and may tween the lion or cue the
 * rabbit singleton. After an entry rise, the lion cycles through three dances: the first and third
 * play sixteen loop clips, and the second plays eight. A piano-note click from PianoNoteshandler
 * sets isPianoClick, which is read as a dance winds down to choose between dancing on at once or
 * pointing first. Lion_State carries that choice across the smile and pointing clips that sit
 * between dances.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Spine;
using Spine.Unity;

public class LionPianoModeSpineController : MonoBehaviour
{
    [SerializeField]
    SkeletonAnimation LionSpineSkeletonGraphics;

    RectTransform LionRectTransform;

    /// <summary>
    /// Number of loop replays in the current dance; it is shared by all three dances and reset to 0
    /// when a loop hands over to its reverse clip.
    /// </summary>
    int DanceLoopCount;
    /// <summary>
    /// Advanced and reset together with DanceLoopCount; its parity picks the plain clip on even
    /// counts and the _EB clip on odd ones.
    /// </summary>
    int EvenCount;

    /// <summary>
    /// Set by any piano-note click and cleared when a dance enters its loop, so it records whether
    /// a note was played during that loop.
    /// </summary>
    bool isPianoClick;

    public enum LIONSTATE
    {
        Idle,
        Pointing,
        Dance,
        Pointing1
    }
    /// <summary>
    /// Starts as Idle, the enum default. It is read when Pointing_DS or Smile_S_Piano completes to
    /// pick the next dance; Pointing1 is set after the second dance when no note was played, and it
    /// leads to the third dance.
    /// </summary>
    [HideInInspector]
    public LIONSTATE Lion_State;

    void Start()
    {
        LionRectTransform = this.GetComponent<RectTransform>();
        // Attached here and detached in OnDestroy; every step of the chain after the entry clip
        // runs from this handler.
        LionSpineSkeletonGraphics.state.Complete += LionSpineSkeletonCompleteState;

        // Invoke finds the method by its name string, so renaming LionEntryOnStart means changing
        // this string too.
        Invoke("LionEntryOnStart", 2f);
    }

    void LionEntryOnStart()
    {
        LionSpineSkeletonGraphics.state.ClearTracks();
        LionSpineSkeletonGraphics.state.SetAnimation(0, "Entry_P_Mode", false);
        // Raises the lion to anchored Y 250 over 0.5 s while the entry clip plays.
        LionRectTransform.DOAnchorPosY(250f, .5f);
    }

    private void OnEnable()
    {
        // Subscribed only while enabled, so clicks made while the object is disabled are not
        // recorded.
        PianoNoteshandler.OnNotesClick += OnPianoclick;
    }

    private void OnDisable()
    {
        PianoNoteshandler.OnNotesClick -= OnPianoclick;
    }

    void OnPianoclick()
    {
        isPianoClick = true;
    }

    void OnDestroy()
    {
        LionSpineSkeletonGraphics.state.Complete -= LionSpineSkeletonCompleteState;
    }

    void LionSpineSkeletonCompleteState(Spine.TrackEntry trackEntry)
    {
        string CompleteAnimationName = trackEntry.animation.name.ToString();

        // The entry clip is followed by one Idle clip, which leads to Pointing_DS; on that first
        // Pointing_DS, Lion_State is Idle, so the else branch below starts the first dance.
        if (CompleteAnimationName == "Entry_P_Mode")
        {
            LionSpineSkeletonGraphics.state.ClearTracks();
            LionSpineSkeletonGraphics.state.SetAnimation(0, "Idle", false);
            return;
        }

        if (CompleteAnimationName == "Idle")
        {
            LionSpineSkeletonGraphics.state.ClearTracks();
            LionSpineSkeletonGraphics.state.SetAnimation(0, "Pointing_DS", false);

            Lion_State = LIONSTATE.Idle;
            return;
        }

        if (CompleteAnimationName == "Pointing_DS")
        {
            // Pointing is set after the first dance when no note was played: the lion points, then
            // moves into the second dance together with the rabbit.
            if (Lion_State == LIONSTATE.Pointing)
            {
                StartCoroutine(LionStartDanceLoopSecond());

                //Call Rabbit Animation
                PianoModeRabbitSpine.Instance.RabbitStartDanceLoop();

                return;
            }
            else if (Lion_State == LIONSTATE.Pointing1)
            {
                LionSpineSkeletonGraphics.state.ClearTracks();
                LionSpineSkeletonGraphics.state.SetAnimation(0, "Dance_Pose_3", false);

                return;

            }
            else
            {
                // Any other state, including the Idle set by the entry Idle clip or after the
                // third dance with no note played, starts the first dance.
                LionSpineSkeletonGraphics.state.ClearTracks();
                LionSpineSkeletonGraphics.state.SetAnimation(0, "Dance_Pose_1", false);
                return;
            }
        }

        if (CompleteAnimationName == "Dance_Pose_1")
        {
            // Clearing here means only clicks made during the loop that follows count when the
            // dance ends.
            isPianoClick = false;

            LionSpineSkeletonGraphics.state.ClearTracks();
            LionSpineSkeletonGraphics.state.SetAnimation(0, "Dance_Loop_1", false);
            PianoModeRabbitSpine.Instance.CallRabbitJuggling();
            return;
        }

        // Example: the first Dance_Loop_1 comes from Dance_Pose_1, and its completion sees count
        // 0, replays the plain clip and sets both counters to 1. The next completion sees 1 and
        // plays Dance_Loop_1_EB. Replays continue until the count reaches 15, giving sixteen loop
        // clips in all before Dance_Reverse_1.
        if (CompleteAnimationName == "Dance_Loop_1" || CompleteAnimationName == "Dance_Loop_1_EB")
        {
            if (DanceLoopCount < 15)
            {
                if (EvenCount % 2 == 0)
                {
                    LionSpineSkeletonGraphics.state.ClearTracks();
                    LionSpineSkeletonGraphics.state.SetAnimation(0, "Dance_Loop_1", false);

                }
                else
                {
                    LionSpineSkeletonGraphics.state.ClearTracks();
                    LionSpineSkeletonGraphics.state.SetAnimation(0, "Dance_Loop_1_EB", false);

                }

                EvenCount++;
                DanceLoopCount++;
            }
            else
            {
                // Both counters return to 0 so the next dance starts its alternation from the
                // plain clip.
                DanceLoopCount = 0;
                EvenCount = 0;

                LionSpineSkeletonGraphics.state.ClearTracks();
                LionSpineSkeletonGraphics.state.SetAnimation(0, "Dance_Reverse_1", false);
            }
            return;
        }

        if (CompleteAnimationName == "Dance_Reverse_1")
        {
            // The smile is scheduled in both cases, and Lion_State set below decides what its
            // completion does: Dance goes straight to the second dance, while Pointing goes
            // through Pointing_DS first.
            Invoke("LionSmile", 0.5f);

            if (isPianoClick)
            {
                Lion_State = LIONSTATE.Dance;
            }
            else
            {
                PianoModeRabbitSpine.Instance.ResetRabbitValue();
                Lion_State = LIONSTATE.Pointing;

            }
            return;
        }

        if (CompleteAnimationName == "Smile_S_Piano")
        {

            if (Lion_State == LIONSTATE.Dance)
            {
                StartCoroutine(LionStartDanceLoopSecond());

                //Call Rabbit Animation
                PianoModeRabbitSpine.Instance.RabbitStartDanceLoop();
            }
            else
            {
                LionSpineSkeletonGraphics.state.ClearTracks();
                LionSpineSkeletonGraphics.state.SetAnimation(0, "Pointing_DS", false);
            }
            return;
        }


        if (CompleteAnimationName == "Dance_Pose_2")
        {
            isPianoClick = false;

            LionSpineSkeletonGraphics.state.ClearTracks();
            LionSpineSkeletonGraphics.state.SetAnimation(0, "Dance_Loop_2", false);
            return;
        }

        if (CompleteAnimationName == "Dance_Loop_2" || CompleteAnimationName == "Dance_Loop_2_EB")
        {
            // Same alternation as the first dance but with a limit of 7, so eight loop clips play
            // before the lion returns to centre.
            if (DanceLoopCount < 7)
            {
                if (EvenCount % 2 == 0)
                {
                    LionSpineSkeletonGraphics.state.ClearTracks();
                    LionSpineSkeletonGraphics.state.SetAnimation(0, "Dance_Loop_2", false);

                }
                else
                {
                    LionSpineSkeletonGraphics.state.ClearTracks();
                    LionSpineSkeletonGraphics.state.SetAnimation(0, "Dance_Loop_2_EB", false);

                }

                EvenCount++;
                DanceLoopCount++;
            }
            else
            {
                DanceLoopCount = 0;
                EvenCount = 0;

                // Dance_Reverse_2 has no branch here; the coroutine itself moves on to Saying_Hiii
                // after fixed waits.
                StartCoroutine(SetLionAtIdlePosition());
            }
            return;
        }

        if (CompleteAnimationName == "Saying_Hiii")
        {
            // A note played during the second loop goes straight to the third dance. Otherwise
            // Pointing1 makes the smile lead to Pointing_DS, whose Pointing1 branch then starts
            // the third dance.
            if (isPianoClick)
            {
                LionSpineSkeletonGraphics.state.ClearTracks();
                LionSpineSkeletonGraphics.state.SetAnimation(0, "Dance_Pose_3", false);

                PianoModeRabbitSpine.Instance.RabbitConffettiLoop();
            }
            else
            {
                Lion_State = LIONSTATE.Pointing1;
                Invoke("LionSmile", 0.5f);
                PianoModeRabbitSpine.Instance.ResetRabbitValue();
            }
            return;
        }



        if (CompleteAnimationName == "Dance_Pose_3")
        {
            isPianoClick = false;

            LionSpineSkeletonGraphics.state.ClearTracks();
            LionSpineSkeletonGraphics.state.SetAnimation(0, "Dance_Loop_3", false);
            return;
        }

        if (CompleteAnimationName == "Dance_Loop_3" || CompleteAnimationName == "Dance_Loop_3_EB")
        {
            // The third dance loops like the first: sixteen clips, then Dance_Reverse_3.
            if (DanceLoopCount < 15)
            {
                if (EvenCount % 2 == 0)
                {
                    LionSpineSkeletonGraphics.state.ClearTracks();
                    LionSpineSkeletonGraphics.state.SetAnimation(0, "Dance_Loop_3", false);

                }
                else
                {
                    LionSpineSkeletonGraphics.state.ClearTracks();
                    LionSpineSkeletonGraphics.state.SetAnimation(0, "Dance_Loop_3_EB", false);

                }

                EvenCount++;
                DanceLoopCount++;
            }
            else
            {
                EvenCount = 0;
                DanceLoopCount = 0;

                LionSpineSkeletonGraphics.state.ClearTracks();
                LionSpineSkeletonGraphics.state.SetAnimation(0, "Dance_Reverse_3", false);
            }
            return;
        }

        if (CompleteAnimationName == "Dance_Reverse_3")
        {
            // Both branches reset the rabbit and smile after 0.3 s. With a note played, the smile
            // leads to the second dance; otherwise the Idle state sends Pointing_DS back to the
            // first dance, closing the cycle.
            if (isPianoClick)
            {
                Lion_State = LIONSTATE.Dance;
                PianoModeRabbitSpine.Instance.ResetRabbitValue();
                Invoke("LionSmile", 0.3f);
            }
            else
            {
                Lion_State = LIONSTATE.Idle;
                PianoModeRabbitSpine.Instance.ResetRabbitValue();
                Invoke("LionSmile", 0.3f);
            }
            return;
        }

    }

    /// <summary>
    /// Reached only through Invoke by name; its completion is handled by the Smile_S_Piano branch.
    /// </summary>
    void LionSmile()
    {
        LionSpineSkeletonGraphics.state.ClearTracks();
        LionSpineSkeletonGraphics.state.SetAnimation(0, "Smile_S_Piano", false);
    }

    /// <summary>
    /// Starts the second dance and slides the lion to anchored X -150 over 0.3 s; the final wait
    /// holds back nothing that follows.
    /// </summary>
    IEnumerator LionStartDanceLoopSecond()
    {
        LionSpineSkeletonGraphics.state.ClearTracks();
        LionSpineSkeletonGraphics.state.SetAnimation(0, "Dance_Pose_2", false);

        LionRectTransform.DOAnchorPosX(-150, 0.3f);
        yield return new WaitForSeconds(0.3f);

    }


    /// <summary>
    /// Plays Dance_Reverse_2, waits 1 s, slides back to X 0 over 0.3 s, waits a further 0.5 s, then
    /// starts Saying_Hiii, whose completion continues the chain; about 1.5 s pass between the two
    /// clips.
    /// </summary>
    IEnumerator SetLionAtIdlePosition()
    {

        LionSpineSkeletonGraphics.state.ClearTracks();
        LionSpineSkeletonGraphics.state.SetAnimation(0, "Dance_Reverse_2", false);
        yield return new WaitForSeconds(1f);
        LionRectTransform.DOAnchorPosX(0, 0.3f);

        yield return new WaitForSeconds(0.5f);

        LionSpineSkeletonGraphics.state.ClearTracks();
        LionSpineSkeletonGraphics.state.SetAnimation(0, "Saying_Hiii", false);

    }


}
