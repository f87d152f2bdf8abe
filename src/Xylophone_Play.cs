/*
 * Plays xylophone sounds while enabled: it subscribes to OnBarsTab in OnEnable, unsubscribes in
 * OnDisable, and plays the clip at the received index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Xylophone_Play : MonoBehaviour
{
    [SerializeField] AudioSource thisAudioSource = null;
    [SerializeField] List<AudioClip> Xylophone_Sound = new List<AudioClip>();
    AudioClip ClipToBePlayed = null;
    string ClickedObj_Name = null;

    void OnEnable()
    {
        XylophoneBarHandler.OnBarsTab += OnBarTabSound;
    }

    void OnBarTabSound(int SoundClipNum)
    {
        // SoundClipNum must be a valid index into Xylophone_Sound.
        ClipToBePlayed = Xylophone_Sound[SoundClipNum];
        StartCoroutine(PlayXylophone_Sound());
    }

    void OnDisable()
    {
        XylophoneBarHandler.OnBarsTab -= OnBarTabSound;
    }

    IEnumerator PlayXylophone_Sound(float delay = 0f)
    {
        yield return new WaitForSeconds(delay);

        // The field is read after the wait, so the latest assigned clip plays.
        thisAudioSource.PlayOneShot(ClipToBePlayed);
    }
}
