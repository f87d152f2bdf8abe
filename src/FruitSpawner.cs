/*
 * Spawns fruit prefabs at random preset points inside this transform, with a random delay between
 * spawns set by the BalloonModeSpeed value read from MultiUserController. Start runs as a
 * coroutine. It spawns one fruit at once, enables the close button and schedules spineTransition
 * every 20 s after a 15 s wait. It then loops for the life of the object. spineTransition
 * alternates lion and rabbit animations, and each character cycles through four steps. PlayClip
 * alternates between two splash clips when sound is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FruitSpawner : MonoBehaviour
{
    /// <summary>
    /// Only the first instance to wake sets Instance, and later ones leave it unchanged.
    /// </summary>
    public static FruitSpawner Instance;

    int RandomSpawnPoint;
    int SpineCharacterCount;
    int lionTransitionCount, rabbitTransitionCount;

    float SpawnminDelay = 1f;
    float SpawnmaxDelay = 2f;

    int PreviousSpawnPoint;

    [SerializeField] Vector3[] spawnPoints;

    [SerializeField] Transform[] Fruitobject;

    [SerializeField] AudioSource audioSource;
    [SerializeField] AudioClip[] FruitCutSplash;
    bool isCallFirstAudioSource = false;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    private void OnEnable()
    {
        // OnEnable runs before Start, so the delays are set before the first wait. Any speed other
        // than 1, 2 or 3 keeps the 1 to 2 s defaults.
        CheckForSpeed();
    }

    void CheckForSpeed()
    {
        int userSpeed = Singleton<MultiUserController>.Instance.GetCurrentChildValueInt("BalloonModeSpeed");
        if (userSpeed == 3)
        {
            SpawnminDelay = 1f;
            SpawnmaxDelay = 1.6f;
        }
        else if (userSpeed == 2)
        {
            SpawnminDelay = 1.8f;
            SpawnmaxDelay = 2.3f;
        }
        else if (userSpeed == 1)
        {
            SpawnminDelay = 2.8f;
            SpawnmaxDelay = 3.5f;
        }
    }

    IEnumerator Start()
    {
        int RandomfruitNum = 0;
        float delay = 0;

        // The integer Range excludes 9, so indexes run from 0 to 8 and Fruitobject needs at least
        // nine entries.
        RandomfruitNum = Random.Range(0, 9);
        RandomSpawnPoint = Random.Range(0, spawnPoints.Length);
        PreviousSpawnPoint = RandomSpawnPoint;
        SpawnRandomFood(RandomfruitNum);
        GamePlayUI.Instance.EnableCloseButton();
        InvokeRepeating("spineTransition", 15f, 20f);

        while (true)
        {
            RandomfruitNum = Random.Range(0, 9);
            RandomSpawnPoint = Random.Range(0, spawnPoints.Length);
            // This redraws until the point differs from the previous spawn, so two fruits in a row
            // never use the same point. spawnPoints needs at least two entries.
            while (RandomSpawnPoint == PreviousSpawnPoint)
            {
                RandomSpawnPoint = Random.Range(0, spawnPoints.Length);
            }
            PreviousSpawnPoint = RandomSpawnPoint;
            // The float Range includes both ends. For example, speed 2 gives a wait between 1.8
            // and 2.3 s.
            delay = Random.Range(SpawnminDelay, SpawnmaxDelay);
            yield return new WaitForSeconds(delay);
            SpawnRandomFood(RandomfruitNum);
        }
    }

    void spineTransition()
    {
        // Even calls run a lion step and odd calls a rabbit step, so each character acts every 40
        // s.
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

    void lionTransistion()
    {
        // The counter wraps before the switch, so the steps run 0, 1, 2, 3, 0 and so on.
        if (lionTransitionCount == 4)
        {
            lionTransitionCount = 0;
        }
        switch (lionTransitionCount)
        {
            case 0: lionSpineForBalloonModeGameplay.Instance.LionJumpAnimation(); break;
            case 1: StartCoroutine(lionSpineForBalloonModeGameplay.Instance.lionJumpTowardsRightSide()); break;
            case 2: lionSpineForBalloonModeGameplay.Instance.lionGoodJob(); break;
            case 3: lionSpineForBalloonModeGameplay.Instance.LionSketboardLoop(); break;
            default:
                break;
        }
        lionTransitionCount++;
    }

    void rabbitTransistion()
    {
        if (rabbitTransitionCount == 4)
        {
            rabbitTransitionCount = 0;
        }
        switch (rabbitTransitionCount)
        {
            case 0: rabbitSpineForBalloonModeGameplay.Instance.rabbitSketboardLoop(); break;
            case 1: rabbitSpineForBalloonModeGameplay.Instance.rabbitJumpAnimation(); break;
            case 2: StartCoroutine(rabbitSpineForBalloonModeGameplay.Instance.rabbitJumpTowardsLeftSide()); break;
            case 3: rabbitSpineForBalloonModeGameplay.Instance.rabbitWellDone(); break;
            default:
                break;
        }
        rabbitTransitionCount++;
    }

    void SpawnRandomFood(int RandomfruitNum)
    {
        Transform spawnedFruit = Instantiate(Fruitobject[RandomfruitNum]);
        if (spawnedFruit != null)
        {
            spawnedFruit.SetParent(transform);
            spawnedFruit.localScale = Vector3.one;
            spawnedFruit.localPosition = spawnPoints[RandomSpawnPoint];
            // This strips the (Clone) suffix that Instantiate adds, so the fruit keeps its prefab
            // name.
            spawnedFruit.name = spawnedFruit.name.Replace("(Clone)", string.Empty);
        }
    }

    public void PlayClip()
    {
        if (Singleton<AudioManager>.Instance.isSoundEnabled)
        {
            audioSource.clip = null;
            // The flag starts false and flips on each call, so the first sound plays clip 1, the
            // next clip 0, and so on. PlayOneShot plays the clip passed to it regardless of
            // audioSource.clip.
            if (isCallFirstAudioSource)
            {
                isCallFirstAudioSource = false;
                audioSource.clip = FruitCutSplash[0];
                audioSource.PlayOneShot(FruitCutSplash[0]);
            }
            else
            {
                isCallFirstAudioSource = true;
                audioSource.clip = FruitCutSplash[1];
                audioSource.PlayOneShot(FruitCutSplash[1]);
            }
        }
    }
}
