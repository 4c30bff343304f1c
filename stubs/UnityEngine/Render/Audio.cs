// Stand-in for UnityEngine audio (AudioSource, AudioClip, AudioListener; Unity engine): plain state, nothing is played.
namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public partial class AudioClip : Object
    {
        public float length { get; set; }
    }

    public partial class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, spatialBlend, minDistance = 1f, maxDistance = 500f, time;
        public bool loop, playOnAwake = true;
        public AudioRolloffMode rolloffMode;
        bool playing;
        float startTime;

        // Playing from Play() until Stop(), or until the clip's length has passed in game time (unless looping).
        public bool isPlaying => playing && (loop || clip == null || clip.length <= 0f || pitch <= 0f || Time.time - startTime < (clip.length - time) / pitch);

        public void Play() { playing = true; startTime = Time.time; }
        public void Stop() { playing = false; time = 0f; }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public partial class AudioListener : Behaviour
    {
        static AudioListener() => StandIn.Host.ResetHooks += () => volume = 1f;
        public static float volume { get; set; } = 1f;
    }
}
