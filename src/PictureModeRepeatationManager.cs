/*
 * Runs the sequence shown for each item in picture and video modes. On some items the lion on
 * LeftSideObject plays a routine one step at a time, and each step's completion callback asks for
 * the next step. On the other items a coroutine speaks the item's name and voice clips and then
 * asks GamePlayUI to move on. onPlayButtonStartSpineAnimation must run first to set the counters;
 * onNextButtonStartSpineAnimation and the previous and next buttons then drive later items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Spine;
using Spine.Unity;
using UnityEngine.Events;

public class PictureModeRepeatationManager : MonoBehaviour
{
    public static PictureModeRepeatationManager Instance;

	[SerializeField] private bool					isVideoMode				= false;
	public	 GameObject								LeftSideObject			= null;

	#region Reference Variables
	private AudioSource								thisAudioSource			= null;
	#endregion

	/// <summary>
	/// currentRepeatationOptionNumber counts items since the last lion routine; CurrentOperationId
	/// is the step index inside the current routine.
	/// </summary>
	private int										currentRepeatationType							= 1;
	private int										currentRepeatationOptionNumber					= 1;
	private int										CurrentOperationId								= 1;

	/// <summary>
	/// LionAnimationCount is the item count at which the next lion routine starts;
	/// LionAnimationRepeatationType picks which of the four routines it is.
	/// </summary>
	private int										LionAnimationCount								= 0;
	private int										LionAnimationRepeatationType					= 0;
	private bool									isLionAnimation									= false;

	public static readonly string[] arryVowel = new string[] { "a", "e", "i", "o", "u", "A", "E", "I", "O", "U" };

    void Awake ()
	{
        if (Instance == null)
        {
            Instance = this;
		}
		thisAudioSource = GetComponent<AudioSource> ();
	}


    #region MainMethods
    public void onPlayButtonStartSpineAnimation()
    {
        currentRepeatationType = MultiUserController.Instance.GetCurrentChildValueInt("RepeatationNumber");
        currentRepeatationOptionNumber = 1;

		// Setting this to 1 while the option number is also 1 makes the first item after Play
		// always get a lion routine.
		LionAnimationCount = 1;
		LionAnimationRepeatationType = 0;
		startNormalAnimation();
    }

    public void onNextButtonStartSpineAnimation()
    {
	    GamePlayUI.Instance.isTvAnimationOver = false;
	    currentRepeatationOptionNumber++;
        startNormalAnimation();
    }

    private void startNormalAnimation()
    {
		CurrentOperationId = 0;
		isLionAnimation = false;

		// Example: after Play, 1 == 1 starts routine type 1, resets the option number to 0 and
		// draws 3 or 4 (the int upper bound of Random.Range is excluded). Later Next presses raise
		// the option number until it equals that draw, and then type 2 starts. The type cycles 1,
		// 2, 3, 4, 1.
		if (currentRepeatationOptionNumber == LionAnimationCount)
		{
			isLionAnimation = true;
			LionAnimationCount = UnityEngine.Random.Range(3,5);
			LionAnimationRepeatationType++;
			if (LionAnimationRepeatationType > 4)
			{
				LionAnimationRepeatationType = 1;
			}
			currentRepeatationOptionNumber = 0;
		}

		// These checks only clear the flag after the counters have advanced, so the routine cycle
		// still moves on even when no lion is shown.
		if (isVideoMode)
		{
			isLionAnimation = false;
		}
		if (!AudioManager.Instance.isSoundEnabled)
			{
				isLionAnimation = false;
				LeftSideObject.gameObject.SetActive(false);
			}
			if (GameUIController.Instance.isAPKforSoundTesting)
			{
				isLionAnimation = false;
				LeftSideObject.gameObject.SetActive(false);
			}
		CalledNextAnimation(CurrentOperationId);
	}

	private void CalledNextAnimation(int displayObjectIndex)
	{
		// Each routine maps step indices to animation names and ends at the index where the name
		// is empty. That end index is 4 for types 1 and 3 and 5 for types 2 and 4, which is why
		// tvAnimationIndex changes. At that index no animation is sent, and in picture mode the
		// move to the next item is started instead.
		if(isLionAnimation)
		{
			string currentAni = string.Empty;
			int tvAnimationIndex = 4;
			if(LionAnimationRepeatationType == 1)
			{
				currentAni = RepetationOneLion(displayObjectIndex);
			}
			else if(LionAnimationRepeatationType == 2)
			{
				tvAnimationIndex = 5;
				currentAni = RepetationTwoLion(displayObjectIndex);
			}
			else if(LionAnimationRepeatationType == 3)
			{
				currentAni = RepetationThreeLion(displayObjectIndex);
			}
			else if(LionAnimationRepeatationType == 4)
			{
				tvAnimationIndex = 5;
				currentAni = RepetationFourLion(displayObjectIndex);
			}

			if((!isVideoMode) && (displayObjectIndex == tvAnimationIndex))
			{
				StartCoroutine(startTVAnim(1f));
			}

			if(currentAni != string.Empty)
			{
				// The step is sent as "type;index", for example "2;3", before the animation name.
				string text = LionAnimationRepeatationType+";"+(displayObjectIndex);
				LeftSideObject.SendMessage("ValueInEveryAnimationForLion",text);
				
				LeftSideObject.SendMessage("SpineAnimation",currentAni.Trim());
			}

		}
		else
		{	
			// The coroutine is started by name so that StopCoroutine("AnimationWithSounds") in
			// CommonChangesForSounds can stop it.
			StartCoroutine("AnimationWithSounds");
		}
	}
    /// <summary>
    /// Steps that are not listed, such as 2 here or any index past the end, fall back to "Idle".
    /// </summary>
    private string RepetationOneLion(int displayObjectIndex)
    {
		string animationName = "Idle";
		switch (displayObjectIndex)
		{
			case 0:
				animationName = "Side_Step";
				break;
			case 1:
				animationName = "Pointing_SS_R";
				break;
			case 3:
				animationName = "Side_Step_R";
				break;
			case 4:
				animationName = string.Empty;
				break;
		}
		return animationName;
	}

	private string RepetationTwoLion(int displayObjectIndex)
    {
		string animationName = "Idle";
		switch (displayObjectIndex)
		{
			case 0:
				animationName = "Side_Step";
				break;
			case 1:
				animationName = "Thinking";
				break;
			case 2:
				animationName = "Pointing_SS_R_2";
				break;
			case 4:
				animationName = "Side_Step_R";
				break;
			case 5:
				animationName = string.Empty;
				break;
		}
		return animationName;
	}

	private string RepetationThreeLion(int displayObjectIndex)
    {
		string animationName = "Idle";
		switch (displayObjectIndex)
		{
			case 0:
				animationName = "Side_Step";
				break;
			case 1:
				animationName = "Pointing_SS_R_2";
				break;
			case 3:
				animationName = "Side_Step_R";
				break;
			case 4:
				animationName = string.Empty;
				break;
		}
		return animationName;
	}

	private string RepetationFourLion(int displayObjectIndex)
    {
		string animationName = "Idle";
		switch (displayObjectIndex)
		{
			case 0:
				animationName = "Side_Step";
				break;
			case 1:
				animationName = "Thinking";
				break;
			case 2:
				animationName = "Pointing_SS_R";
				break;
			case 4:
				animationName = "Side_Step_R";
				break;
			case 5:
				animationName = string.Empty;
				break;
		}
		return animationName;
	}

	/// <summary>
	/// Example: with a 1.2 s name clip and a 2 s voice clip, this waits 1 + 1.7 + 2.5 s, plus 2 s
	/// more unless currentRepeatationType is 1, because the loop only runs once with i = 0. A
	/// missing name clip waits 7 s instead, and a missing voice clip waits 1.5 s.
	/// </summary>
	IEnumerator AnimationWithSounds()
    {
		yield return new WaitForSeconds(1f);

		for (int i = 0; i < 1; i++)
		{
			AudioClip ObjectNameVoice = PhotoAssetBundleManager.Instance.getAudioFromDownloadAsset(GamePlayUI.Instance.currentScreenItem, GamePlayUI.Instance.currentScreenBundle);
			if(ObjectNameVoice != null)
			{
				StartCoroutine(playSound(ObjectNameVoice));

				AudioClip ObjectVoice = PhotoAssetBundleManager.Instance.getAudioVoiceFromDownloadAsset(GamePlayUI.Instance.currentScreenItem+"_Voice", GamePlayUI.Instance.currentScreenBundle);
				yield return new WaitForSeconds(ObjectNameVoice.length + 0.5f);
				if (ObjectVoice != null)
				{
					StartCoroutine(playSound(ObjectVoice));
					yield return new WaitForSeconds(ObjectVoice.length + 0.5f);
				}
				else
				{
					yield return new WaitForSeconds(1.5f);
				}
			}
			else
			{
				yield return new WaitForSeconds(7f);
			}

			if(currentRepeatationType - 1 != i)
			{
				yield return new WaitForSeconds(2f);
			}
		}
		
		// The move to the next item is not started here in video mode or in the sound-testing
		// build.
		if((!GameUIController.Instance.isAPKforSoundTesting)
			&&(!isVideoMode))
		{
			StartCoroutine(startTVAnim(1f));
		}
	}

    public void StartNextVideoAnimation()
    {
		StartCoroutine(startTVAnim(1f));
	}

    /// <summary>
    /// Both arguments are ignored; each completed lion step only raises the step index and plays
    /// the next one.
    /// </summary>
    public void SpineAnimationCompletedEvent(string ObjectName, string SpineAnimationName)
    {
        CurrentOperationId++;
        CalledNextAnimation(CurrentOperationId);
    }

    IEnumerator playSound(AudioClip Clip, float delay = 0)
    {
        // When sound is off nothing plays, but the caller's waits still use each clip's length.
        if(AudioManager.Instance.isSoundEnabled)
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
	}
	/// <summary>
	/// Video mode moves on right away. Picture mode waits for the delay, moves on, and then waits 1
	/// s more before setting isTvAnimationOver, which onNextButtonStartSpineAnimation clears again.
	/// </summary>
	IEnumerator startTVAnim(float delay = 1)
	{
		if(isVideoMode)
		{
			GamePlayUI.Instance.PictureOrVideoModeNextButton();
			GamePlayUI.Instance.isTvAnimationOver = true;
		}
		else
		{
		yield return new WaitForSeconds(delay);
        GamePlayUI.Instance.PictureOrVideoModeNextButton();
		yield return new WaitForSeconds(1);
		GamePlayUI.Instance.isTvAnimationOver = true;
		}
        yield return null;
	}
	public void onNextButtonPressed(Transform thisTransform)
	{
		// Input is blocked for 1 s so that repeated taps do not change the index several times;
		// the index is not range-checked here.
		if(InputController.canInput)
		{
			InputController.Instance.DisableInputForDelay(1f);
			CommonAnimationController.Instance.Object_Scale_Animation(thisTransform, 0);

			GameUIController.Instance.CurrentIndexForSounds++;
			CommonChangesForSounds();
		}
	}
	public void onPrevoiusButtonPressed(Transform thisTransform)
	{
		if(InputController.canInput)
		{
			InputController.Instance.DisableInputForDelay(1f);
			CommonAnimationController.Instance.Object_Scale_Animation(thisTransform, 0);

			GameUIController.Instance.CurrentIndexForSounds--;
			CommonChangesForSounds();
		}
	}
	/// <summary>
	/// Stops the pending speech sequence and any audio that is playing before the move to the next
	/// item, so the old item's clips do not overlap it.
	/// </summary>
	private void CommonChangesForSounds()
	{
		StopCoroutine ("AnimationWithSounds");
		thisAudioSource.Stop();
		StartCoroutine(startTVAnim(1f));
	}
    #endregion
    
}
