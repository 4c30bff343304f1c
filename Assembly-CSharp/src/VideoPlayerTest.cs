/*
 * Holds an Inspector list of video clips; its Start and Update methods are empty.
 */
using UnityEngine;
using UnityEngine.Video;

public class VideoPlayerTest : MonoBehaviour
{
    [SerializeField]
    private VideoClip[] clips;

    void Start()
    {

    }

    void Update()
    {
        
    }
}
