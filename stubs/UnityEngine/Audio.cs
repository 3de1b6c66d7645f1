// Stand-in for Unity's engine API: AudioSource and AudioClip. Keeps values; no rendering, physics
// simulation, audio or input.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        // A blank clip has no samples, so its length is 0.
        public float length { get; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float volume { get; set; } = 1;

        public void Play()
        {
        }
    }
}
