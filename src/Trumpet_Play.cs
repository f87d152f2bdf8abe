/*
 * Plays trumpet sounds raised by TrumpetBtnHandler buttons while enabled. Each note briefly
 * squashes the body and front parts and tweens them back, spawns a throttled note particle on
 * Front_base, and plays the clip at the received index in Trumpet_Sound.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Trumpet_Play : MonoBehaviour
{
    [SerializeField] AudioSource thisAudioSource;
    [SerializeField] Transform TrumpetBody = null;
    [SerializeField] Transform Front_base = null;
    [SerializeField] Transform Front_ring = null;
    [SerializeField] Transform Particle_MusicalNotes = null;

    Transform ParticleObj = null;

    [SerializeField] List<AudioClip> Trumpet_Sound = new List<AudioClip>();
    AudioClip ClipToBePlayed = null;
    float timeForAnim = 0.1f;

    bool isShowParticles = true;

    void Start()
    {

    }

    void OnEnable()
    {
        isShowParticles = true;
        TrumpetBtnHandler.OnNotesClick += OnNotesClicked;
    }

    void OnNotesClicked(int SoundNum)
    {
        // Each part tweens over 0.1 seconds; when the ring's tween completes, all three return to
        // scale 1 over another 0.1 seconds.
        TrumpetBody.DOScaleX(0.997f, timeForAnim);
        Front_base.DOScale(new Vector2(1.01f, 1.04f), timeForAnim);
        Front_ring.DOScale(new Vector2(1.01f, 1.07f), timeForAnim).OnComplete(() =>
        {
            TrumpetBody.DOScaleX(1f, timeForAnim);
            Front_base.DOScale(1f, timeForAnim);
            Front_ring.DOScale(1f, timeForAnim);
        });

        StartCoroutine(NotesParticleSpawer());

        // SoundNum must be a valid index into Trumpet_Sound.
        ClipToBePlayed = Trumpet_Sound[SoundNum];
        StartCoroutine(PlayTrumpetSound());
    }

    /// <summary>
    /// Spawns at most one particle per 0.5 seconds, under Front_base at anchored (55, 0, 0).
    /// </summary>
    IEnumerator NotesParticleSpawer(){
        if (isShowParticles)
        {
            isShowParticles = false;
            ParticleObj = Instantiate(Particle_MusicalNotes, Vector3.zero, transform.rotation, Front_base);
            ParticleObj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(55f, 0f, 0f);
            yield return new WaitForSeconds(0.5f);
            isShowParticles = true;
        }
    }

    void OnDisable()
    {
        TrumpetBtnHandler.OnNotesClick -= OnNotesClicked;
    }

    /// <summary>
    /// ClipToBePlayed is read after the wait, so the clip played is whichever was assigned last by
    /// then.
    /// </summary>
    IEnumerator PlayTrumpetSound(float delay = 0f)
    {
        yield return new WaitForSeconds(delay);

        thisAudioSource.PlayOneShot(ClipToBePlayed);
    }
}
