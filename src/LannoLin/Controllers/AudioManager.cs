/*
 * Keeps global sound and music switches in static state, saves them to PlayerPrefs and raises an
 * event on every set. InitAudioStatus should run at startup so the saved choices replace the
 * default of both enabled. The extension methods play clips through an AudioSource, first swapping
 * in the downloaded clip in AudioReplaceManager whose key matches the clip name. One-shot effects
 * are gated by the sound switch, while replayable playback is gated by the music switch.
 */
using UnityEngine;
using UnityEngine.Audio;
using System;

namespace LannoLin.Controllers
{
    /// <summary>
    /// This is the main audio manager of the game.
    /// </summary>
    public static class AudioManager
    {
        #region VARIABLES
        /// <summary>
        /// Both switches start enabled until InitAudioStatus or a setter overwrites them.
        /// </summary>
        private static bool soundStatus = true;
        private static bool musicStatus = true;
        public static event Action<bool> OnSoundStatusChangedEvent;
        public static event Action<bool> OnMusicStatusChangedEvent;
        #endregion

        #region PROPERTIES
        public static bool isSoundEnable { get { return soundStatus; } }
        public static bool isMusicEnable { get { return musicStatus; } }
        #endregion

        #region ASSIGN MUSIC & SOUND STATUS
        /// <summary>
        /// Flips through SetSoundStatus, so the new value is saved and listeners are notified.
        /// </summary>
        public static void ToggleSoundStatus()
        {
            if (isSoundEnable)
            {
                SetSoundStatus(false);
            }
            else
            {
                SetSoundStatus(true);
            }
        }

        public static void ToggleMusicStatus()
        {
            if (isMusicEnable)
            {
                SetMusicStatus(false);
            }
            else
            {
                SetMusicStatus(true);
            }
        }

        public static void SetSoundStatus(bool status)
        {
            soundStatus = status;
            // Stored inverted: 0 means enabled and 1 disabled, so a missing key read with default
            // 0 comes back as enabled.
            PlayerPrefs.SetInt("isSoundEnable", status ? 0 : 1);
            // Raised on every call, even when the value did not change; the null check skips it
            // when nobody has subscribed.
            if (OnSoundStatusChangedEvent != null)
                OnSoundStatusChangedEvent(isSoundEnable);
        }

        public static void SetMusicStatus(bool status)
        {
            musicStatus = status;
            // Same inverted encoding as sound: true saves 0, false saves 1.
            PlayerPrefs.SetInt("isMusicEnable", status ? 0 : 1);
            if (OnMusicStatusChangedEvent != null)
                OnMusicStatusChangedEvent(isMusicEnable);
        }

        public static void InitAudioStatus()
        {
            // On a fresh install there is no key, so the default 0 maps to true; a saved 1 gives
            // false.
            bool soundStatusAtAwake = (PlayerPrefs.GetInt("isSoundEnable", 0) == 0) ? true : false;
            bool musicStatusAtAwake = (PlayerPrefs.GetInt("isMusicEnable", 0) == 0) ? true : false;
            // Going through the setters saves the same values again and fires both events, so
            // listeners subscribed earlier receive the loaded state.
            SetSoundStatus(soundStatusAtAwake);
            SetMusicStatus(musicStatusAtAwake);
        }
        #endregion

        #region FOR PLAYING SOUND FROM THREE POSSIBLE PLACES I.E GAMEOBJECT & TRANSFORM & AUDIOSOURCE
        /// <summary>
        /// This function plays sound as a one shot audio, with a***does not replay***, in comparison of audioClip.Play. This is used for SFXs.
        /// </summary>
        public static void PlayOneShotAudio(this GameObject t, AudioClip clip)
        {
            // Gated by the sound switch; if the GameObject has no AudioSource, nothing plays.
            if (t != null && AudioManager.isSoundEnable)
            {
                AudioSource obj = t.GetComponent<AudioSource>();
                if (obj != null)
                {
                    // A downloaded clip whose key equals this clip's name replaces it for this
                    // call only.
                    if (AudioReplaceManager.Instance.dict_DownLoadFiles.ContainsKey(clip.name))
                    {
                        clip = AudioReplaceManager.Instance.dict_DownLoadFiles[clip.name];
                    }
                    // PlayOneShot plays over whatever the source is already playing and leaves its
                    // assigned clip unchanged.
                    obj.PlayOneShot(clip);
                }
            }
        }

        /// <summary>
        /// This function plays sound as a one shot audio, with a***does not replay***, in comparison of audioClip.Play.This is used for SFXs.
        /// </summary>
        public static void PlayOneShotAudio(this Transform t, AudioClip clip)
        {
            if (t != null && isSoundEnable)
            {
                AudioSource obj = t.GetComponent<AudioSource>();
                if (obj != null)
                {
                    if (AudioReplaceManager.Instance.dict_DownLoadFiles.ContainsKey(clip.name))
                    {
                        clip = AudioReplaceManager.Instance.dict_DownLoadFiles[clip.name];
                    }
                    obj.PlayOneShot(clip);
                }
            }
        }

        /// <summary>
        /// This function plays sound as a one shot audio, with a***does not replay***, in comparison of audioClip.Play.This is used for SFXs.
        /// </summary>
        public static void PlayOneShotAudio(this AudioSource aS, AudioClip clip)
        {
            // The given AudioSource is used directly, with no component lookup.
            if (aS != null && AudioManager.isSoundEnable)
            {
                if (AudioReplaceManager.Instance.dict_DownLoadFiles.ContainsKey(clip.name))
                {
                    clip = AudioReplaceManager.Instance.dict_DownLoadFiles[clip.name];
                }
                aS.PlayOneShot(clip);
            }
        }


        /// <summary>
        /// This function plays sound which can ***replay***.
        /// </summary>
        public static void Audio_Play(this Transform t, AudioClip clip = null)
        {
            // Replayable playback is gated by the music switch, not the sound switch.
            if (t != null && isMusicEnable)
            {
                AudioSource obj = t.GetComponent<AudioSource>();
                if (obj != null)
                {
                    // With no clip passed, the source's current clip is used, so a source set up
                    // in the scene can start with no argument.
                    if (clip == null)
                    {
                        clip = obj.clip;
                    }
                    if (AudioReplaceManager.Instance.dict_DownLoadFiles.ContainsKey(clip.name))
                    {
                        clip = AudioReplaceManager.Instance.dict_DownLoadFiles[clip.name];
                    }
                    // The chosen clip becomes the source's clip, so later replays of the source
                    // use the replacement.
                    obj.clip = clip;
                    obj.Play();
                }
            }
        }

        /// <summary>
        /// This function plays sound which can ***replay***.
        /// </summary>
        public static void Audio_Play(this GameObject t, AudioClip clip = null)
        {
            if (t != null && isMusicEnable)
            {
                AudioSource obj = t.GetComponent<AudioSource>();
                if (obj != null)
                {
                    if (clip == null)
                    {
                        clip = obj.clip;
                    }
                    if (AudioReplaceManager.Instance.dict_DownLoadFiles.ContainsKey(clip.name))
                    {
                        clip = AudioReplaceManager.Instance.dict_DownLoadFiles[clip.name];
                    }
                    obj.clip = clip;
                    obj.Play();
                }
            }
        }

        /// <summary>
        /// This function plays sound which can ***replay***.
        /// </summary>
        public static void Audio_Play(this AudioSource aS, AudioClip clip = null)
        {
            // Checks are in a different order than in the other overloads, but both must still
            // hold.
            if (isMusicEnable && aS != null)
            {
                if (clip == null)
                {
                    clip = aS.clip;
                }
                if (AudioReplaceManager.Instance.dict_DownLoadFiles.ContainsKey(clip.name))
                {
                    clip = AudioReplaceManager.Instance.dict_DownLoadFiles[clip.name];
                }
                aS.clip = clip;
                aS.Play();
            }
        }
        #endregion
    }
}
