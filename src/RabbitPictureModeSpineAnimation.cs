/*
 * Drives a Spine-animated rabbit through the numbered steps of the picture mode repetition flow. A
 * parameter string split on ';' picks a step, and each step sets three flags and starts a
 * coroutine that moves the RectTransform with DOTween, changes the MeshRenderer sorting order and
 * plays clips through the one AudioSource. The flags decide what happens when a Spine track
 * completes (report the animation name to PictureModeRepeatationManager, or replay Idle) and
 * whether the sound coroutines report "RightSideObject" completion once their clips finish. Some
 * steps also call GamePlayUI's next button and set its isTvAnimationOver flag after fixed delays.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public class RabbitPictureModeSpineAnimation : MonoBehaviour
{
    /// <summary>
    /// Its AnimationState Complete event is subscribed in Start and removed in OnDestroy, so this
    /// must be assigned in the inspector before Start runs.
    /// </summary>
    [SerializeField] private SkeletonAnimation RabbitSpineSkeletonGraphics;
    /// <summary>
    /// When true, and isCalledOtherAnimation is false, each completed Spine track is reported by
    /// name. Steps that play sound sequences clear it so that the coroutine reports completion
    /// instead of the animation.
    /// </summary>
    private bool isDoOperationOnCompleteStatus = true;
    /// <summary>
    /// Used only when completion reporting is off. A true value makes each completed track restart
    /// Idle, and since Idle plays once and completes again, it keeps repeating until a new
    /// parameter call resets this flag.
    /// </summary>
    private bool isCalledIdle = false;
    /// <summary>
    /// Read at the end of the sound-driven coroutines; only when true do they send the empty-name
    /// "RightSideObject" completion to the manager.
    /// </summary>
    private bool isDoOperationOnSoundComplete = false;
    /// <summary>
    /// A true value blocks the report branch in the completion handler; SpineAnimation sets it back
    /// to false.
    /// </summary>
    private bool isCalledOtherAnimation = false;
    private RectTransform thisRectTransform;
    private MeshRenderer thisMeshRenderer;
    private AudioSource thisAudioSource;
    /// <summary>
    /// Suffix for the "What is This_rabbit_" clip name; rabbitAnsweredQuestion advances it 1, 2, 1,
    /// 2 and so on.
    /// </summary>
    private int RabbitWhatsThisCounter = 1;
    [SerializeField] private Animator TVHitAnim;
    [SerializeField] private Transform RabbitKickParticle;

    /// <summary>
    /// Loaded by name in Start, not assigned in the inspector; later coroutines read their length,
    /// so the loads must succeed before a step uses them.
    /// </summary>
    private AudioClip Hi_rabbit, itsan_rabbit, itsa_rabbit;
    [SerializeField] private AudioClip Rabbit_Jump_In, Rabbit_Skid_Before, Rabbit_Skid_After, Rabbit_Jump_Tran, Rabbit_Kick, Rabbit_Jump_Out, Rabbit_Go;
    // Start is called before the first frame update
    void Start()
    {
        // All three lookups expect the RectTransform, MeshRenderer and AudioSource to sit on the
        // same GameObject as this component.
        thisRectTransform = GetComponent<RectTransform>();
        thisMeshRenderer = GetComponent<MeshRenderer>();
        thisAudioSource = GetComponent<AudioSource>();
        // From here on, every finished track on this skeleton goes through
        // RabbitSpineSkeletonCompleteState.
        RabbitSpineSkeletonGraphics.state.Complete += RabbitSpineSkeletonCompleteState;

        Hi_rabbit = Singleton<BackgroundMusicController>.Instance.GetAssetBundleSound("Hi_rabbit");
        itsan_rabbit = Singleton<BackgroundMusicController>.Instance.GetAssetBundleSound("its an_rabbit");
        itsa_rabbit = Singleton<BackgroundMusicController>.Instance.GetAssetBundleSound("its a_rabbit");
    }

    private void OnDestroy()
    {
        // Unsubscribing keeps the Spine state from calling the handler on this component after it
        // is destroyed.
        RabbitSpineSkeletonGraphics.state.Complete -= RabbitSpineSkeletonCompleteState;
    }

    /// <summary>
    /// Routes track completion. With reporting on, the finished animation's name goes to the
    /// manager; otherwise, if idle mode is set, Idle is played again. With both flags off, nothing
    /// happens, which is how steps like the Sketboard ones leave completion to their coroutine.
    /// </summary>
    private void RabbitSpineSkeletonCompleteState(Spine.TrackEntry trackEntry)
    {
        if (isDoOperationOnCompleteStatus && !isCalledOtherAnimation)
        {
            string animationName = trackEntry.animation.name.ToString();
            // "RightSideObject" is the key this character reports under, both here and in every
            // coroutine's sound-complete report.
            PictureModeRepeatationManager.Instance.SpineAnimationCompletedEvent("RightSideObject", animationName);
        }
        else if (isCalledIdle)
        {
            NormalIdle();
        }
    }

    #region //////////DynamicAnimationParameters
    /// <summary>
    /// Reads only the first ';' field as a step number: 1 enters, 3 answers with sound-completion
    /// reporting and Idle looping, 4 kicks and leaves. The three flags are reset before the switch
    /// so a previous step's settings do not carry over, and any other number leaves just those
    /// defaults. int.Parse throws if the first field is not an integer.
    /// </summary>
    private void ValueInEveryAnimationForLion(string parameters)
    {
        string[] paramArray = parameters.Split(new char[] { ';' });
        int currentObjectNos = int.Parse(paramArray[0]);
        isDoOperationOnCompleteStatus = true;
        isCalledIdle = false;
        isDoOperationOnSoundComplete = false;
        Debug.Log("current OBject Id :; " + currentObjectNos);
        if (currentObjectNos == 1)
        {
            isDoOperationOnCompleteStatus = false;
            isCalledIdle = true;
            StartCoroutine(rabbitEnterGameplay());
        }
        else if (currentObjectNos == 3)
        {
            isDoOperationOnCompleteStatus = false;
            isCalledIdle = true;
            isDoOperationOnSoundComplete = true;
            StartCoroutine(rabbitAnsweredQuestion());
        }
        else if (currentObjectNos == 4)
        {
            StartCoroutine(rabbitKickAndGoOutSideGame());
        }
    }

    /// <summary>
    ///RepeatationNos:------ObjectId;current Object Number;currentQuestionNumber
    /// </summary>
    private void ValueInEveryAnimation(string parameters)
    {
        // Needs at least three ';' fields, each an integer: round, option and step id. For example
        // "2;3;10" runs RepeatTwoOptionThree(10). Fewer fields throw on the array index, and an
        // unlisted round or option only resets the flags.
        string[] paramArray = parameters.Split(new char[] { ';' });
        int RepeatationNos = int.Parse(paramArray[0]);
        int currentObjectNos = int.Parse(paramArray[1]);
        int currentQuestionNos = int.Parse(paramArray[2]);
        // The defaults are completion reporting on and Idle and sound reporting off; each step
        // below overrides only what it needs.
        isDoOperationOnCompleteStatus = true;
        isCalledIdle = false;
        isDoOperationOnSoundComplete = false;
        if (RepeatationNos == 1)
        {
            if (currentObjectNos == 1)
            {
                RepeatOneOptionOne(currentQuestionNos);
            }
            else if (currentObjectNos == 2)
            {
                RepeatOneOptionTwo(currentQuestionNos);
            }
            else if (currentObjectNos == 3)
            {
                RepeatOneOptionThree(currentQuestionNos);
            }
        }
        else if (RepeatationNos == 2)
        {
            if (currentObjectNos == 1)
            {
                RepeatTwoOptionOne(currentQuestionNos);
            }
            else if (currentObjectNos == 2)
            {
                RepeatTwoOptionTwo(currentQuestionNos);
            }
            else if (currentObjectNos == 3)
            {
                RepeatTwoOptionThree(currentQuestionNos);
            }
        }
        else if (RepeatationNos == 3)
        {
            if (currentObjectNos == 1)
            {
                RepeatThreeOptionOne(currentQuestionNos);
            }
            else if (currentObjectNos == 2)
            {
                RepeatThreeOptionTwo(currentQuestionNos);
            }
            else if (currentObjectNos == 3)
            {
                RepeatThreeOptionThree(currentQuestionNos);
            }
        }
    }
    #endregion
    #region ///////RepeatThree
    /// <summary>
    /// Round three, option one. Sorting order moves between 1 and 3 so the rabbit draws under or
    /// over renderers that have higher or lower order in the same sorting layer.
    /// </summary>
    private void RepeatThreeOptionOne(int ObjectId)
    {
        switch (ObjectId)
        {
            case 5:
                thisMeshRenderer.sortingOrder = 3;
                StartCoroutine(rabbitEnterGameplay());
                break;
            case 6:
            case 13:
            case 19:
                // Step 19 shares the answering path with 6 and 13, but first raises the sorting
                // order to 3.
                if (ObjectId == 19)
                {
                    thisMeshRenderer.sortingOrder = 3;
                }
                isDoOperationOnCompleteStatus = false;
                isCalledIdle = true;
                isDoOperationOnSoundComplete = true;
                StartCoroutine(rabbitAnsweredQuestion());
                break;
            case 7:
                thisMeshRenderer.sortingOrder = 1;
                // Direction 0 of rabbitbehindTv mirrors the rabbit and moves it to (-510, 80);
                // steps 14 and 17 later pass 1 to undo the mirroring.
                StartCoroutine(rabbitbehindTv());
                break;
            case 9:
                isDoOperationOnCompleteStatus = false;
                isCalledIdle = true;
                // Direction 1 makes rabbitEnterGameplay snap to x = -440 instead of tweening to
                // 430. Idle mode keeps the animation looping while the snap happens.
                StartCoroutine(rabbitEnterGameplay(1));
                break;
            case 14:
                thisMeshRenderer.sortingOrder = 1;
                StartCoroutine(rabbitbehindTv(1));
                break;
            case 17:
                thisMeshRenderer.sortingOrder = 1;
                StartCoroutine(rabbitbehindTv(1));
                break;
            case 20:
                StartCoroutine(rabbitKickAndGoOutSideGame());
                break;
        }
    }

    /// <summary>
    /// Round three, option two. Steps 13 to 16 chain callRabbitJump 1 to 4, stepping X through 150,
    /// -150, -500 and -850, then resetting to 800. Only the first jump raises the sorting order to
    /// 4.
    /// </summary>
    private void RepeatThreeOptionTwo(int ObjectId)
    {
        switch (ObjectId)
        {
            case 4:
                StartCoroutine(RabbitEnterWithJump());
                break;
            case 19:
                StartCoroutine(rabbitEnterGameplay());
                break;
            case 6:
                // RabbitReverseSound only plays Rabbit_Go after the given delay; the rabbit does
                // not move.
                RabbitReverseSound(0.3f);
                break;
            case 5:
            case 11:
                isDoOperationOnCompleteStatus = false;
                isCalledIdle = true;
                isDoOperationOnSoundComplete = true;
                StartCoroutine(rabbitAnsweredQuestion());
                break;
            case 10:
                thisMeshRenderer.sortingOrder = 3;
                isDoOperationOnCompleteStatus = false;
                isCalledIdle = true;
                isDoOperationOnSoundComplete = true;
                StartCoroutine(rabbitHiAndEnter());
                break;
            case 13:
                thisMeshRenderer.sortingOrder = 4;
                StartCoroutine(callRabbitJump(1));
                break;
            case 14:
                StartCoroutine(callRabbitJump(2));
                break;
            case 15:
                StartCoroutine(callRabbitJump(3));
                break;
            case 16:
                StartCoroutine(callRabbitJump(4));
                break;
            case 20:
                isDoOperationOnCompleteStatus = false;
                isCalledIdle = true;
                isDoOperationOnSoundComplete = true;
                // Passing false plays the rotating "What is This" clip instead of naming the
                // current item.
                StartCoroutine(rabbitAnsweredQuestion(rabbitAnswerdQuestion: false));
                break;
            case 21:
                isDoOperationOnCompleteStatus = false;
                isCalledIdle = true;
                // Step 21 only switches to Idle looping without starting any coroutine, so nothing
                // reports completion until another step runs.
                break;
            case 22:
                RabbitReverseSound(3.2f);
                break;
        }
    }

    /// <summary>
    /// 5=SketboardEntry(),6=SketboardLoop()
    /// </summary>
    private void RepeatThreeOptionThree(int ObjectId)
    {
        // These steps turn off track reporting without enabling Idle, so completed tracks do
        // nothing and the coroutines report through the sound flag. Step 13 only plays the jump
        // sound after 1 s, and step 15 only silences track reporting.
        switch (ObjectId)
        {
            case 5:
                isDoOperationOnCompleteStatus = false;
                isDoOperationOnSoundComplete = true;
                StartCoroutine(SketboardEntry());
                break;
            case 6:
                StartCoroutine(SketboardLoop());
                break;
            case 9:
                isDoOperationOnCompleteStatus = false;
                isDoOperationOnSoundComplete = true;
                StartCoroutine(rabbitAnsweredQuestionOnRightCorner());
                break;
            case 12:
                isDoOperationOnCompleteStatus = false;
                isDoOperationOnSoundComplete = true;
                StartCoroutine(rabbitEnterOnleftCorner());
                break;
            case 13:
                StartCoroutine(playSound(Rabbit_Jump_In,1f));
                break;
            case 14:
                isDoOperationOnCompleteStatus = false;
                isDoOperationOnSoundComplete = true;
                StartCoroutine(rabbitAnsweredQuestion(rabbitAnswerdQuestion: false));
                break;
            case 15:
                isDoOperationOnCompleteStatus = false;
                break;
            case 16:
                StartCoroutine(rabbitKickAndGoInSideBoard());
                break;

        }
    }

    #endregion
    #region ////RepeatTwo
    /// <summary>
    /// Round two, option one; it mixes answering, greeting and sound-only steps with the same flag
    /// patterns as round three.
    /// </summary>
    private void RepeatTwoOptionOne(int ObjectId)
    {
        switch (ObjectId)
        {
            case 5:
                StartCoroutine(rabbitEnterGameplay());
                break;
            case 6:
                isDoOperationOnCompleteStatus = false;
                isCalledIdle = true;
                isDoOperationOnSoundComplete = true;
                StartCoroutine(rabbitAnsweredQuestion());
                break;
            case 7:
                RabbitReverseSound(0.5f);
                break;
            case 9:
                isDoOperationOnCompleteStatus = false;
                isCalledIdle = true;
                isDoOperationOnSoundComplete = true;
                StartCoroutine(rabbitHiAndEnter());
                break;
            case 11:
                isDoOperationOnCompleteStatus = false;
                isCalledIdle = true;
                isDoOperationOnSoundComplete = true;

                StartCoroutine(rabbitAnsweredQuestion(rabbitAnswerdQuestion:false));
                break;
            case 12:
                isDoOperationOnCompleteStatus = false;
                isCalledIdle = true;
                break;
            case 13:
                isDoOperationOnCompleteStatus = false;
                // Reporting is switched off here with Idle left off, so completed tracks are
                // ignored while Rabbit_Go plays after 3.2 s.
                RabbitReverseSound(3.2f);
                break;
        }
    }

    /// <summary>
    /// 5=rabbitAnsweredQuestionOnRightCorner(),9=rabbitHiAndEnter(),10=rabbitAnsweredQuestion(),11=startTVAnim()==>callRabbitJump(-1)
    /// </summary>
    private void RepeatTwoOptionTwo(int ObjectId)
    {
        // Round two, option two. In step 11, both coroutines start in parallel: the jump-out tween
        // to x = 800 begins at 0.3 s and the next button fires at 1 s.
        switch (ObjectId)
        {
            case 5:
                isDoOperationOnCompleteStatus = false;
                isDoOperationOnSoundComplete = true;
                StartCoroutine(rabbitAnsweredQuestionOnRightCorner());
                break;
            case 9:
                isDoOperationOnCompleteStatus = false;
                isCalledIdle = true;
                isDoOperationOnSoundComplete = true;
                StartCoroutine(rabbitHiAndEnter());
                break;
            case 10:
                isDoOperationOnCompleteStatus = false;
                isCalledIdle = true;
                isDoOperationOnSoundComplete = true;
                StartCoroutine(rabbitAnsweredQuestion());
                break;
            case 11:
                StartCoroutine(startTVAnim());
                StartCoroutine(callRabbitJump(-1));
                break;
        }
    }

    /// <summary>
    /// 5=SketboardEntry(),6=SketboardLoop(),9=rabbitEnterGameplay(),10=rabbitAnsweredQuestion(),11=rabbitKickAndGoOutSideGame()
    /// </summary>
    private void RepeatTwoOptionThree(int ObjectId)
    {
        // Round two, option three. Steps 5 and 6 give the same skateboard entry and loop as the
        // other option-three methods; the rest reuse the shared enter, answer and kick routines.
        switch (ObjectId)
        {
            case 5:
                isDoOperationOnCompleteStatus = false;
                isDoOperationOnSoundComplete = true;
                StartCoroutine(SketboardEntry());
                break;
            case 6:
                StartCoroutine(SketboardLoop());
                break;
            case 9:
                StartCoroutine(rabbitEnterGameplay());
                break;
            case 10:
                isDoOperationOnCompleteStatus = false;
                isCalledIdle = true;
                isDoOperationOnSoundComplete = true;
                StartCoroutine(rabbitAnsweredQuestion());
                break;
            case 11:
                StartCoroutine(rabbitKickAndGoOutSideGame());
                break;

        }
    }
    #endregion
    #region ////RepeatOne
    /// <summary>
    ///  3=rabbitEnterGameplay,4=rabbitAnsweredQuestion(), 5=rabbitKickAndGoOutSideGame()
    /// </summary>
    private void RepeatOneOptionOne(int ObjectId)
    {
        // Round one, option one. The same three routines as steps 1, 3 and 4 of
        // ValueInEveryAnimationForLion, here numbered 3, 4 and 5.
        switch (ObjectId)
        {
            case 3:
                StartCoroutine(rabbitEnterGameplay());
                break;
            case 4:
                isDoOperationOnCompleteStatus = false;
                isCalledIdle = true;
                isDoOperationOnSoundComplete = true;
                StartCoroutine(rabbitAnsweredQuestion());
                break;
            case 5:
                StartCoroutine(rabbitKickAndGoOutSideGame());
                break;
        }
    }

    /// <summary>
    /// 5=RabbitEnterWithJump(),6=rabbitAnsweredQuestion(),7=callRabbitJump(1),8=callRabbitJump(2),9=callRabbitJump(3),10=callRabbitJump(4)
    /// </summary>
    private void RepeatOneOptionTwo(int ObjectId)
    {
        switch (ObjectId)
        {
            case 5:
                // Snapping to x = 800 first means RabbitEnterWithJump always tweens from the same
                // start point to 440.
                thisRectTransform.anchoredPosition3D = new Vector3(800, 10, 0);
                StartCoroutine(RabbitEnterWithJump());
                break;
            case 6:
                isDoOperationOnCompleteStatus = false;
                isCalledIdle = true;
                isDoOperationOnSoundComplete = true;
                StartCoroutine(rabbitAnsweredQuestion());
                break;
            case 7:
                thisMeshRenderer.sortingOrder = 4;
                StartCoroutine(callRabbitJump(1));
                break;
            case 8:
                StartCoroutine(callRabbitJump(2));
                break;
            case 9:
                StartCoroutine(callRabbitJump(3));
                break;
            case 10:
                StartCoroutine(callRabbitJump(4));
                break;

        }
    }

    /// <summary>
    /// 5=SketboardEntry(),6=SketboardLoop()
    /// </summary>
    private void RepeatOneOptionThree(int ObjectId)
    {
        // Round one, option three. Step 6 runs the skateboard loop and, 1.5 s later, the next
        // button, with isTvAnimationOver set 1.5 s after that.
        switch (ObjectId)
        {
            case 5:
                isDoOperationOnCompleteStatus = false;
                isDoOperationOnSoundComplete = true;
                StartCoroutine(SketboardEntry());
                break;
            case 6:
                StartCoroutine(SketboardLoop());
                StartCoroutine(startTVAnim(1.5f));
                break;
        }
    }
    #endregion
    #region //DynamicCalls
    /// <summary>
    /// Clearing the tracks first means Idle starts at once, rather than waiting behind a queued
    /// entry. Because it is non-looping, its own completion calls the handler again.
    /// </summary>
    private void NormalIdle()
    {
        RabbitSpineSkeletonGraphics.state.ClearTracks();
        RabbitSpineSkeletonGraphics.state.SetAnimation(0, "Idle", false);
    }

    /// <summary>
    /// Plays the named animation once on track 0 after clearing all tracks. It also clears
    /// isCalledOtherAnimation so the completion can be reported when reporting is on.
    /// </summary>
    public void SpineAnimation(string animationName)
    {
        RabbitSpineSkeletonGraphics.state.ClearTracks();
        RabbitSpineSkeletonGraphics.state.SetAnimation(0, animationName, false);
        isCalledOtherAnimation = false;
    }
    #endregion

    #region ////Repeat Movements
    /// <summary>
    /// Direction 0 tweens X to 430 over 0.1 s and plays the skid sound after 0.15 s. Any other
    /// value snaps to (-440, 10) with no sound.
    /// </summary>
    public IEnumerator rabbitEnterGameplay(int direction = 0)
    {
        if (direction == 0)
        {
            thisRectTransform.DOAnchorPosX(430, .1f);
            StartCoroutine(playSound(Rabbit_Skid_Before, .15f));
            yield return new WaitForSeconds(.5f);
        }
        else
        {
            thisRectTransform.anchoredPosition3D = new Vector3(-440, 10, 0);
            yield return new WaitForSeconds(.5f);
        }
    }

    /// <summary>
    /// After 0.2 s it snaps to x = -440 at sorting order 1 and says Hi_rabbit. It reports one
    /// second after the clip ends, for example at 0.2 + 2 + 1 = 3.2 s for a 2 s clip.
    /// </summary>
    IEnumerator rabbitEnterOnleftCorner()
    {
        yield return new WaitForSeconds(.2f);
        thisRectTransform.anchoredPosition3D = new Vector3(-440, 10, 0);
        thisMeshRenderer.sortingOrder = 1;
        StartCoroutine(playSound(Hi_rabbit));
        yield return new WaitForSeconds(Hi_rabbit.length + 1);
        if (isDoOperationOnSoundComplete)
        {
            PictureModeRepeatationManager.Instance.SpineAnimationCompletedEvent("RightSideObject", string.Empty);
        }
    }

    /// <summary>
    /// The sound and the tween both start at 0.2 s; the 0.5 s sound delay matches the 0.5 s tween,
    /// so Rabbit_Jump_In plays as the rabbit reaches x = 440 at 0.7 s.
    /// </summary>
    IEnumerator RabbitEnterWithJump()
    {
        yield return new WaitForSeconds(.2f);
        StartCoroutine(playSound(Rabbit_Jump_In, .5f));
        thisRectTransform.DOAnchorPosX(440, .5f);
    }

    /// <summary>
    /// Presses next after the delay, then sets isTvAnimationOver 1.5 s later; with delay 1.5 the
    /// flag is set at 3.0 s.
    /// </summary>
    IEnumerator startTVAnim(float delay = 1)
    {
        yield return new WaitForSeconds(delay);
        GamePlayUI.Instance.PictureOrVideoModeNextButton();
        yield return new WaitForSeconds(1.5f);
        GamePlayUI.Instance.isTvAnimationOver = true;
        yield return null;
    }

    /// <summary>
    /// Same sequence as rabbitAnsweredQuestion in naming mode, but it first snaps to x = 440 at
    /// sorting order 3, and it moves to x = 800 after the item name and before the optional voice
    /// clip.
    /// </summary>
    IEnumerator rabbitAnsweredQuestionOnRightCorner()
    {
        yield return new WaitForSeconds(.2f);
        thisRectTransform.anchoredPosition3D = new Vector3(440, 10, 0);
        thisMeshRenderer.sortingOrder = 3;
        // The item name's first letter picks between the itsan_rabbit and itsa_rabbit clips. Each
        // wait is the clip length plus 0.1 s, so the next clip starts only after this one has
        // finished.
        if (CheckForVowel(GamePlayUI.Instance.currentScreenItem))
        {
            //Repeat Game Rabbit_Repeat_an_bear
            StartCoroutine(playSound(itsan_rabbit));
            yield return new WaitForSeconds(itsan_rabbit.length + .1f);
        }
        else
        {
            //Repeat Game Rabbit_Repeat_a bear
            StartCoroutine(playSound(itsa_rabbit));
            yield return new WaitForSeconds(itsa_rabbit.length + .1f);
        }

        // The clip is looked up by the exact currentScreenItem name, and its length sets the gap
        // before the voice clip.
        AudioClip ObjectNameSound = Singleton<BackgroundMusicController>.Instance.GetAssetBundleSound(GamePlayUI.Instance.currentScreenItem);
        StartCoroutine(playSound(ObjectNameSound));
        yield return new WaitForSeconds(ObjectNameSound.length + .1f);

        thisRectTransform.anchoredPosition3D = new Vector3(800, 10, 0);
        // The voice clip is optional; when the lookup returns null, only a 0.5 s pause precedes
        // the report.
        AudioClip ObjectVoice = Singleton<BackgroundMusicController>.Instance.GetAssetBundleSoundForVoice(GamePlayUI.Instance.currentScreenItem + "_Voice");
        if (ObjectVoice != null)
        {
            StartCoroutine(playSound(ObjectVoice));
            yield return new WaitForSeconds(ObjectVoice.length + .5f);
        }
        else
        {
            yield return new WaitForSeconds(.5f);
        }
        if (isDoOperationOnSoundComplete)
        {
            PictureModeRepeatationManager.Instance.SpineAnimationCompletedEvent("RightSideObject", string.Empty);
        }
    }

    private void RabbitReverseSound(float Delay)
    {
        // Rabbit_Go plays after Delay seconds through playSound; nothing is moved.
        StartCoroutine(playSound(Rabbit_Go, Delay));
    }

    /// <summary>
    /// With true, it plays the a or an clip, the item name and the optional voice, each waited out
    /// by its length plus a gap, then reports if the sound flag is set. With false, it plays "What
    /// is This_rabbit_" plus the counter, waits the length plus 1 s, advances the counter and
    /// reports in the same way.
    /// </summary>
    IEnumerator rabbitAnsweredQuestion(bool rabbitAnswerdQuestion = true)
    {
        if (rabbitAnswerdQuestion)
        {
            if (CheckForVowel(GamePlayUI.Instance.currentScreenItem))
            {
                //Repeat Game Rabbit_Repeat_an_bear
                StartCoroutine(playSound(itsan_rabbit));
                yield return new WaitForSeconds(itsan_rabbit.length + .1f);
            }
            else
            {
                //Repeat Game Rabbit_Repeat_a bear
                StartCoroutine(playSound(itsa_rabbit));
                yield return new WaitForSeconds(itsa_rabbit.length + .1f);
            }

            AudioClip ObjectNameSound = Singleton<BackgroundMusicController>.Instance.GetAssetBundleSound(GamePlayUI.Instance.currentScreenItem);
            StartCoroutine(playSound(ObjectNameSound));
            yield return new WaitForSeconds(ObjectNameSound.length + .1f);

            AudioClip ObjectVoice = Singleton<BackgroundMusicController>.Instance.GetAssetBundleSoundForVoice(GamePlayUI.Instance.currentScreenItem + "_Voice");
            if (ObjectVoice != null)
            {
                StartCoroutine(playSound(ObjectVoice));
                yield return new WaitForSeconds(ObjectVoice.length + .5f);
            }
            else
            {
                yield return new WaitForSeconds(.5f);
            }
            if (isDoOperationOnSoundComplete)
            {
                PictureModeRepeatationManager.Instance.SpineAnimationCompletedEvent("RightSideObject", string.Empty);
            }
        }
        else
        {
            AudioClip WhatsThis = Singleton<BackgroundMusicController>.Instance.GetAssetBundleSound("What is This_rabbit_" + RabbitWhatsThisCounter);
            StartCoroutine(playSound(WhatsThis));
            yield return new WaitForSeconds(WhatsThis.length + 1);
            // Wrapping at 2 means only suffixes 1 and 2 are ever requested.
            if (RabbitWhatsThisCounter == 2)
            {
                RabbitWhatsThisCounter = 1;
            }
            else
            {
                RabbitWhatsThisCounter++;
            }

            if (isDoOperationOnSoundComplete)
            {
                PictureModeRepeatationManager.Instance.SpineAnimationCompletedEvent("RightSideObject", string.Empty);
            }
        }
        yield return null;
    }

    /// <summary>
    /// For a 2 s Hi clip: snap to x = 440 at 0.5 s, jump sound at 3.0 s, report at 3.5 s if the
    /// sound flag is set.
    /// </summary>
    IEnumerator rabbitHiAndEnter()
    {
        yield return new WaitForSeconds(.5f);
        thisRectTransform.anchoredPosition3D = new Vector3(440, 10, 0);
        StartCoroutine(playSound(Hi_rabbit));
        yield return new WaitForSeconds(Hi_rabbit.length + .5f);
        StartCoroutine(playSound(Rabbit_Jump_In));
        yield return new WaitForSeconds(.5f);
        if (isDoOperationOnSoundComplete)
        {
            PictureModeRepeatationManager.Instance.SpineAnimationCompletedEvent("RightSideObject", string.Empty);
        }
    }

    /// <summary>
    /// Takes the first character of ItemName as a string and returns true as soon as any arryVowel
    /// entry contains it; for example "egg" checks "e". An empty ItemName throws on ItemName[0].
    /// </summary>
    private bool CheckForVowel(string ItemName)
    {
        var isVowel = false;
        int NumberOfVowel = PictureModeRepeatationManager.arryVowel.Length;
        for (int i = 0; i < NumberOfVowel; i++)
        {
            if (PictureModeRepeatationManager.arryVowel[i].Contains(ItemName[0].ToString()))
            {
                isVowel = true;
                break;
            }
        }
        return isVowel;
    }

    /// <summary>
    /// Jumps 1 to 4 each wait 0.3 s, play the transition clip and tween X over 0.76 s, then wait
    /// 0.79 s so the tween finishes before the coroutine ends. Jump 4 then snaps to x = 800. Jump
    /// -1 tweens out to 800 with no trailing wait, and any other number does nothing.
    /// </summary>
    IEnumerator callRabbitJump(int JumpNo)
    {
        switch (JumpNo)
        {
            case 1:
                yield return new WaitForSeconds(.3f);
                StartCoroutine(playSound(Rabbit_Jump_Tran));
                thisRectTransform.DOAnchorPosX(150, .76f);
                yield return new WaitForSeconds(.79f);
                break;
            case 2:
                yield return new WaitForSeconds(.3f);
                StartCoroutine(playSound(Rabbit_Jump_Tran));
                thisRectTransform.DOAnchorPosX(-150, .76f);
                yield return new WaitForSeconds(.79f);
                break;
            case 3:
                yield return new WaitForSeconds(.3f);
                StartCoroutine(playSound(Rabbit_Jump_Tran));
                thisRectTransform.DOAnchorPosX(-500, .76f);
                yield return new WaitForSeconds(.79f);
                break;
            case 4:
                yield return new WaitForSeconds(.3f);
                StartCoroutine(playSound(Rabbit_Jump_Tran));
                thisRectTransform.DOAnchorPosX(-850, .76f);
                yield return new WaitForSeconds(.79f);
                thisRectTransform.anchoredPosition3D = new Vector3(800, 10, 0);
                break;
            case -1:
                yield return new WaitForSeconds(.3f);
                StartCoroutine(playSound(Rabbit_Jump_Out));
                thisRectTransform.DOAnchorPosX(800, .76f);
                break;
        }
    }

    /// <summary>
    /// Direction 0, after 0.5 s, scales X to -1 over 0.1 s and snaps to (-510, 80). Any other
    /// value, after 0.45 s, scales back to 1 and snaps to (425, 10).
    /// </summary>
    IEnumerator rabbitbehindTv(int direction = 0)
    {
        if (direction == 0)
        {
            yield return new WaitForSeconds(.5f);
            thisRectTransform.DOScaleX(-1, .1f);
            thisRectTransform.anchoredPosition3D = new Vector3(-510, 80, 0);
        }
        else
        {
            yield return new WaitForSeconds(.45f);
            thisRectTransform.DOScaleX(1, .1f);
            thisRectTransform.anchoredPosition3D = new Vector3(425, 10, 0);
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Timeline: particle placed at (-10, 20), kick sound at 0.9 s, particle shown and "TvHit"
    /// triggered at 1 s. At 1.5 s the particle is hidden, the rabbit tweens to x = 800 and next is
    /// pressed. At 3.0 s sorting order 3 is restored and isTvAnimationOver is set.
    /// </summary>
    IEnumerator rabbitKickAndGoOutSideGame()
    {
        RabbitKickParticle.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-10, 20, 0);
        StartCoroutine(playSound(Rabbit_Kick, 0.9f));
        yield return new WaitForSeconds(1f);
        RabbitKickParticle.gameObject.SetActive(true);
        TVHitAnim.SetTrigger("TvHit");
        yield return new WaitForSeconds(.5f);
        RabbitKickParticle.gameObject.SetActive(false);
        thisRectTransform.DOAnchorPosX(800, .5f);
        GamePlayUI.Instance.PictureOrVideoModeNextButton();
        yield return new WaitForSeconds(1.5f);
        thisMeshRenderer.sortingOrder = 3;
        GamePlayUI.Instance.isTvAnimationOver = true;
    }
    /// <summary>
    /// Same kick timeline with the particle at (180, 20). The rabbit stays put until after
    /// isTvAnimationOver is set at 3.0 s, then snaps to x = 800.
    /// </summary>
    IEnumerator rabbitKickAndGoInSideBoard()
    {
        RabbitKickParticle.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(180, 20, 0);
        StartCoroutine(playSound(Rabbit_Kick, 0.9f));
        yield return new WaitForSeconds(1f);
        RabbitKickParticle.gameObject.SetActive(true);
        TVHitAnim.SetTrigger("TvHit");
        yield return new WaitForSeconds(.5f);
        RabbitKickParticle.gameObject.SetActive(false);
        GamePlayUI.Instance.PictureOrVideoModeNextButton();
        yield return new WaitForSeconds(1.5f);
        GamePlayUI.Instance.isTvAnimationOver = true;
        thisRectTransform.anchoredPosition3D = new Vector3(800, 10, 0);
    }

    /// <summary>
    /// Tweens to x = 450 over 0.5 s with the skid sound at 0.15 s. After 2 s it starts the naming
    /// sequence, which reports because callers set isDoOperationOnSoundComplete first.
    /// </summary>
    IEnumerator SketboardEntry()
    {
        thisRectTransform.DOAnchorPosX(450, .5f);
        StartCoroutine(playSound(Rabbit_Skid_Before, .15f));
        yield return new WaitForSeconds(2);
        //Repeat "It's a" "Catapulta"
        StartCoroutine(rabbitAnsweredQuestion());
    }

    /// <summary>
    /// The coroutine ends in one frame. The linear 1.5 s tween to x = -800 keeps running on its
    /// own, and its OnComplete callback snaps the rabbit back to x = 800.
    /// </summary>
    IEnumerator SketboardLoop()
    {
        thisMeshRenderer.sortingOrder = 4;
        StartCoroutine(playSound(Rabbit_Skid_After, .15f));
        thisRectTransform.DOAnchorPosX(-800, 1.5f).SetEase(Ease.Linear).OnComplete(() =>
        {
            thisRectTransform.anchoredPosition3D = new Vector3(800, 10, 0);
        });
        yield return null;
    }

    /// <summary>
    /// PlayOneShot plays independently of the clip property, so clips from overlapping coroutines
    /// can sound together. Setting clip to null at the start only resets that property.
    /// </summary>
    IEnumerator playSound(AudioClip Clip, float delay = 0)
    {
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
    #endregion
}
