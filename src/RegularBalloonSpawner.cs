/*
 * Spawns one balloon prefab at random preset points inside this transform, gives each balloon one
 * of ten sprites, and floats it upward while it sways. The BalloonModeSpeed value read from
 * MultiUserController sets both the gap between spawns and the rise duration. A higher setting
 * gives shorter gaps and faster rises. Start runs the endless spawn loop and schedules lion and
 * rabbit animations every 20 s after a 15 s wait. When sound is enabled, PlayClip plays a default
 * clip and then, 0.1 s later, the next clip from a looping list.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RegularBalloonSpawner : MonoBehaviour
{
    public static RegularBalloonSpawner Instance;

    int RandomSpawnPoint;
    int SpineCharacterCount;
    int lionTransitionCount, rabbitTransitionCount;

    float SpawnminDelay = 1f;
    /// <summary>
    /// minSpeed and maxSpeed are tween durations in seconds for the rise, not speeds, so larger
    /// values mean slower balloons.
    /// </summary>
    float minSpeed = 10f;

    float SpawnmaxDelay = 2f;
    float maxSpeed = 15f;

    int PreviousSpawnPoint;

    [SerializeField] Vector3[] spawnPoints;

    [SerializeField] Sprite[] arrayOfRegularSprites;

    [SerializeField] Transform RegularBalloon;
    [SerializeField] AudioSource audioSource;
    [SerializeField] AudioClip DefaultSound;

    [SerializeField] AudioClip[] lstAudioToPlay;
    int SoundCount;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    private void OnEnable()
    {
        CheckForSpeed();
    }

    void CheckForSpeed()
    {
        int userSpeed = Singleton<MultiUserController>.Instance.GetCurrentChildValueInt("BalloonModeSpeed");

        if (userSpeed == 3)//Fast
        {
            // At the fast setting, balloons spawn every 0.5 to 0.7 s and rise in 9 to 11 s. The
            // medium and slow settings below use longer gaps and longer rise times.
            SpawnminDelay = 0.5f;
            SpawnmaxDelay = 0.7f;

            minSpeed = 9;
            maxSpeed = 11;
        }
        else if (userSpeed == 2)//Medium
        {
            SpawnminDelay = 1f;
            SpawnmaxDelay = 1.5f;

            minSpeed = 15;
            maxSpeed = 18;
        }
        else if (userSpeed == 1)//Slow
        {
            SpawnminDelay = 1.8f;
            SpawnmaxDelay = 2.1f;

            minSpeed = 28;
            maxSpeed = 30;
        }
    }

    IEnumerator Start()
    {
        int RandomRegularNum = 0;
        float delay = 0;

        // The integer Range excludes 10, so indexes run from 0 to 9 and arrayOfRegularSprites
        // needs ten entries.
        RandomRegularNum = Random.Range(0, 10);
        RandomSpawnPoint = Random.Range(0, spawnPoints.Length);
        PreviousSpawnPoint = RandomSpawnPoint;
        SpawnRandomRegular(RandomRegularNum);
        GamePlayUI.Instance.EnableCloseButton();
        InvokeRepeating("spineTransition", 15f, 20f);

        while (true)
        {
            RandomRegularNum = Random.Range(0, 10);
            RandomSpawnPoint = Random.Range(0, spawnPoints.Length);
            // This keeps consecutive balloons on different points, so it needs at least two spawn
            // points.
            while (RandomSpawnPoint == PreviousSpawnPoint)
            {
                RandomSpawnPoint = Random.Range(0, spawnPoints.Length);
            }
            PreviousSpawnPoint = RandomSpawnPoint;
            delay = Random.Range(SpawnminDelay, SpawnmaxDelay);
            yield return new WaitForSeconds(delay);
            SpawnRandomRegular(RandomRegularNum);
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
        // The counter wraps before the switch, so the steps cycle 0 to 3.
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

    void SpawnRandomRegular(int RandomBalloonNum)
    {
        Transform spawnedRegularBalloon = Instantiate(RegularBalloon);
        if (spawnedRegularBalloon != null)
        {
            spawnedRegularBalloon.SetParent(transform);
            spawnedRegularBalloon.localScale = Vector3.one;
            // spawnPoints are local positions relative to this transform, which is why they are
            // applied after SetParent.
            spawnedRegularBalloon.localPosition = spawnPoints[RandomSpawnPoint];
            spawnedRegularBalloon.name = spawnedRegularBalloon.name.Replace("(Clone)", string.Empty);

            spawnedRegularBalloon.Find("Image").GetComponent<Image>().sprite = arrayOfRegularSprites[RandomBalloonNum];
            spawnedRegularBalloon.GetComponent<RectTransform>().sizeDelta = spawnedRegularBalloon.transform.Find("Image").GetComponent<RectTransform>().sizeDelta;
            // particleNumber receives the chosen sprite's asset name, so BalloonExplosion gets
            // whatever that name holds.
            spawnedRegularBalloon.GetComponent<BalloonExplosion>().particleNumber = arrayOfRegularSprites[RandomBalloonNum].name;

            StartAnimation(spawnedRegularBalloon);
        }
    }

    void StartAnimation(Transform spawnedRegularBalloon)
    {
        // The balloon moves to local Y 1200 over a random duration between minSpeed and maxSpeed.
        // Once the move starts, an endless yoyo rotation to -5 degrees on Z sways it, with each
        // swing lasting 0.5 to 1 s.
        spawnedRegularBalloon.DOLocalMoveY(1200f, UnityEngine.Random.Range(minSpeed, maxSpeed), false).OnStart(() =>
        {
            spawnedRegularBalloon.DORotate(new Vector3(0f, 0f, -5f), Random.Range(0.5f, 1f), RotateMode.Fast).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        });
    }

    public void PlayClip()
    {
        if (Singleton<AudioManager>.Instance.isSoundEnabled)
        {
            audioSource.PlayOneShot(DefaultSound);
            StartCoroutine(playSound(0.1f));
        }
    }

    IEnumerator playSound(float delay = 0)
    {
        // This takes the current clip, then advances SoundCount and wraps it to 0 at the end of
        // the list. With three clips the order is 0, 1, 2, 0.
        AudioClip Clip = lstAudioToPlay[SoundCount];
        SoundCount++;

        if (lstAudioToPlay.Length <= SoundCount)
        {
            SoundCount = 0;
        }
        audioSource.clip = null;
        // The wait lets DefaultSound from PlayClip start first. PlayOneShot then plays the clip
        // passed to it, regardless of audioSource.clip.
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        audioSource.clip = Clip;
        audioSource.PlayOneShot(Clip);
    }
}
