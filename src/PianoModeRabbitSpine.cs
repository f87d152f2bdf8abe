/*
 * Plays chained Spine animations on a rabbit that sits on a UI RectTransform and moves it sideways
 * with DOTween. A public method starts each sequence: juggling, dance, or skateboard and confetti.
 * The Complete handler registered in Start then picks the next animation from the name of the one
 * that just finished. The repeat counters and the anchored position are shared between the entry
 * methods, the handler and ResetRabbitValue.
 */
using Spine;
using Spine.Unity;
using System.Collections;
using UnityEngine;
using DG.Tweening;
public class PianoModeRabbitSpine : MonoBehaviour
{
	/// <summary>
	/// Only the first instance to run Awake is stored here; later instances leave it unchanged.
	/// </summary>
	public static PianoModeRabbitSpine Instance;
	#region Reference Variables
	[SerializeField] private SkeletonAnimation	RabbitSpineSkeletonGraphics = null;
	private RectTransform						RabbitRectTransform					= null;
	#endregion
	
	#region Local Variables
	private float	RabbitPosition = 600;
	private int		loopCountjuggling			= 0;
	private int		DanceLoopCount				= 0;
	private bool	SketboardLoop				= false;
	#endregion

	private void Awake ()
	{
		if (Instance == null)
		{
			Instance = this;
		}
	}

	void Start ()
	{
		RabbitRectTransform								= GetComponent<RectTransform>();
		// Every finished animation on the skeleton's state comes through this handler, which is
		// what links each step to the next; OnDestroy removes it again.
		RabbitSpineSkeletonGraphics.state.Complete	   += RabbitSpineSkeletonCompleteState;
	}
	private void OnDestroy()
	{
		RabbitSpineSkeletonGraphics.state.Complete	   -= RabbitSpineSkeletonCompleteState;
	}
	private void RabbitSpineSkeletonCompleteState (Spine.TrackEntry trackEntry)
	{
		string animationName = trackEntry.animation.name.ToString ();

		if (animationName == "Juggling")
		{
			// The first play comes from CallRabbitJuggling, so with the count starting at 0 the
			// animation plays 8 times and then stops on its last frame; the count goes back to 0
			// only in ResetRabbitValue.
			if (loopCountjuggling < 7)
			{
				RabbitSpineSkeletonGraphics.state.ClearTracks ();
				RabbitSpineSkeletonGraphics.state.SetAnimation (0, "Juggling", false);
				loopCountjuggling++;
			}
		}
		else if (animationName == "Dance_Step_1")
		{
			RabbitSpineSkeletonGraphics.state.ClearTracks ();
			RabbitSpineSkeletonGraphics.state.SetAnimation (0, "Dance_Step_2", false);
		}
		else if (animationName == "Dance_Step_2")
		{
			// Step 2 plays once after step 1 and then 23 more times, 24 plays in all, before the
			// counter is cleared for the next dance and step 3 runs.
			if (DanceLoopCount < 23)
			{
				RabbitSpineSkeletonGraphics.state.ClearTracks ();
				RabbitSpineSkeletonGraphics.state.SetAnimation (0, "Dance_Step_2", false);
				DanceLoopCount++;
			}
			else
			{
				DanceLoopCount = 0;
				RabbitSpineSkeletonGraphics.state.ClearTracks ();
				RabbitSpineSkeletonGraphics.state.SetAnimation (0, "Dance_Step_3", false);
			}
		}
		else if (animationName == "Dance_Step_3")
		{
			StartCoroutine (RabbitReverseGoAnimation ());
		}
		else if (animationName == "Skateboard_Loop")
		{
			RabbitSpineSkeletonGraphics.state.ClearTracks ();
			RabbitSpineSkeletonGraphics.state.SetAnimation (0, "Throw_Confetti", false);
		}
		else if (animationName == "Throw_Confetti")
		{
			RabbitSpineSkeletonGraphics.state.ClearTracks ();
			RabbitSpineSkeletonGraphics.state.SetAnimation (0, "Throw_Confetti_Loop",false);

			// The rabbit slides to x -800 over 2.5 s while the confetti loop plays, then its
			// tracks are cleared and it is put back at the start.
			RabbitRectTransform.DOAnchorPosX(-800f,2.5f).SetEase(Ease.Linear).OnComplete(()=> {
				RabbitSpineSkeletonGraphics.state.ClearTracks ();
				ResetRabbitValue ();
			});
		}
	}
	public void ResetRabbitValue ()
	{
		RabbitPosition								= 600;
		loopCountjuggling							= 0;
		// Puts the rabbit back at x 800, y 220, the same start point that RabbitStartDanceLoop
		// uses.
		RabbitRectTransform.anchoredPosition3D	    = new Vector3(800f, 220f, 0f);

	}
	IEnumerator RabbitReverseGoAnimation()
	{
		RabbitSpineSkeletonGraphics.state.ClearTracks ();
		RabbitSpineSkeletonGraphics.state.SetAnimation (0, "Entry_1_R", false);

		// The 0.8 s wait lets Entry_1_R play before the 0.33 s slide back to x 800.
		yield return new WaitForSeconds(0.8f);

		RabbitRectTransform.DOAnchorPosX(800f,0.33f).SetEase(Ease.Linear);
	}
	public void CallRabbitJuggling ()
	{
		RabbitSpineSkeletonGraphics.state.ClearTracks ();
		RabbitSpineSkeletonGraphics.state.SetAnimation (0, "Juggling", false);
		
		// Moves the rabbit from its current x to -800 at an even pace, while the juggling repeats
		// run on the Complete handler.
		RabbitRectTransform.DOAnchorPosX(-800f,8.33f).SetEase(Ease.Linear);
	}
	public void RabbitStartDanceLoop ()
	{
		// Snapping to x 800 first means the 0.3 s move to 150 always starts from the same place.
		RabbitRectTransform.anchoredPosition3D = new Vector3 (800f, 220f, 0f);
		RabbitSpineSkeletonGraphics.state.ClearTracks ();
		RabbitSpineSkeletonGraphics.state.SetAnimation (0, "Dance_Step_1", false);
		RabbitRectTransform.DOAnchorPosX(150f,0.3f);
	}
	public void RabbitConffettiLoop ()
	{
		RabbitSpineSkeletonGraphics.state .ClearTracks ();
		// Starts at x 1200 and reaches 0 after 3.2 s; when Skateboard_Loop finishes, the handler
		// moves on to the confetti and the exit slide.
		RabbitRectTransform.anchoredPosition3D = new Vector3 (1200f, 220f, 0f);
		RabbitSpineSkeletonGraphics.state.SetAnimation (0, "Skateboard_Loop", false);
		RabbitRectTransform.DOAnchorPosX(0,3.2f).SetEase(Ease.Linear);
	}
}
