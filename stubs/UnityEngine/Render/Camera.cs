// Stand-in for UnityEngine.Camera (Unity engine): a pinhole projection from the camera's Transform and the screen size; no image is rendered.
using System;
using System.Linq;

namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public RenderTexture targetTexture;

        public static Camera[] allCameras => FindObjectsOfType<Camera>().Where(c => c.isActiveAndEnabled).ToArray();
        public static Camera main => allCameras.FirstOrDefault(c => c.CompareTag("MainCamera"));

        /// <summary>
        /// The projection spans the whole screen or target texture in this stub, while Unity
        /// projects through the camera's viewport rect (pixelRect), which this stub does not have.
        /// </summary>
        float W => targetTexture != null ? targetTexture.width : Screen.width;
        float H => targetTexture != null ? targetTexture.height : Screen.height;
        float TanHalf => MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        // Direction in camera space (z = 1) through a screen point.
        Vector3 Local(Vector3 p) => new Vector3((p.x / W * 2f - 1f) * TanHalf * W / H, (p.y / H * 2f - 1f) * TanHalf, 1f);

        public Ray ScreenPointToRay(Vector3 pos)
        {
            var d = transform.rotation * Local(pos);
            return new Ray(transform.position + d * nearClipPlane, d);
        }

        public Vector3 ScreenToWorldPoint(Vector3 pos) => transform.position + transform.rotation * (Local(pos) * pos.z);

        public Vector3 WorldToScreenPoint(Vector3 pos)
        {
            var l = Quaternion.Inverse(transform.rotation) * (pos - transform.position);
            float t = TanHalf * l.z;
            return new Vector3((l.x / (t * W / H) + 1f) * 0.5f * W, (l.y / t + 1f) * 0.5f * H, l.z);
        }
    }
}
