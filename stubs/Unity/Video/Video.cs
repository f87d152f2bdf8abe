// Stand-in for UnityEngine.Video: VideoClip (a blank asset, 1 s long) and VideoPlayer, which keeps
// its clip and playing state (logged; nothing is decoded).
using System;

namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
        public double length { get { return 1.0; } }
    }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        /// <summary>Raised when the clip has played to its end.</summary>
        public event EventHandler loopPointReached;

        public VideoClip clip;
        [NonSerialized] double m_EndsAt = -1;

        public void Play()
        {
            if (clip == null) return;
            m_EndsAt = Runtime.s_Time + clip.length;
            Runtime.Log("[video] play " + clip.name);
        }

        internal override void EngineUpdate()
        {
            if (m_EndsAt < 0 || Runtime.s_Time < m_EndsAt) return;
            m_EndsAt = -1;
            loopPointReached?.Invoke(this);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>The scripts name this namespace; the stand-in has one scene (Runtime.LoadScene).</summary>
    public static class SceneManager { }
}

namespace UnityEngine.Audio
{
    /// <summary>The scripts name this namespace; no mixer is used.</summary>
    public sealed class AudioMixer : Object { }
}
