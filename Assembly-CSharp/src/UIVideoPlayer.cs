/*
 * Holds a serialized list of video clips and nothing else.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

public class UIVideoPlayer : MonoBehaviour
{
    public List<VideoClip> videoClips = new List<VideoClip>();
}
