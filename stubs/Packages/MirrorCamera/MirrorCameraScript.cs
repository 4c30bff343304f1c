// Stand-in for MirrorCameraScript (the camera half of a VR mirror asset, global namespace): RenderMirror renders nothing.
using UnityEngine;

public class MirrorCameraScript : MonoBehaviour
{
    public void RenderMirror()
    {
    }
}
