// Stand-in for UnityEngine.Video (VideoPlayer, VideoClip; Unity engine): playback position advances in game time, nothing is decoded or shown.
namespace UnityEngine.Video
{
    public partial class VideoClip : Object
    {
        public double length { get; set; }
    }

    public partial class VideoPlayer : Behaviour
    {
        public string url;
        public VideoClip clip;
        public float playbackSpeed = 1f;
        public long frame = -1;
        public ulong frameCount;
        public RenderTexture targetTexture;
        bool playing;
        double position;
        float since;

        public double time
        {
            get => playing ? position + (Time.time - since) * playbackSpeed : position;
            set { position = value; since = Time.time; }
        }

        // Playing from Play() until the clip's length has passed (a url or a clip without length plays on).
        public bool isPlaying => playing && (clip == null || clip.length <= 0 || time < clip.length);

        public void Play()
        {
            if (!playing) since = Time.time;
            playing = true;
        }
    }
}
