// Stand-in for Unity's ParticleSystem: holds its settings and play state; no particles.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        bool playing;

        public float duration { get; set; } = 5f;

        public bool loop { get; set; } = true;

        public Color startColor { get; set; } = Color.white;

        public float startSpeed { get; set; } = 5f;

        public float startSize { get; set; } = 1f;

        // Seconds played.
        public float time { get; set; }

        public bool isPlaying { get { return playing; } }

        public void Play() { playing = true; }

        public void Play(bool withChildren) { playing = true; }

        public void Stop() { playing = false; }

        public void Clear() { }
    }
}
