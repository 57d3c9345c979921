// Stand-in for Unity's ParticleSystem: holds its settings; no particles are made.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {

        public Color startColor { get; set; } = Color.white;

        public float startSpeed { get; set; } = 5f;

        public float startSize { get; set; } = 1f;

        // Seconds played.
        public float time { get; set; }

        public void Play() { }

        public void Stop() { }

        public void Clear() { }
    }
}
