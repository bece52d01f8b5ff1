// Stand-in for the Unity engine: AudioSource. It keeps whether it plays; nothing is heard.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
