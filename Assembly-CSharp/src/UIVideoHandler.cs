/*
 * Tracks the current VideoPlayer, moves it to this object's position and sets the title text.
 * CheckIsPlaying throws unless a player has been set first.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Video;
using TMPro;

public class UIVideoHandler : MonoBehaviour
{

    public VideoPlayer curVideoPlayer;
    public LoadBar loadBarScript;

    public TextMeshProUGUI videoTitle;

    public void SetVideoPlayer(VideoPlayer _videoPlayer)
    {
        curVideoPlayer = _videoPlayer;
        _videoPlayer.gameObject.transform.position = transform.position;
    }

    public void SetVideoTitle(string _title)
    {
        videoTitle.text = _title;
    }

    public bool CheckIsPlaying()
    {
        return curVideoPlayer.isPlaying;
    }

}
