/*
 * Holds a serialized list of video clips and a private helper that turns the object toward the
 * player's face point.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

public class UIVideoClips : MonoBehaviour
{
    public List<VideoClip> videoClips = new List<VideoClip>();

    private void FacePlayer()
    {
        transform.LookAt(MyPlayer.GetFacePoint());
    }
}
