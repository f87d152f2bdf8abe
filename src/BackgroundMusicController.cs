/*
 * Drives one AudioSource for both looping background music and one-shot sounds, and keeps playback
 * in step with AudioManager's music flag. On start it waits two seconds, applies the current music
 * setting and fades the volume up. While enabled, it re-applies the flag whenever AudioManager
 * raises its music-status event. Switching between the main-menu clip and a per-mode gameplay clip
 * fades the volume down, swaps the clip, plays it and fades back up. One-shot clips loaded by name
 * from asset bundles play through the same source, gated by the sound flag rather than the music
 * flag.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class BackgroundMusicController : Singleton<BackgroundMusicController>
{

    public AudioSource BackgroundSource;

    [Header("BGAudio :")]
    [SerializeField] AudioClip MainMenuMusic;
    [SerializeField] AudioClip GamePlayMusicPictureMode, GamePlayPhoneMode, GamePlayMusicBalloonMode;
    [SerializeField] public AudioClip GoodJob_Sound, WellDone_Sound;

    /// <summary>
    /// Last gameplay clip chosen. It is compared with the source's clip before a new one is picked,
    /// so when the source already holds it nothing happens.
    /// </summary>
    AudioClip GamePlayMusic;

    IEnumerator Start()
    {
        // Delays the first play by two seconds, then fades from the source's current volume to 1
        // over 0.3s.
        yield return new WaitForSeconds(2f);
        AudioManager_OnMusicStatusChangedEvent();
        BackgroundSource.DOFade(1, 0.3f).SetEase(Ease.Linear);
    }

    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps a disabled component from reacting
        // to music toggles.
        Singleton<AudioManager>.Instance.OnMusicStatusChangedEvent += AudioManager_OnMusicStatusChangedEvent;
    }
    void OnDisable()
    {
        Singleton<AudioManager>.Instance.OnMusicStatusChangedEvent -= AudioManager_OnMusicStatusChangedEvent;
    }

    void AudioManager_OnMusicStatusChangedEvent()
    {
        if (Singleton<AudioManager>.Instance.isMusicEnabled)
        {
            // Play restarts the current clip from its beginning, even if it was already playing.
            BackgroundSource.Play();
        }
        else
        {
            BackgroundSource.Stop();
        }
    }

    public void startGamePlayMusic()
    {
        StartCoroutine(ChangeToGamePlayBackgroundMusic());
    }

    IEnumerator ChangeToGamePlayBackgroundMusic()
    {
        if (Singleton<AudioManager>.Instance.isMusicEnabled && BackgroundSource.clip != GamePlayMusic)
        {
            // In PianoMode and FireWorkMode the music fades to silence over 1s, but it is neither
            // stopped nor changed.
            if (Singleton<GameUIController>.Instance.gameModeName != "PianoMode" &&
                Singleton<GameUIController>.Instance.gameModeName != "FireWorkMode")
            {
                BackgroundSource.DOFade(0.3f, 1f).SetEase(Ease.Linear);
                // The 1.3s wait outlasts the 1s dip to 0.3, so the clip swap happens at low
                // volume.
                yield return new WaitForSeconds(1.3f);

                // PictureMode and VideoMode share one clip, PhoneMode has its own, and any other
                // mode name gets the balloon clip.
                if (Singleton<GameUIController>.Instance.gameModeName == "PictureMode" ||
                Singleton<GameUIController>.Instance.gameModeName == "VideoMode")
                {
                    GamePlayMusic = GamePlayMusicPictureMode;
                }
                else if (Singleton<GameUIController>.Instance.gameModeName == "PhoneMode")
                {
                    GamePlayMusic = GamePlayPhoneMode;
                }
                else
                {
                    GamePlayMusic = GamePlayMusicBalloonMode;
                }
                BackgroundSource.clip = GamePlayMusic;
                BackgroundSource.Play();
                BackgroundSource.DOFade(1, 1.3f).SetEase(Ease.Linear);
            }
            else
            {
                BackgroundSource.DOFade(0, 1f).SetEase(Ease.Linear);
            }
        }
    }


    /// <summary>
    /// This is a public coroutine, so callers must run it with StartCoroutine. The clip swap comes
    /// after 0.9s, just before the 1s dip ends. If the menu clip is already loaded, the volume is
    /// only restored to 1 over 0.5s.
    /// </summary>
    public IEnumerator MainMenuBackgroundMusic()
    {
        if (Singleton<AudioManager>.Instance.isMusicEnabled)
        {
            if (BackgroundSource.clip != MainMenuMusic)
            {
                BackgroundSource.DOFade(0.3f, 1f).SetEase(Ease.Linear);

                yield return new WaitForSeconds(0.9f);
                BackgroundSource.clip = MainMenuMusic;

                BackgroundSource.Play();
                BackgroundSource.DOFade(1, 1.3f).SetEase(Ease.Linear);
            }
            else
            {
                BackgroundSource.DOFade(1, 0.5f).SetEase(Ease.Linear);
            }
        }
    }

    public AudioClip GetAssetBundleSound(string SoundName)
    {
        return AssetBundleManager.Instance.downloadedBundle.LoadAsset<AudioClip>(SoundName);
    }
    public AudioClip GetAssetBundleSoundForVoice(string SoundName)
    {
        return AssetBundleManager.Instance.ObjectVoices.LoadAsset<AudioClip>(SoundName);
    }

    /// <summary>
    /// Loads from the downloaded bundle by name. PlayClip checks the sound flag again when it
    /// starts.
    /// </summary>
    public void PlayAssetBundleSound(string SoundName, float Delay = 0)
    {
        if (Singleton<AudioManager>.Instance.isSoundEnabled)
        {
            StartCoroutine(PlayClip(AssetBundleManager.Instance.downloadedBundle.LoadAsset<AudioClip>(SoundName), Delay));
        }
    }

    /// <summary>
    /// A delay of 0 skips the wait, so the clip plays in the same frame. PlayOneShot on the music
    /// source means its current fade volume also scales these sounds.
    /// </summary>
    public IEnumerator PlayClip(AudioClip CurrentClip, float Delay = 0)
    {
        if (Singleton<AudioManager>.Instance.isSoundEnabled)
        {
            if (Delay != 0)
                yield return new WaitForSeconds(Delay);

            BackgroundSource.PlayOneShot(CurrentClip);
        }
    }

    public void StopBackgroundMusicForPhoneMode()
    {
        BackgroundSource.Stop();
    }
    public void PlayBackgroundMusicForPhoneMode()
    {
        // Only starts playback when music is on and nothing is playing, so repeated calls don't
        // restart the track.
        if (Singleton<AudioManager>.Instance.isMusicEnabled && !BackgroundSource.isPlaying)
        {
            BackgroundSource.Play();
        }
    }
}
