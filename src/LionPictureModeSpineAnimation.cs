/*
 * Plays lion clips and voice lines for picture mode on commands sent as a "mechanic;object"
 * string. Each command puts the component into forwarding mode, where every completed Spine clip
 * is reported to PictureModeRepeatationManager as the left-side object. The pointing steps switch
 * to idle mode instead, where each completed clip restarts Idle. Forwarding resumes only after
 * their voice coroutine finishes. Sounds play through this object's AudioSource, and only while
 * AudioManager reports sound enabled.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LionPictureModeSpineAnimation : MonoBehaviour
{
    [SerializeField]
    SkeletonAnimation LionSpineSkeletonGraphics;

    [SerializeField]
    private RectTransform rectTransform;

    private AudioSource thisAudioSource;

    [SerializeField]
    private AudioClip Lion_in, Lion_out;

    /// <summary>
    /// While true, every completed clip is reported to the manager; it is set by each command and
    /// at the end of a pointing voice sequence.
    /// </summary>
    private bool isDoOperationOnCompleteStatus;
    /// <summary>
    /// Makes completions restart Idle, but only while forwarding is off.
    /// </summary>
    private bool isCalledIdle;
    /// <summary>
    /// Lets a pointing voice coroutine turn forwarding back on when it ends; any newer command
    /// clears it, so that coroutine then leaves the flags alone.
    /// </summary>
    private bool isDoOperationOnSoundComplete;

    /// <summary>
    /// Suffix of the next "What is this" clip; it cycles 1, 2, 3, then back to 1.
    /// </summary>
    private int LionWhatsThisCounter = 1;

    void Start()
    {
        thisAudioSource = this.GetComponent<AudioSource>();
        LionSpineSkeletonGraphics.state.Complete += new Spine.AnimationState.TrackEntryDelegate(LionSpineSkeletonCompleteState);
    }

    void OnDestroy()
    {
        LionSpineSkeletonGraphics.state.Complete -= new Spine.AnimationState.TrackEntryDelegate(LionSpineSkeletonCompleteState);
    }

    void LionSpineSkeletonCompleteState(Spine.TrackEntry trackEntry)
    {
        string CompleteAnimationName = trackEntry.animation.name.ToString();

        // Forwarding takes priority over idle mode, so isCalledIdle staying true has no effect
        // once forwarding is back on.
        if (isDoOperationOnCompleteStatus)
        {
            PictureModeRepeatationManager.Instance.SpineAnimationCompletedEvent("LeftSideObject", CompleteAnimationName);
        }
        else
        {
            if (isCalledIdle)
            {
                // Idle plays once per call, so restarting it on each completion keeps the lion
                // idling.
                NormalIdle();
            }
        }
    }

    void ValueInEveryAnimationForLion(string parameters)
    {
        // Expects at least two ';'-separated integers; int.Parse throws on non-numeric text, and a
        // missing second field throws on indexing, both before any flag changes.
        string[] spineParameters = parameters.Split(';');

        int GameMechanic = int.Parse(spineParameters[0]);
        int ObjectId = int.Parse(spineParameters[1]);

        // Each command resets to forwarding mode, replacing any idle mode left by an earlier
        // pointing step.
        isDoOperationOnCompleteStatus = true;
        isCalledIdle = false;
        isDoOperationOnSoundComplete = false;

        // Mechanics 2 and 4 share one mapping; any value other than 1 to 4 changes only the flags
        // set above.
        if (GameMechanic == 1)
        {
            RepeatOptionOne(ObjectId);
        }
        else if (GameMechanic == 2 || GameMechanic == 4)
        {
            RepeatOptionTwo(ObjectId);
        }
        else if (GameMechanic == 3)
        {
            RepeatOptionThree(ObjectId);
        }

    }

    /// <summary>
    /// Ids 0 and 3 play the entry and exit clips, id 1 asks what the object is, and id 2 speaks its
    /// name and voice. Both pointing steps switch to idle mode until their sounds end, and any
    /// other id does nothing.
    /// </summary>
    void RepeatOptionOne(int ObjectId)
    {
        if (ObjectId == 0)
        {
            StartCoroutine(playSound(Lion_in));
        } else if (ObjectId == 1){
            isDoOperationOnCompleteStatus = false;
            isCalledIdle = true;
            isDoOperationOnSoundComplete = true;

            StartCoroutine(playLionPointingSound());
        }
        else if (ObjectId == 2)
        {
            isDoOperationOnCompleteStatus = false;
            isCalledIdle = true;
            isDoOperationOnSoundComplete = true;

            StartCoroutine(playLionPointingSound(true));
        }
        else if (ObjectId == 3)
        {
            StartCoroutine(playSound(Lion_out));
        }
    }

    /// <summary>
    /// Same id mapping as RepeatOptionOne.
    /// </summary>
    void RepeatOptionThree(int ObjectId)
    {
        if (ObjectId == 0)
        {
            StartCoroutine(playSound(Lion_in));
        }else if (ObjectId == 1){
            
            isDoOperationOnCompleteStatus = false;
            isCalledIdle = true;
            isDoOperationOnSoundComplete = true;

            StartCoroutine(playLionPointingSound());
        }
        else if (ObjectId == 2)
        {
            isDoOperationOnCompleteStatus = false;
            isCalledIdle = true;
            isDoOperationOnSoundComplete = true;

            StartCoroutine(playLionPointingSound(true));
        }
        else if (ObjectId == 3)
        {
            StartCoroutine(playSound(Lion_out));
        }
    }

    /// <summary>
    /// Has one more step than the other mappings: id 1 plays the Hummm_lion clip, so the question,
    /// answer and exit move to ids 2, 3 and 4.
    /// </summary>
    void RepeatOptionTwo(int ObjectId)
    {
        if (ObjectId == 0)
        {
            StartCoroutine(playSound(Lion_in));
        }
        else if (ObjectId == 1)
        {
            StartCoroutine(playSound(BackgroundMusicController.Instance.GetAssetBundleSound("Hummm_lion")));
        }
        else if (ObjectId == 2)
        {
            isDoOperationOnCompleteStatus = false;
            isCalledIdle = true;
            isDoOperationOnSoundComplete = true;

            StartCoroutine(playLionPointingSound());
        }
        else if (ObjectId == 3)
        {
            isDoOperationOnCompleteStatus = false;
            isCalledIdle = true;
            isDoOperationOnSoundComplete = true;

            StartCoroutine(playLionPointingSound(true));
        }
        else if (ObjectId == 4)
        {
            StartCoroutine(playSound(Lion_out));
        }
    }

    void NormalIdle()
    {
        LionSpineSkeletonGraphics.state.ClearTracks();
        LionSpineSkeletonGraphics.state.SetAnimation(0, "Idle", false);
    }

    /// <summary>
    /// Plays any named clip once from a cleared track; its completion then follows the current
    /// mode.
    /// </summary>
    public void SpineAnimation(string animationName)
    {
        LionSpineSkeletonGraphics.state.ClearTracks();
        LionSpineSkeletonGraphics.state.SetAnimation(0, animationName, false);
    }

    IEnumerator playLionPointingSound(bool isLionAnswerd = false)
    {
        // Answer path: plays the name clip, then the _Voice clip, for the current screen item from
        // the photo bundle; a missing clip is replaced by a 1 s pause so the sequence still
        // reaches its end.
        if (isLionAnswerd)
        {
            AudioClip ObjectNameVoice = PhotoAssetBundleManager.Instance.getAudioFromDownloadAsset(GamePlayUI.Instance.currentScreenItem, GamePlayUI.Instance.currentScreenBundle);

            if (ObjectNameVoice != null)
            {
                StartCoroutine(playSound(ObjectNameVoice));

                // Waits the clip length plus a short gap whether or not sound is enabled, so the
                // return to forwarding keeps the same timing when muted.
                yield return new WaitForSeconds(ObjectNameVoice.length + 0.1f);
            }
            else
            {
                yield return new WaitForSeconds(1);
            }

            AudioClip ObjectVoice = PhotoAssetBundleManager.Instance.getAudioVoiceFromDownloadAsset((GamePlayUI.Instance.currentScreenItem + "_Voice"), GamePlayUI.Instance.currentScreenBundle);

            if (ObjectVoice != null)
            {
                StartCoroutine(playSound(ObjectVoice));
                yield return new WaitForSeconds(ObjectVoice.length + 0.5f);
            }
            else
            {
                yield return new WaitForSeconds(1);
            }

            if (isDoOperationOnSoundComplete)
            {
                isDoOperationOnCompleteStatus = true;
            }
        }
        else
        {
            // Question path example: with the counter at 3, "What is this_lion_3" plays, the
            // coroutine waits its length plus 0.6 s, and the counter wraps to 1.
            AudioClip WhatsThis = BackgroundMusicController.Instance.GetAssetBundleSound("What is this_lion_" + LionWhatsThisCounter);
            StartCoroutine(playSound(WhatsThis));
            yield return new WaitForSeconds(WhatsThis.length + 0.6f);

            if (LionWhatsThisCounter == 3)
            {
                LionWhatsThisCounter = 1;
            }
            else
            {
                LionWhatsThisCounter++;
            }

            if (isDoOperationOnSoundComplete)
            {
                isDoOperationOnCompleteStatus = true;
            }
        }
    }

    /// <summary>
    /// Does nothing while sound is disabled; the delay applies only when positive.
    /// </summary>
    IEnumerator playSound(AudioClip Clip, float delay = 0f)
    {
        if (AudioManager.Instance.isSoundEnabled)
        {
            // PlayOneShot plays the clip passed to it independently of the clip field, so
            // overlapping calls can sound together; the field only records the last clip.
            thisAudioSource.clip = null;

            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
                thisAudioSource.clip = Clip;
                thisAudioSource.PlayOneShot(Clip);
            }
            else
            {
                thisAudioSource.clip = Clip;
                thisAudioSource.PlayOneShot(Clip);
            }
        }
    }

}
