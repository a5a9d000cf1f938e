// Stand-in for the Unity engine's AudioClip, AudioSource, Animation and Collider: plain state, no
// sound or picture.
namespace UnityEngine
{
    /// <summary>A named blank placeholder clip.</summary>
    public sealed class AudioClip : Object
    {
        public AudioClip(string name, float length = 1f)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; }
    }

    /// <summary>A clip plays for its length, or until stopped when it loops.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        float m_StartTime = float.NaN;

        public bool isPlaying => clip != null && !float.IsNaN(m_StartTime) && (loop || Time.time < m_StartTime + clip.length);

        public void Play() => m_StartTime = Time.time;

        public void PlayDelayed(float delay) => m_StartTime = Time.time + delay;

        public void Stop() => m_StartTime = float.NaN;
    }

    public sealed class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }
}
