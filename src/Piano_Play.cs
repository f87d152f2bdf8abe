/*
 * Plays piano notes raised by PianoNotesHandler keys and runs a background music player. OnEnable
 * subscribes to OnBtnPlay and OnDisable unsubscribes, clears the music clip and resets the last
 * music button's off image. Each key press plays its clip and spawns a throttled note particle
 * under the PianoTop child. Music buttons choose a track from a digit in their name, and a
 * separate toggle mutes or resumes the music speaker.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Piano_Play : MonoBehaviour
{
    [SerializeField] AudioSource thisAudioSource = null;
    [SerializeField] List<AudioClip> Piano_Sound = new List<AudioClip>();

    [SerializeField] List<AudioClip> Music_Clips = new List<AudioClip>();
    [SerializeField] List<GameObject> MusicBtn = new List<GameObject>();
    [SerializeField] AudioSource MusicSpeaker = null;

    AudioClip ClipToBePlayed = null;
    bool isMusicEnabled = true;

    /// <summary>
    /// Name of the music button whose track is loaded, or null when none is.
    /// </summary>
    string lastPlayed_Music = null;
    Transform Particle_NoteParent = null;
    bool isShowParticles = true;

    void Start()
    {
        Particle_NoteParent = transform.Find("PianoTop");
    }

    void OnEnable()
    {
        isShowParticles = true;
        PianoNotesHandler.OnBtnPlay += OnBtnPressed;
    }

    void OnDisable()
    {
        PianoNotesHandler.OnBtnPlay -= OnBtnPressed;
        MusicSpeaker.clip = null;

        if(lastPlayed_Music != null)
        {
            foreach (var obj in MusicBtn)
            {
                if (obj.name == lastPlayed_Music)
                {
                    obj.transform.Find("img-Off").gameObject.SetActive(true);
                }
            }
        }
        lastPlayed_Music = null;
    }

    void OnBtnPressed(int ClipNum)
    {
        // Indexes at or above the clip count play no sound but still spawn a particle.
        if(ClipNum < Piano_Sound.Count)
        {
            ClipToBePlayed = Piano_Sound[ClipNum];
            StartCoroutine(PlayPiano_Sound());
        }

        StartCoroutine(spawnMusicNotesParticle());
    }

    IEnumerator PlayPiano_Sound(float delay = 0f)
    {
        // The clip is copied before the wait so a later press cannot change which clip this call
        // plays.
        AudioClip clip = ClipToBePlayed;
        yield return new WaitForSeconds(delay);

        thisAudioSource.PlayOneShot(clip);
    }

    IEnumerator spawnMusicNotesParticle()
    {
        // Allows at most one particle per 0.3 seconds; presses in between spawn none.
        if (isShowParticles)
        {
            isShowParticles = false;
            Transform key_flash = ParticleSpawner.ParticlePool.Spawn("piano_notes");
            key_flash.SetParent(Particle_NoteParent);
            // Pooled particle is reparented under PianoTop and placed at anchored (320, 0, -1).
            key_flash.GetComponent<RectTransform>().anchoredPosition3D = new Vector3Int(320, 0, -1);
            key_flash.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.3f);
            isShowParticles = true;
        }
    }

    /// <summary>
    /// isActiveObj is the button's off image: when active, the track is off and this click turns it
    /// on; otherwise it turns the track off.
    /// </summary>
    public void OnMusicBtnClick(GameObject isActiveObj)
    {
        if(InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            AudioManager.Instance.PlayButtonClickSound();
            if (isActiveObj.activeSelf)
            {
                isActiveObj.SetActive(false);

                // Shows the off image again on the previously playing button if it differs from
                // this one.
                if (lastPlayed_Music != null && lastPlayed_Music != isActiveObj.transform.parent.name)
                {
                    foreach (var obj in MusicBtn)
                    {
                        if (obj.name == lastPlayed_Music)
                        {
                            obj.transform.Find("img-Off").gameObject.SetActive(true);
                        }
                    }
                }

                lastPlayed_Music = isActiveObj.transform.parent.name;
                // Reads the character at index 10 of the button name as a 1-based track number; if
                // it is 3, Music_Clips[2] loads. The name must be at least 11 characters with a
                // digit there.
                int intVal = int.Parse(lastPlayed_Music.Substring(10, 1)) - 1;

                MusicSpeaker.clip = Music_Clips[intVal];
                // With music muted the clip is loaded but only starts when the sound toggle is
                // switched back on.
                if (isMusicEnabled)
                {
                    MusicSpeaker.Play();
                }
            }
            else
            {
                isActiveObj.SetActive(true);
                // lastPlayed_Music keeps this button's name.
                MusicSpeaker.clip = null;
            }
        }
    }

    /// <summary>
    /// isActiveObj is the mute image: active means muted, so this click unmutes and plays, and vice
    /// versa.
    /// </summary>
    public void OnSoundON_OFFbtnClick(GameObject isActiveObj)
    {
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(0.7f);
            AudioManager.Instance.PlayButtonClickSound();
            if (isActiveObj.activeSelf)
            {
                isActiveObj.SetActive(false);
                MusicSpeaker.Play();
                isMusicEnabled = true;
            }
            else
            {
                isActiveObj.SetActive(true);
                MusicSpeaker.Stop();
                isMusicEnabled = false;
            }
        }
    }
}
