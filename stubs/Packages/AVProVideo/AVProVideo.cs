// Stand-in for RenderHeads.Media.AVProVideo (AVPro Video package): MediaPlayer keeps the media it was told to open; nothing is decoded or shown, so no media event is raised.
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

        public bool OpenMedia(MediaPath path, bool autoPlay = true)
        {
            MediaPath = path;
            AutoStart = autoPlay;
            return true;
        }
    }

    public class DisplayUGUI : MonoBehaviour
    {
    }
}
