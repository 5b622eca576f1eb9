// Stand-in for the Unity 3.x engine (UnityEngine): audio play state. No sound is made; a source plays
// for its clip's length (in real time, at its pitch) unless it loops.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, time;
        public bool loop, playOnAwake = true;
        bool playing;

        public bool isPlaying { get { return playing; } }
        public void Play() { if (clip == null) return; playing = true; time = 0; }
        public void Stop() { playing = false; time = 0; }
        public void PlayOneShot(AudioClip c) { }

        internal void Advance(float dt)
        {
            if (!playing || clip == null) return;
            time += dt * Mathf.Abs(pitch);
            if (time < clip.length) return;
            if (loop) time %= Mathf.Max(clip.length, 1e-3f); else Stop();
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }
}
