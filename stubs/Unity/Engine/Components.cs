// Stand-in for Unity's built-in components that keep state only: Canvas, Camera, AudioSource (clip,
// Play/Stop/PlayOneShot logged, isPlaying until the clip's length has passed), Animator (records
// triggers and bools; no clips run), ParticleSystem, Rigidbody2D, MeshRenderer and TextMesh.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public sealed class Camera : Behaviour
    {
        /// <summary>The first enabled camera of the scene.</summary>
        public static Camera main
        {
            // Unity's Camera.main takes only a camera tagged MainCamera, but here any enabled
            // camera qualifies, the first one Runtime.FindObjects yields.
            get { return (Camera)Runtime.FindObjects(typeof(Camera)).FirstOrDefault(c => ((Camera)c).enabled); }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // An orthographic camera of size 5: half the screen's height is 5 world units.
            float unit = 5f / (Screen.height / 2f);
            Vector3 p = transform.position;
            // Camera rotation is ignored and z is passed through unchanged, while Unity reads the
            // z of a screen point as a distance from the camera.
            return new Vector3(p.x + (position.x - Screen.width / 2f) * unit, p.y + (position.y - Screen.height / 2f) * unit, position.z);
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        [NonSerialized] double m_PlayingUntil = -1;

        public bool isPlaying { get { return m_PlayingUntil > Runtime.s_Time; } }

        internal override void EngineEnable()
        {
            if (playOnAwake && clip != null) Play();
        }

        internal override void EngineDisable() { m_PlayingUntil = -1; }

        bool CanPlay(string what)
        {
            if (isActiveAndEnabled) return true;
            Runtime.Log("Warning: Can not " + what + " a disabled audio source (" + name + ")");
            return false;
        }

        public void Play()
        {
            if (!CanPlay("play") || clip == null) return;
            m_PlayingUntil = loop ? double.MaxValue : Runtime.s_Time + clip.length;
            Runtime.Log("[sound] play " + clip.name + " on " + name);
        }

        public void Stop()
        {
            if (isPlaying && clip != null) Runtime.Log("[sound] stop " + clip.name + " on " + name);
            m_PlayingUntil = -1;
        }

        public void PlayOneShot(AudioClip oneShot) { PlayOneShot(oneShot, 1f); }

        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            if (oneShot == null)
            {
                Debug.LogError("PlayOneShot was called with a null AudioClip.");
                return;
            }
            if (!CanPlay("play")) return;
            m_PlayingUntil = Math.Max(m_PlayingUntil, Runtime.s_Time + oneShot.length);
            Runtime.Log("[sound] one-shot " + oneShot.name + " on " + name);
        }
    }

    public sealed class Animator : Behaviour
    {
        [NonSerialized] internal readonly List<string> m_Triggers = new List<string>();

        /// <summary>
        /// Triggers pile up, duplicates too, and are never consumed, where Unity clears one once a
        /// transition uses it.
        /// </summary>
        public void SetTrigger(string name) { m_Triggers.Add(name); }
    }

    public sealed class ParticleSystem : Component
    {
        public bool playOnAwake = true;
        public Color startColor = Color.white;
        internal bool m_EmissionEnabled = true;
        [NonSerialized] bool m_Playing;

        public struct EmissionModule
        {
            internal ParticleSystem m_System;
            public bool enabled
            {
                get { return m_System.m_EmissionEnabled; }
                set { m_System.m_EmissionEnabled = value; }
            }
        }

        public EmissionModule emission { get { return new EmissionModule { m_System = this }; } }

        public bool isPlaying { get { return m_Playing; } }

        internal override void EngineEnable() { if (playOnAwake) m_Playing = true; }

        internal override void EngineDisable() { m_Playing = false; }

        public void Play() { m_Playing = true; }

        public void Stop() { m_Playing = false; }
    }

    public enum ForceMode2D { Force, Impulse }

    public sealed class Rigidbody2D : Component
    {
        public float gravityScale = 1f;
        public float mass = 1f;
        public bool simulated = true;
        public Vector2 velocity;
        internal float angularVelocity;

        /// <summary>
        /// The mode is ignored, so Force acts as Impulse, while Unity scales a Force by the time
        /// step; nothing here ever moves the transform by velocity.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode) { velocity += force / mass; }

        public void AddTorque(float torque) { angularVelocity += torque / mass; }
    }

    public class Renderer : Component
    {
        public int sortingOrder;
        public bool enabled = true;
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class TextMesh : Component
    {
        public string text = string.Empty;
    }
}
