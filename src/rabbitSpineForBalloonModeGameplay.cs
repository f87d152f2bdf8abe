/*
 * Drives a Spine rabbit on a UI canvas through three routines: a skateboard crossing, a jump
 * (either up from below or a hopping run to the left), and an entry holding a praise board. Each
 * public method hides both boards, clears the Spine tracks, places the RectTransform, starts one
 * animation and DOTween moves, and records the running routine in transitionState. Spine's
 * Complete and Event callbacks read that state to chain the next animation or clean up afterwards.
 * PlaySound plays clips on the parent's AudioSource after an optional delay.
 */
using System.Collections;
using UnityEngine;
using Spine;
using Spine.Unity;
using DG.Tweening;

public class rabbitSpineForBalloonModeGameplay : MonoBehaviour
{
    /// <summary>
    /// Only the first instance's Awake sets this; later instances leave it unchanged.
    /// </summary>
    public static rabbitSpineForBalloonModeGameplay Instance;
    [SerializeField]
    SkeletonAnimation RabbitSpineSkeletonGraphics;//it contains reference to the skeleton animation
    [SerializeField]
    RectTransform rectTransform;//rectTransform of the skeleton
    [SerializeField]
    AudioClip Rabbit_ThrowConfetti;
    [SerializeField]
    AudioClip Rabbit_SkateBoardHappyVoice;
    [SerializeField]
    AudioClip Rabbit_bottomJumpWingsound;
    [SerializeField]
    AudioClip Rabbit_bottomJump_Happysound;
    [SerializeField]
    AudioClip Rabbit_DoubleJump;

    [SerializeField]
    GameObject GoodJob;
    [SerializeField]
    GameObject WellDone;
    /// <summary>
    /// Chooses how RabbitAnimationsCompleteCallbacks reacts when an animation finishes, so each
    /// routine must set it to match the animation it starts.
    /// </summary>
    TRANSITION_STATE transitionState=TRANSITION_STATE.sketboard;
    /// <summary>
    /// Makes calls to rabbitWellDone alternate: odd counts show GoodJob, and even counts show
    /// WellDone and reset the count to zero.
    /// </summary>
    int RabbitEnterWithBoardCount = 0;
    private void Awake()
    {
        if (Instance == null)
        {
           Instance = this;
        }
    }
    // Use this for initialization
    void Start()
    {
        // Subscribing here and unsubscribing in OnDestroy keeps the skeleton state from calling
        // into this component after it is destroyed.
        RabbitSpineSkeletonGraphics.state.Complete += RabbitAnimationsCompleteCallbacks;
        RabbitSpineSkeletonGraphics.state.Event +=RabbitToySkeletonAnimation_state_Event;
    }

    private void OnDestroy()
    {
        RabbitSpineSkeletonGraphics.state.Complete -= RabbitAnimationsCompleteCallbacks;
        RabbitSpineSkeletonGraphics.state.Event -= RabbitToySkeletonAnimation_state_Event;
    }
    //called when throw confetti animation is played
    void RabbitToySkeletonAnimation_state_Event(TrackEntry TrackAnim, Spine.Event e)
    {

        // Spine events fire at keyed times inside an animation rather than at its end, so confetti
        // can appear mid-throw.
        if (e.Data.name == "Throw_Confetti")
        {
            // Two confetti copies are loaded from Resources and parented to the rabbit, one at x
            // 80 and one at x -100, both at y 160 and z -1, so they land on either side of it.
            GameObject particleObject = (GameObject)Instantiate(Resources.Load("Prefabs/UIScreens/" + "rabbit_throw_confetti"));
            particleObject.transform.SetParent(transform);
            particleObject.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(80, 160, -1);
            particleObject.gameObject.SetActive(true);

            GameObject particleObject1 = (GameObject)Instantiate(Resources.Load("Prefabs/UIScreens/" + "rabbit_throw_confetti"));
            particleObject1.transform.SetParent(transform);
            particleObject1.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-100, 160, -1);
            particleObject1.gameObject.SetActive(true);
            StartCoroutine(PlaySound(Rabbit_ThrowConfetti));


        }
    }
    //called when a particular animation is completed
    void RabbitAnimationsCompleteCallbacks(TrackEntry entry)
    {
        string animationName = entry.animation.name.ToString();
        // In the sketboard state each animation starts the other on completion, so skateboarding
        // and throwing alternate until rabbitSketboardLoop's tween clears the tracks.
        if(transitionState==TRANSITION_STATE.sketboard)
        {
            if (animationName.ToString().Equals("Skateboard_Loop"))
            {


                 // Clearing first drops any queued entries, so track 0 plays only the new
                 // animation.
                 RabbitSpineSkeletonGraphics.state.ClearTracks();
                RabbitSpineSkeletonGraphics.state.SetAnimation(0, "Throw_Confetti", false);

            }
            else if (animationName.ToString().Equals("Throw_Confetti"))
            {
                RabbitSpineSkeletonGraphics.state.ClearTracks();
                RabbitSpineSkeletonGraphics.state.SetAnimation(0, "Skateboard_Loop", false);
            }
        }
        else if(transitionState==TRANSITION_STATE.ShowBoard)
        {
            // After the board entry, the rabbit waits 0.2 s and slides to x 820 over 0.2 s. Its
            // anchors then return to bottom centre and both boards hide, undoing the corner
            // anchors set in rabbitWellDone.
            if (animationName.ToString().Equals("Enter_With_Board"))
            {
                RabbitSpineSkeletonGraphics.state.ClearTracks();
                rectTransform.DOAnchorPosX(820, 0.2f).SetDelay(0.2f).OnComplete(delegate
                {
                    rectTransform.anchorMin = new Vector2(0.5f,0);
                    rectTransform.anchorMax = new Vector2(0.5f,0);

                    GoodJob.SetActive(false);
                    WellDone.SetActive(false);

                });
            }
        }
        else if(transitionState==TRANSITION_STATE.jumpFly)
        {
            if (animationName.ToString().Equals("Jump_Fly"))
            {
                // Leaves the skeleton with no animation once the jump ends.
                RabbitSpineSkeletonGraphics.state.ClearTracks();
            }
        }

    }

    /// <summary>
    /// Starts 400 units below its anchor and rises to y 0 in 0.6 s while Jump_Fly plays; the wing
    /// sound plays at once and the happy sound 0.5 s later.
    /// </summary>
    public void rabbitJumpAnimation()
    {
        WellDone.SetActive(false);
        GoodJob.SetActive(false);
        RabbitSpineSkeletonGraphics.state.ClearTracks();
        rectTransform.anchoredPosition3D = new Vector3(0, -400, 0);
        rectTransform.DOAnchorPosY(0,0.6f);
        RabbitSpineSkeletonGraphics.state.SetAnimation(0, "Jump_Fly", false);
        StartCoroutine(PlaySound(Rabbit_bottomJumpWingsound));
        StartCoroutine(PlaySound(Rabbit_bottomJump_Happysound,0.5f));
        transitionState=TRANSITION_STATE.jumpFly;

    }
    /// <summary>
    /// Must be run with StartCoroutine, and it leaves transitionState unchanged; no callback branch
    /// matches Jump_Loop, so nothing chains between hops. Each hop restarts Jump_Loop, waits 0.3 s,
    /// then tweens x over 0.76 s, taking x through 800, 400, 0, -400 and -815.
    /// </summary>
    public IEnumerator rabbitJumpTowardsLeftSide()
    {
        WellDone.SetActive(false);
        GoodJob.SetActive(false);
        rectTransform.anchoredPosition3D = new Vector3(800, 0, 0);
        for(int i=0;i<4;i++)
        {
            RabbitSpineSkeletonGraphics.state.ClearTracks();
            RabbitSpineSkeletonGraphics.state.SetAnimation(0, "Jump_Loop", false);
            yield return new WaitForSeconds(0.3f);
            if(i==0)
            {
                rectTransform.DOAnchorPosX(400, 0.76f).OnComplete(delegate
                {
                    // A double-jump sound marks the end of each of the first three moves; the last
                    // move clears the tracks instead.
                    StartCoroutine(PlaySound(Rabbit_DoubleJump));
                });

            }
            else if(i==1)
            {
                rectTransform.DOAnchorPosX(0, 0.76f).OnComplete(delegate
                {
                    StartCoroutine(PlaySound(Rabbit_DoubleJump));
                });
                 
            }
            else if (i == 2)
            {
                rectTransform.DOAnchorPosX(-400, 0.76f).OnComplete(delegate
                {
                    StartCoroutine(PlaySound(Rabbit_DoubleJump));
                });
            }
            else if (i == 3)
            {
                rectTransform.DOAnchorPosX(-815, 0.76f).OnComplete(delegate
                {
                    RabbitSpineSkeletonGraphics.state.ClearTracks();
                });
               
            }

            // 0.79 s is longer than the 0.76 s tween, so each move finishes before the next hop
            // starts.
            yield return new WaitForSeconds(0.79f);
        }
    }

    /// <summary>
    /// Places the rabbit at x 1200 and tweens it linearly to x -830 in 3.5 s. During the crossing
    /// the sketboard state keeps Skateboard_Loop and Throw_Confetti alternating, and the tween's
    /// end clears the tracks to stop that chain.
    /// </summary>
    public void rabbitSketboardLoop()
    {
        WellDone.SetActive(false);
        GoodJob.SetActive(false);
        transitionState=TRANSITION_STATE.sketboard;
        RabbitSpineSkeletonGraphics.state.ClearTracks();
        rectTransform.anchoredPosition3D = new Vector3(1200, 5, 0);
        RabbitSpineSkeletonGraphics.state.SetAnimation(0, "Skateboard_Loop", false);
        StartCoroutine(PlaySound(Rabbit_SkateBoardHappyVoice,0.8f));
        rectTransform.DOAnchorPosX(-830, 3.5f).SetEase(Ease.Linear).OnComplete(delegate
        {
           RabbitSpineSkeletonGraphics.state.ClearTracks();

        });


    }
    public void rabbitWellDone()
    {
        // Example: the first call makes 1, which is odd, so GoodJob shows; the second makes 2, so
        // WellDone shows and the count returns to 0; the third shows GoodJob again.
        RabbitEnterWithBoardCount++;

        if (RabbitEnterWithBoardCount % 2 != 0)
        {
            GoodJob.SetActive(true);
            WellDone.SetActive(false);
            StartCoroutine(PlaySound(BackgroundMusicController.Instance.GoodJob_Sound,0.3f));
        }
        else
        {
            WellDone.SetActive(true);
            GoodJob.SetActive(false);

            RabbitEnterWithBoardCount = 0;
            StartCoroutine(PlaySound(BackgroundMusicController.Instance.WellDone_Sound,0.3f));

        }

        transitionState=TRANSITION_STATE.ShowBoard;
        RabbitSpineSkeletonGraphics.state.ClearTracks();
        // Bottom-right anchors make (100, 100) relative to that corner; the Enter_With_Board
        // completion branch restores bottom-centre anchors.
        rectTransform.anchorMin = new Vector2(1, 0);
        rectTransform.anchorMax = new Vector2(1, 0);
        rectTransform.anchoredPosition3D = new Vector3(100, 100, 0);
        RabbitSpineSkeletonGraphics.state.SetAnimation(0, "Enter_With_Board", false);
        

    }

    /// <summary>
    /// The sound setting is checked before the delay, so a change during the wait does not stop the
    /// clip. When sound is off nothing plays. The clip always goes to the parent's AudioSource.
    /// </summary>
    IEnumerator PlaySound(AudioClip _clip,float _delay=0)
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
    /// <summary>
    /// The code here compares these values only for equality, so their numbers play no part.
    /// </summary>
    enum TRANSITION_STATE
    {
        sketboard = 0,
        ShowBoard = 3,
        jumpFly = 2
    }
}
