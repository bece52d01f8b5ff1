// Stand-in for the Unity engine: audio clips. There is no audio device and no sound file: a clip
// loaded from Resources is blank and lasts no time.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal AudioClip() { }

        /// <summary>The clip's length in seconds.</summary>
        public float length { get { return 0f; } }
    }
}
