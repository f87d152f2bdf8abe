// Stand-in for the Spine runtime (Spine, Spine.Unity): SkeletonAnimation exposes an AnimationState
// whose animations run on game time; a non-looping animation completes after 1 s, a looping one
// raises Complete each second. Timeline events live in skeleton data, which is missing art: none
// are raised.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Spine
{
    public class Animation
    {
        public readonly string name;
        public Animation(string name) { this.name = name; }
    }

    public class EventData
    {
        public readonly string name;
        public EventData(string name) { this.name = name; }
    }

    public class Event
    {
        public EventData Data { get; private set; }
        public Event(EventData data) { Data = data; }
    }

    public class TrackEntry
    {
        public Animation animation;
        internal int TrackIndex;
        internal bool Loop;
        internal float m_Time;
    }

    public class AnimationState
    {
        /// <summary>Game time an animation of the missing skeleton data takes.</summary>
        internal const float Duration = 1f;

        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        public event TrackEntryDelegate Complete;
        public event TrackEntryEventDelegate Event;

        readonly Dictionary<int, TrackEntry> m_Tracks = new Dictionary<int, TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry { animation = new Animation(animationName), TrackIndex = trackIndex, Loop = loop };
            m_Tracks[trackIndex] = entry;
            return entry;
        }

        public void ClearTracks() { m_Tracks.Clear(); }

        internal void Update(float delta)
        {
            foreach (TrackEntry entry in m_Tracks.Values.ToList())
            {
                if (!m_Tracks.TryGetValue(entry.TrackIndex, out TrackEntry current) || current != entry) continue;
                float before = entry.m_Time;
                entry.m_Time += delta;
                bool completed = entry.Loop
                    ? Math.Floor(entry.m_Time / Duration) > Math.Floor(before / Duration)
                    : before < Duration && entry.m_Time >= Duration;
                if (completed) Complete?.Invoke(entry);
            }
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : UnityEngine.MonoBehaviour
    {
        [NonSerialized] AnimationState m_State;

        public AnimationState state { get { return m_State ?? (m_State = new AnimationState()); } }

        internal override void EngineUpdate() { state.Update(UnityEngine.Runtime.FrameTime); }
    }
}
