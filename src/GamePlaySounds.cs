/*
 * Scene singleton for gameplay sound effects; a second copy destroys its whole GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GamePlaySounds : MonoBehaviour
{
    public static GamePlaySounds Instance;
    [SerializeField] private AudioSource thisAudioSource;
    public AudioClip TvSignal;
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Callers must run this with StartCoroutine; it plays nothing when sound is off and waits only
    /// for a nonzero delay.
    /// </summary>
    public IEnumerator PlayClip(AudioClip CurrentClip, float Delay = 0f)
    {
        if (AudioManager.Instance.isSoundEnabled)
        {
            if(Delay != 0)
            {
                yield return new WaitForSeconds(Delay);
            }
            thisAudioSource.PlayOneShot(CurrentClip);
        }
    }
}
