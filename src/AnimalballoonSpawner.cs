/*
 * Spawns animal balloons from random spawn points at randomised intervals and floats each one up
 * with a swaying tween, while a timer alternates scripted animations between two spine characters.
 * Spawn interval and rise duration come from the user's stored speed level, which is read each
 * time the component is enabled. Start runs as an endless coroutine: it picks the next animal and
 * a spawn point different from the last one, waits, then instantiates the prefab. Balloons call
 * back through the static Instance to play a pop sound, which alternates between two clips.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class AnimalballoonSpawner : MonoBehaviour
{
	/// <summary>
	/// Only the first instance to wake is stored here; later ones leave it unchanged.
	/// </summary>
	public static AnimalballoonSpawner Instance;

	private int RandomSpawnPoint;

	private int SpineCharacterCount;

	private int lionTransitionCount;

	private int rabbitTransitionCount;

	private int PreviousSpawnPoint;

	[SerializeField]
	private Vector3[] spawnPoints;

	[SerializeField]
	private Sprite[] lstOfAnimalSprites;

	[SerializeField]
	private Transform AnimalBalloon;

	[SerializeField]
	private AudioClip audioSource_1;

	[SerializeField]
	private AudioClip audioSource_2;

	private bool isCallFirstAudioSource;

	private AudioSource thisAudioSource;

	/// <summary>
	/// These defaults are used when the stored speed level is not 1, 2 or 3.
	/// </summary>
	private float SpawnminDelay = 1f;

	private float minSpeed = 10f;

	private float SpawnmaxDelay = 2f;

	private float maxSpeed = 15f;

	private void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
	}

	private void OnEnable()
	{
		thisAudioSource = GetComponent<AudioSource>();
		CheckForSpeed();
	}

	/// <summary>
	/// Level 3 is fastest: balloons appear every 0.5–0.7 s and take 9–11 s to rise. Level 1 spawns
	/// every 1.8–2.1 s with a 28–30 s rise.
	/// </summary>
	private void CheckForSpeed()
	{
		int userSpeed = Singleton<MultiUserController>.Instance.GetCurrentChildValueInt("BalloonModeSpeed");
		if (userSpeed == 3)
		{
			SpawnminDelay = 0.5f;
			SpawnmaxDelay = 0.7f;
			minSpeed = 9f;
			maxSpeed = 11f;
		}
		else if (userSpeed == 2)
		{
			SpawnminDelay = 1f;
			SpawnmaxDelay = 1.5f;
			minSpeed = 15f;
			maxSpeed = 18f;
		}
		else if (userSpeed == 1)
		{
			SpawnminDelay = 1.8f;
			SpawnmaxDelay = 2.1f;
			minSpeed = 28f;
			maxSpeed = 30f;
		}
	}

	private IEnumerator Start()
	{
		int RandomAnimalNum = 0;
		float delay = 0f;
		// The first balloon uses indices 0–9 while the loop uses 0–10, so lstOfAnimalSprites needs
		// at least 11 entries.
		RandomAnimalNum = UnityEngine.Random.Range(0, 10);
		RandomSpawnPoint = UnityEngine.Random.Range(0, spawnPoints.Length);
		PreviousSpawnPoint = RandomSpawnPoint;
		SpawnRandomAnimal(RandomAnimalNum);
		GamePlayUI.Instance.EnableCloseButton();
		// The first animation runs at 15 s and then every 20 s. Because calls alternate
		// characters, each character animates every 40 s.
		InvokeRepeating("spineTransition", 15f, 20f);
		while (true)
		{
			RandomAnimalNum = UnityEngine.Random.Range(0, 11);
			RandomSpawnPoint = UnityEngine.Random.Range(0, spawnPoints.Length);
			// Rerolls until the point differs from the previous one, which requires at least two
			// spawn points to terminate.
			while (RandomSpawnPoint == PreviousSpawnPoint)
			{
				RandomSpawnPoint = UnityEngine.Random.Range(0, spawnPoints.Length);
			}
			PreviousSpawnPoint = RandomSpawnPoint;
			// The next choice is made before the wait, so the delay is the time between
			// consecutive spawns.
			delay = UnityEngine.Random.Range(SpawnminDelay, SpawnmaxDelay);
			yield return new WaitForSeconds(delay);
			SpawnRandomAnimal(RandomAnimalNum);
		}
	}

	private void spineTransition()
	{
		// Even counts run the lion and odd counts the rabbit.
		if (SpineCharacterCount % 2 == 0)
		{
			lionTransistion();
		}
		else
		{
			rabbitTransistion();
		}
		SpineCharacterCount++;
	}

	private void lionTransistion()
	{
		// The counter cycles 0 to 3 and wraps, so the four lion animations play in a fixed order.
		if (lionTransitionCount == 4)
		{
			lionTransitionCount = 0;
		}
		switch (lionTransitionCount)
		{
		case 0:
			lionSpineForBalloonModeGameplay.Instance.LionJumpAnimation();
			break;
		case 1:
			StartCoroutine(lionSpineForBalloonModeGameplay.Instance.lionJumpTowardsRightSide());
			break;
		case 2:
			lionSpineForBalloonModeGameplay.Instance.lionGoodJob();
			break;
		case 3:
			lionSpineForBalloonModeGameplay.Instance.LionSketboardLoop();
			break;
		}
		lionTransitionCount++;
	}

	private void rabbitTransistion()
	{
		// Same four-step cycle as the lion, in the rabbit's own order.
		if (rabbitTransitionCount >= 4)
		{
			rabbitTransitionCount = 0;
		}
		switch (rabbitTransitionCount)
		{
		case 0:
			rabbitSpineForBalloonModeGameplay.Instance.rabbitSketboardLoop();
			break;
		case 1:
			rabbitSpineForBalloonModeGameplay.Instance.rabbitJumpAnimation();
			break;
		case 2:
			StartCoroutine(rabbitSpineForBalloonModeGameplay.Instance.rabbitJumpTowardsLeftSide());
			break;
		case 3:
			rabbitSpineForBalloonModeGameplay.Instance.rabbitWellDone();
			break;
		}
		rabbitTransitionCount++;
	}

	private void SpawnRandomAnimal(int RandomBalloonNum)
	{
		Transform spawnedAnimalBalloon = UnityEngine.Object.Instantiate(AnimalBalloon);
		if (spawnedAnimalBalloon != null)
		{
			spawnedAnimalBalloon.SetParent(base.transform);
			spawnedAnimalBalloon.localScale = Vector3.one;
			spawnedAnimalBalloon.localPosition = spawnPoints[RandomSpawnPoint];
			// Strips the Unity "(Clone)" suffix from the instance name.
			spawnedAnimalBalloon.name = spawnedAnimalBalloon.name.Replace("(Clone)", string.Empty);
			GameObject image = spawnedAnimalBalloon.Find("Image").gameObject;
			image.GetComponent<UnityEngine.UI.Image>().sprite = lstOfAnimalSprites[RandomBalloonNum];
			// The sprite's asset name becomes the key AnimalBalloonExplosion uses to choose its
			// burst colour.
			spawnedAnimalBalloon.GetComponent<AnimalBalloonExplosion>().particleNumber = lstOfAnimalSprites[RandomBalloonNum].name;
			// Matches the balloon's rect to its image so the pointer-enter area covers the sprite.
			spawnedAnimalBalloon.GetComponent<RectTransform>().sizeDelta = image.GetComponent<RectTransform>().sizeDelta;
			StartAnimation(spawnedAnimalBalloon);
		}
	}

	private void StartAnimation(Transform spawnedAnimalBalloon)
	{
		// Rises to local y 1200 over a random duration between minSpeed and maxSpeed seconds. Once
		// the rise starts, an endless yoyo rotation to −5° adds the sway.
		spawnedAnimalBalloon.DOLocalMoveY(1200f, UnityEngine.Random.Range(minSpeed, maxSpeed)).OnStart(delegate
		{
			spawnedAnimalBalloon.DORotate(new Vector3(0f, 0f, -5f), UnityEngine.Random.Range(0.5f, 1f)).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
		});
	}

	public void PlayClip()
	{
		if (Singleton<AudioManager>.Instance.isSoundEnabled)
		{
			// The flag starts false, so the first pop plays audioSource_1 and later pops alternate
			// between the two clips.
			if (isCallFirstAudioSource)
			{
				isCallFirstAudioSource = false;
				thisAudioSource.clip = audioSource_2;
				thisAudioSource.PlayOneShot(audioSource_2);
			}
			else
			{
				isCallFirstAudioSource = true;
				thisAudioSource.clip = audioSource_1;
				thisAudioSource.PlayOneShot(audioSource_1);
			}
		}
	}
}
