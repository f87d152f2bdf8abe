/*
 * The game's sound and music switches, kept per child: the child's isSoundEnabled and
 * isMusicEnabled values (0 = on) are the truth. Reading or setting them mirrors the switches into
 * LannoLin.Controllers.AudioManager, which gates the UI sounds, and raises the change events.
 */
using System;
using UnityEngine;

public class AudioManager : Singleton<AudioManager>
{
    /// <summary>
    /// Carries the new sound state to listeners. The music event carries nothing, so its listeners
    /// must read isMusicEnabled themselves.
    /// </summary>
    public event Action<bool> OnSoundStatusChangedEvent;
    public event Action OnMusicStatusChangedEvent;

    public bool isSoundEnabled
    {
        // Any stored number other than 0 reads as off, so a stored 1 gives false.
        get { return Singleton<MultiUserController>.Instance.GetCurrentChildValueInt("isSoundEnabled") == 0; }
    }

    public bool isMusicEnabled
    {
        get { return Singleton<MultiUserController>.Instance.GetCurrentChildValueInt("isMusicEnabled") == 0; }
    }

    /// <summary>
    /// Re-applies the stored switches to the UI gate and to the listeners without writing anything
    /// back. Each property read goes to the child store again.
    /// </summary>
    public void initAudioStatus()
    {
        LannoLin.Controllers.AudioManager.SetSoundStatus(isSoundEnabled);
        LannoLin.Controllers.AudioManager.SetMusicStatus(isMusicEnabled);
        if (OnSoundStatusChangedEvent != null)
        {
            OnSoundStatusChangedEvent(isSoundEnabled);
        }
        if (OnMusicStatusChangedEvent != null)
        {
            OnMusicStatusChangedEvent();
        }
    }

    public void initPlayAudioFirstTime()
    {
        // Only the music listeners are told. The sound state and both gates are left untouched.
        if (OnMusicStatusChangedEvent != null)
        {
            OnMusicStatusChangedEvent();
        }
    }

    public void SetSoundStatus(bool status)
    {
        // The store is written before the gate and the event, so a listener that reads
        // isSoundEnabled already sees the new value. true is stored as "0" and false as "1".
        Singleton<MultiUserController>.Instance.SetCurrentChildValue("isSoundEnabled", status ? "0" : "1");
        LannoLin.Controllers.AudioManager.SetSoundStatus(status);
        if (OnSoundStatusChangedEvent != null)
        {
            OnSoundStatusChangedEvent(status);
        }
    }

    public void SetMusicStatus(bool status)
    {
        // Same order as SetSoundStatus: store first, then gate, then listeners.
        Singleton<MultiUserController>.Instance.SetCurrentChildValue("isMusicEnabled", status ? "0" : "1");
        LannoLin.Controllers.AudioManager.SetMusicStatus(status);
        if (OnMusicStatusChangedEvent != null)
        {
            OnMusicStatusChangedEvent();
        }
    }

    public void PlayButtonClickSound()
    {
        Singleton<UIAudioController>.Instance.PlayButtonTapSound();
    }
}
