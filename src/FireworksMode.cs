/*
 * Spawns firework particle effects at touch positions and, when no touch is active, at random
 * screen positions on a repeating timer. Each firework picks a prefab through an animation curve,
 * gets a random scale, plays the next clip in a rotating list and may vibrate the device. Touch
 * handling in Update cancels the automatic timer on contact and restarts it when a touch ends. A
 * set of flags throttles spawns, overlapping sounds and vibrations while a finger is held or
 * moving, and the screen is kept awake while this runs.
 */
using System;
using System.Collections;
using UnityEngine;

public class FireworksMode : MonoBehaviour
{
	[SerializeField]
	private GameObject[] particleArray;

	[SerializeField]
	private AudioClip[] lstAudioToPlay;

	public AnimationCurve RandomVar_Curve;

	private GameObject ParticleObj;

	private AudioSource thisAudioSource;

	private int currentTouchCount = 1;

	private int isTouchMove;

	private int isTouchStationary;

	private bool isRandomPlay = true;

	private bool isBegan = true;

	private int SoundCount;

	private bool isMoveCalled;

	private bool isPlaySound = true;

	private bool isFireworkVibration = true;

	private Vector3 currPos;

	private bool isVibrateCall;

	private int EditorMouseClickCounter;

	private void Start()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		// Vibration is on when the stored value is 0 and off for any other value.
		isFireworkVibration = Singleton<MultiUserController>.Instance.GetCurrentChildValueInt("isFireworkVibration") == 0;
		thisAudioSource = GetComponent<AudioSource>();
		GamePlayUI.Instance.EnableCloseButton();
		callAutoFireWorks();
	}

	private void OnDisable()
	{
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
	}

	private void callAutoFireWorks()
	{
		// The first automatic firework comes after 2.5 s, then one every 0.75 s.
		InvokeRepeating("RandomPlay_FireWorks", 2.5f, 0.75f);
	}

	private void Update()
	{
		MobileInputSystem();
	}

	private void RandomPlay_FireWorks()
	{
		if (isRandomPlay)
		{
			isVibrateCall = true;
			// Keeps random fireworks 100 px from the left, right and bottom edges and 70 px from
			// the top.
			float x = UnityEngine.Random.Range(100, Screen.width - 100);
			float y = UnityEngine.Random.Range(100, Screen.height - 70);
			MobileParticleCreation(new Vector2(x, y), false);
		}
	}

	private float CurveWeightedRandom(AnimationCurve curve)
	{
		// Feeds a uniform 0–1 value through the curve, so the curve's shape sets how often each
		// output value, and hence each prefab index, comes up.
		return curve.Evaluate(UnityEngine.Random.value);
	}

	private void HandleParticle()
	{
		// Runs 0.2 s after a touch begins; until then, move and stationary events cannot spawn
		// fireworks.
		isBegan = true;
	}

	private void MobileInputSystem()
	{
		// Reset every frame so vibration scaling sees at least 1 even with no touches.
		currentTouchCount = 1;
		if (Input.touchCount > 0 && !GamePlayClose.isClosePressed)
		{
			currentTouchCount = Input.touchCount;
			foreach (Touch touch in Input.touches)
			{
				switch (touch.phase)
				{
				case TouchPhase.Began:
					isBegan = false;
					isMoveCalled = false;
					isVibrateCall = true;
					Invoke("HandleParticle", 0.2f);
					MobileParticleCreation(touch.position);
					break;
				case TouchPhase.Moved:
					// The counter is shared by all touches. The first spawn comes on the third
					// Moved event, then on every second one after the reset.
					if (isTouchMove >= 2 && isBegan)
					{
						isMoveCalled = true;
						MobileParticleCreation(touch.position);
						isTouchMove = 0;
					}
					isTouchMove++;
					break;
				case TouchPhase.Stationary:
					// With the same counting, a held finger spawns on its sixth stationary event
					// and on every fifth one afterwards.
					if (isTouchStationary >= 5 && isBegan)
					{
						isMoveCalled = true;
						MobileParticleCreation(touch.position);
						isTouchStationary = 0;
					}
					isTouchStationary++;
					break;
				}
				// Any ending touch re-arms automatic fireworks, which resume after the 2.5 s
				// initial delay.
				if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
				{
					if (IsInvoking("RandomPlay_FireWorks"))
					{
						CancelInvoke("RandomPlay_FireWorks");
					}
					isRandomPlay = true;
					isMoveCalled = false;
					isVibrateCall = true;
					callAutoFireWorks();
				}
			}
		}
	}

	private void MobileParticleCreation(Vector2 _position, bool isStopInvoke = true)
	{
		// Rounds the curve output to an index, and values above 39 become 38. particleArray must
		// cover every index the curve can yield.
		int particleIndex = Mathf.RoundToInt(CurveWeightedRandom(RandomVar_Curve));
		if (particleIndex > 39)
		{
			particleIndex = 38;
		}
		ParticleObj = UnityEngine.Object.Instantiate(particleArray[particleIndex], _position, base.transform.rotation, base.transform);
		// Automatic fireworks pass false so they don't cancel their own timer.
		if (isStopInvoke)
		{
			isRandomPlay = false;
			if (IsInvoking("RandomPlay_FireWorks"))
			{
				CancelInvoke("RandomPlay_FireWorks");
			}
		}
		// The prefab is created at the raw screen position, then moved to the world point under it
		// at z −6.
		currPos = Camera.main.ScreenToWorldPoint(_position);
		ParticleObj.transform.position = new Vector3(currPos.x, currPos.y, -6f);
		float scale = UnityEngine.Random.Range(1.01f, 2.01f);
		ParticleObj.transform.localScale = new Vector3(scale, scale, scale);
		if (Singleton<AudioManager>.Instance.isSoundEnabled)
		{
			StartCoroutine(playSound(lstAudioToPlay[SoundCount]));
		}
		if (isFireworkVibration)
		{
			StartCoroutine(vibrateFunction());
		}
		// Clips are used round-robin, wrapping to 0 after the last one.
		SoundCount++;
		if (lstAudioToPlay.Length <= SoundCount)
		{
			SoundCount = 0;
		}
	}

	private void EditorInputSystem()
	{
		if (Input.GetMouseButton(0) && !GamePlayClose.isClosePressed)
		{
			if (EditorMouseClickCounter > 10)
			{
				MobileParticleCreation(Input.mousePosition);
				EditorMouseClickCounter = 0;
			}
			EditorMouseClickCounter++;
		}
	}

	private IEnumerator playSound(AudioClip Clip, float delay = 0f)
	{
		if (Singleton<AudioManager>.Instance.isSoundEnabled)
		{
			thisAudioSource.clip = null;
			if (delay > 0f)
			{
				yield return new WaitForSeconds(delay);
			}
			// A firework from a drag or hold blocks further clips until its own clip ends. Taps
			// and automatic fireworks don't set the block.
			if (isPlaySound)
			{
				if (isMoveCalled)
				{
					isPlaySound = false;
				}
				thisAudioSource.clip = Clip;
				thisAudioSource.PlayOneShot(Clip);
				yield return new WaitForSeconds(thisAudioSource.clip.length);
				isPlaySound = true;
			}
		}
	}

	private IEnumerator vibrateFunction()
	{
		long vibrateTime = 25L;
		float vibrateWaitTime = 0.3f;
		if (isVibrateCall)
		{
			if (currentTouchCount > 4)
			{
				currentTouchCount = 5;
			}
			// Example: 3 touches give a 40-unit vibration and a 0.15 s wait. The count is capped
			// at 5, which gives 50 and 0.05 s.
			vibrateWaitTime -= currentTouchCount * 0.05f;
			vibrateTime += currentTouchCount * 5;
			if (currentTouchCount > 0)
			{
				// Blocks further vibrations until the wait ends. Touch begins and automatic
				// fireworks set the flag back to true first, so they still vibrate.
				isVibrateCall = false;
			}
			Singleton<VibationController>.Instance.Vibrate(vibrateTime);
			yield return new WaitForSeconds(vibrateWaitTime);
			isVibrateCall = true;
		}
	}
}
