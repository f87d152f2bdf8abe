/*
 * Spawns smiley balloons at random preset points inside this transform and floats them upward with
 * a sway. The gaps between spawns and the rise durations come from the BalloonModeSpeed value read
 * from MultiUserController. Each spawn picks one of six sprites and maps it to a smiley animation
 * name. It hands that name to the balloon's SmileyballoonExplosion, which calls back into PlayClip
 * when the balloon pops. Start runs the endless spawn loop and schedules character animations
 * every 20 s after a 15 s wait. PlayClip plays a default clip, then a numbered clip 0.2 s later.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SmileyballoonSpawner : MonoBehaviour
{
    /// <summary>
    /// Only the first instance to wake sets Instance, and SmileyballoonExplosion reaches this
    /// spawner through it.
    /// </summary>
    public static SmileyballoonSpawner Instance;

    int RandomSpawnPoint;
    int SpineCharacterCount;
    int lionTransitionCount, rabbitTransitionCount;

    float SpawnminDelay = 1f;
    /// <summary>
    /// minSpeed and maxSpeed are rise durations in seconds, so larger values mean slower balloons.
    /// </summary>
    float minSpeed = 10f;

    float SpawnmaxDelay = 2f;
    float maxSpeed = 15f;

    int PreviousSpawnPoint;
    [SerializeField] Vector3[] spawnPoints;

    [SerializeField] Sprite[] lstOfSmileySprites;
    [SerializeField] Sprite[] lstOfSmileySpritesAnim;

    [SerializeField] Transform SmileyBalloon;
    [SerializeField] AudioSource audioSource;

    [SerializeField] AudioClip DefaultSound;
    [SerializeField] AudioClip[] lstAudioToPlay;

    string ParticleImgName;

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

        // Any value other than 1, 2 or 3 keeps the field defaults of 1 to 2 s gaps and 10 to 15 s
        // rises.
        if (userSpeed == 3)//Fast
        {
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
        int RandomSmileyNum = 0;
        float delay = 0f;

        // The integer Range excludes 6, so indexes 0 to 5 match the six cases in
        // SpawnRandomSmiley, and lstOfSmileySprites needs six entries.
        RandomSmileyNum = Random.Range(0, 6);
        RandomSpawnPoint = Random.Range(0, spawnPoints.Length);
        PreviousSpawnPoint = RandomSpawnPoint;
        SpawnRandomSmiley(RandomSmileyNum);
        GamePlayUI.Instance.EnableCloseButton();
        InvokeRepeating("spineTransition", 15f, 20f);
        while (true)
        {
            RandomSmileyNum = Random.Range(0, 6);
            RandomSpawnPoint = Random.Range(0, spawnPoints.Length);
            // This redraws until the point differs from the previous one, so it needs at least two
            // spawn points.
            while (RandomSpawnPoint == PreviousSpawnPoint)
            {
                RandomSpawnPoint = Random.Range(0, spawnPoints.Length);
            }
            PreviousSpawnPoint = RandomSpawnPoint;
            delay = Random.Range(SpawnminDelay, SpawnmaxDelay);
            yield return new WaitForSeconds(delay);
            SpawnRandomSmiley(RandomSmileyNum);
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
            // Only step 0 acts, so the rabbit plays rabbitWellDone on one of every four of its
            // turns and does nothing on the other three.
            case 0: rabbitSpineForBalloonModeGameplay.Instance.rabbitWellDone(); break;

            default:
                break;
        }
        rabbitTransitionCount++;
    }

    void SpawnRandomSmiley(int RandomBalloonNum)
    {
        // Sprite indexes 2 and 4 share SmileSmiley, and indexes 3 and 5 share LaughSmiley.
        switch (RandomBalloonNum)
        {
            case 0:
                ParticleImgName = "CoolSmiley";
                break;

            case 1:
                ParticleImgName = "CheekySmiley";
                break;
            case 2:
                ParticleImgName = "SmileSmiley";
                break;
            case 3:
                ParticleImgName = "LaughSmiley";
                break;

            case 4:
                ParticleImgName = "SmileSmiley";
                break;
            case 5:
                ParticleImgName = "LaughSmiley";
                break;
        }

        // The integer value of the named SmileyAnim member indexes lstOfSmileySpritesAnim, so the
        // enum's values must be valid indexes there. Enum.Parse throws if the name is not a
        // member.
        int sprite_Img_Anim = (int)System.Enum.Parse(typeof(SmileyAnim), ParticleImgName);

        Transform spawnedSmileyBalloon = Instantiate(SmileyBalloon);
        if (spawnedSmileyBalloon != null)
        {
            spawnedSmileyBalloon.SetParent(transform);
            spawnedSmileyBalloon.localScale = Vector3.one;
            spawnedSmileyBalloon.localPosition = spawnPoints[RandomSpawnPoint];
            spawnedSmileyBalloon.name = spawnedSmileyBalloon.name.Replace("(Clone)", string.Empty);
            spawnedSmileyBalloon.Find("Image").GetComponent<Image>().sprite = lstOfSmileySprites[RandomBalloonNum];
            spawnedSmileyBalloon.GetComponent<RectTransform>().sizeDelta = spawnedSmileyBalloon.transform.Find("Image").GetComponent<RectTransform>().sizeDelta;

            StartAnimation(spawnedSmileyBalloon);

            spawnedSmileyBalloon.Find("Smiley_Animation/smileys_laugh").GetComponent<Image>().sprite = lstOfSmileySpritesAnim[sprite_Img_Anim];
            // SmileyballoonExplosion later uses this name as the Animator trigger when the balloon
            // pops.
            spawnedSmileyBalloon.GetComponent<SmileyballoonExplosion>()._smileAnimName = ParticleImgName;
        }
    }

    void StartAnimation(Transform spawnedSmileyBalloon)
    {
        // The balloon moves to local Y 1200 over a random duration from minSpeed to maxSpeed. Once
        // the move starts, a yoyo rotation to -5 degrees on Z loops, with each swing lasting 0.5
        // to 1 s, until the explosion's DOKill stops it.
        spawnedSmileyBalloon.DOLocalMoveY(1200f, UnityEngine.Random.Range(minSpeed, maxSpeed), false).OnStart(() =>
        {
            spawnedSmileyBalloon.DORotate(new Vector3(0f, 0f, -5f), Random.Range(0.5f, 1f), RotateMode.Fast).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        });
    }

    public void PlayClip(string name)
    {
        if (Singleton<AudioManager>.Instance.isSoundEnabled)
        {
            audioSource.PlayOneShot(DefaultSound);
            // name is the popped balloon's sprite name and must parse as an integer, because
            // int.Parse throws otherwise.
            StartCoroutine(playSound(int.Parse(name), 0.2f));
        }
    }

    IEnumerator playSound(int playSoundNumber, float delay = 0)
    {
        // Number 0 is treated as 1, so both play the first clip. Number n plays lstAudioToPlay[n -
        // 1], so a sprite named 3 plays index 2.
        if (playSoundNumber == 0)
        {
            playSoundNumber = 1;
        }
        AudioClip Clip = lstAudioToPlay[playSoundNumber - 1];
        audioSource.clip = null;
        // The wait lets DefaultSound start first. PlayOneShot then plays the clip given to it,
        // regardless of audioSource.clip.
        if (delay > 0)
            yield return new WaitForSeconds(delay);
        audioSource.clip = Clip;
        audioSource.PlayOneShot(Clip);
    }
}
