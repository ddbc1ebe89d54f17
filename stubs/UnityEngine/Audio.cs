// Stand-in for Unity's UnityEngine.AudioClip and AudioSource: a source holds its clip and settings and plays nothing.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        // A placeholder clip lasts one second.
        public float length { get; private set; } = 1f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.length = frequency > 0 ? (float)lengthSamples / frequency : 0f;
            return clip;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        private bool playing;
        private float playStart;

        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public bool loop { get; set; }

        public bool mute { get; set; }

        // Playing lasts the clip's length in real time, or until Stop when looping.
        public bool isPlaying
        {
            get { return playing && clip != null && (loop || Time.unscaledTime - playStart < clip.length); }
        }

        public void Play()
        {
            playing = true;
            playStart = Time.unscaledTime;
        }

        public void Stop()
        {
            playing = false;
        }
    }
}
