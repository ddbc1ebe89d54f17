// Stand-in for Unity's UnityEngine.ParticleSystem: remembers whether it plays; emits nothing.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        private bool playing;

        public bool isPlaying
        {
            get { return playing; }
        }

        public bool isStopped
        {
            get { return !playing; }
        }

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }
    }
}
