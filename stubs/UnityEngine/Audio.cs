// Stand-in for UnityEngine's audio (AudioClip, AudioSource, AudioLowPassFilter): holds what is set on it; no sound is made here.
namespace UnityEngine
{
    // Clips loaded through Resources are blank placeholders named after their path, of length 0.
    public class AudioClip : Object
    {
        public float length => 0f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
    }

    public class AudioLowPassFilter : Behaviour { }
}
