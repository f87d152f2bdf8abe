/*
 * Plays the game's UI audio: button and pop-up clips go out as one-shots through
 * LannoLin.Controllers.AudioManager on this object, music clips play on a given AudioSource, and
 * the background track UIBgSound fades in and out with DOTween. Before the background track
 * starts, a clip downloaded by AudioReplaceManager is swapped in when one is keyed by the current
 * clip's name.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
public class UIAudioController : Singleton<UIAudioController>
{
    private AudioSource thisAusioSource;
    public AudioSource UIBgSound;

    [Header("Audio Clip")]
    public AudioClip ButtonTapSound;
    public AudioClip PopupDespanSound;
    public AudioClip popupSpanSound;

    // Use this for initialization
    void Awake()
    {
        thisAusioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Plays ButtonTap AudioClip
    /// </summary>
    public void PlayButtonTapSound()
    {
        LannoLin.Controllers.AudioManager.PlayOneShotAudio(gameObject, ButtonTapSound);
    }

    /// <summary>
    /// Plays the given AudioClip once
    /// </summary>
    /// <param name="audioClip"></param>
    public void PlaySoundClip(AudioClip audioClip)
    {
        if (audioClip != null)
        {
            LannoLin.Controllers.AudioManager.PlayOneShotAudio(gameObject, audioClip);
        }
    }

    /// <summary>
    /// Plays given audio clip in given AudioSource (used for playing SplashMusic , BGSound)
    /// </summary>
    /// <param name="audio_source"></param>
    /// <param name="clip"></param>
    public void PlayMusicClip(AudioSource audio_source, AudioClip clip)
    {
        // Music here is gated by the music flag, as in EnableBGSoundForUI.
        if (Singleton<AudioManager>.Instance.isMusicEnabled)
        {
            if (clip != null)
            {
                audio_source.clip = clip;
                audio_source.Play();
            }
        }
    }

    public void DisableBGSoundForUI()
    {
        if (UIBgSound.isPlaying)
        {
            // The volume fades from its current level to 0 over 2.5 seconds, and the source stops
            // only when that tween completes.
            UIBgSound.DOFade(0f, 2.5f).OnComplete(() => UIBgSound.Stop());
        }
    }
    public void EnableBGSoundForUI()
    {
        if (Singleton<AudioManager>.Instance.isMusicEnabled)
        {
            if (!UIBgSound.isPlaying)
            {
                // UIBgSound.clip must already be set, because its name is read without a null
                // check; a clip named MenuBg is replaced when dict_DownLoadFiles holds the tag
                // MenuBg.
                if(Singleton<AudioReplaceManager>.Instance.dict_DownLoadFiles.ContainsKey(UIBgSound.clip.name))
                    UIBgSound.clip = Singleton<AudioReplaceManager>.Instance.dict_DownLoadFiles[UIBgSound.clip.name];

                // The volume starts at 0.3 and rises to 1 over 2.5 seconds.
                UIBgSound.volume = 0.3f;
                UIBgSound.DOFade(1f, 2.5f);
                LannoLin.Controllers.AudioManager.Audio_Play(UIBgSound,null);
            }
        }
    }

    public void PlayPopUpSpanSound()
    {
        LannoLin.Controllers.AudioManager.PlayOneShotAudio(gameObject, popupSpanSound);
    }
    public void PlayPopUpDespanSound()
    {
        LannoLin.Controllers.AudioManager.PlayOneShotAudio(gameObject, PopupDespanSound);
    }
}
