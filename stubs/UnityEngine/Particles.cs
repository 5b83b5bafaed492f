// Stand-in for UnityEngine's ParticleSystem: holds its settings and play state; no particles are simulated,
// so a system is alive while it plays: always if it loops, else for startDelay + duration from Play
// (or, playing on awake, from the first frame it is looked at).
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool _playing = true;                 // play on awake, as the game's effect prefabs do
        float _startTime = float.NaN;

        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public float startDelay { get; set; }
        public int particleCount => 0;

        public bool isPlaying {
            get {
                if (float.IsNaN(_startTime)) _startTime = Time.time;
                return _playing && (loop || Time.time - _startTime < startDelay + duration);
            }
        }
        public bool isStopped => !isPlaying;
        public bool IsAlive() => isPlaying;

        public void Play() { if (!isPlaying) { _playing = true; _startTime = Time.time; } }
        public void Stop() { _playing = false; }
    }
}
