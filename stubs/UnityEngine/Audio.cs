// Stand-in for Unity's audio: AudioSource and AudioClip hold what is set on them; nothing is
// heard. A source "plays" until Stop is called or its clip's length has passed.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        float startedAt = -1f;

        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public float pitch { get; set; } = 1f;

        public bool loop { get; set; }

        public bool mute { get; set; }

        public float panLevel { get; set; } = 1f;

        public float minDistance { get; set; } = 1f;

        public float maxDistance { get; set; } = 500f;

        public bool isPlaying
        {
            get
            {
                if (startedAt < 0f || clip == null) return false;
                return loop || Time.time - startedAt < clip.length;
            }
        }

        public void Play() { startedAt = Time.time; }

        public void Stop() { startedAt = -1f; }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; set; }
    }

    public enum AudioRolloffMode { Logarithmic = 0 }
}
