// Stand-in for RenderHeads.Media.AVProVideo (AVPro Video package): MediaPlayer keeps the media it was told to open; nothing is decoded or shown. An autoplay open of media that exists (a URL, or a file in StreamingAssets) counts as started on the next frame.
using System.IO;
using UnityEngine;
using UnityEngine.Events;

namespace RenderHeads.Media.AVProVideo
{
    public enum MediaPathType { AbsolutePathOrURL, RelativeToStreamingAssetsFolder }

    public enum ErrorCode { None }

    public class MediaPath
    {
        public string Path;
        public MediaPathType PathType;

        public MediaPath(string path, MediaPathType pathType)
        {
            Path = path;
            PathType = pathType;
        }
    }

    public class MediaPlayerEvent : UnityEvent<MediaPlayer, MediaPlayerEvent.EventType, ErrorCode>
    {
        public enum EventType { Started, FirstFrameReady }
    }

    public class MediaPlayer : MonoBehaviour
    {
        public MediaPath MediaPath;
        public bool AutoStart;
        public MediaPlayerEvent Events = new MediaPlayerEvent();
        bool starting;

        public bool OpenMedia(MediaPath path, bool autoPlay = true)
        {
            MediaPath = path;
            AutoStart = autoPlay;
            starting = autoPlay && (path.PathType == MediaPathType.AbsolutePathOrURL || File.Exists(Path.Combine(Application.streamingAssetsPath, path.Path)));
            return true;
        }

        void Update()
        {
            if (!starting) return;
            starting = false;
            Events.Invoke(this, MediaPlayerEvent.EventType.Started, ErrorCode.None);
            Events.Invoke(this, MediaPlayerEvent.EventType.FirstFrameReady, ErrorCode.None);
        }
    }

    public class DisplayUGUI : MonoBehaviour
    {
    }
}
