using UnityEngine;

/// <summary>
/// Places the reticle at the player's ray hit and keeps its size on screen constant.
/// </summary>
public class Reticle : MonoBehaviour {
    public Camera CameraFacing;
    private Vector3 originalScale;

    // Use this for initialization
    void Start() {
        originalScale = transform.localScale;
    }

    // Update is called once per frame
    void Update() {
        // Make the reticle's position the same as where the raycast struck,
        // the MyPlayer script has that info.
        // 
        if (Global.MyPlayer.ReticleSpot != Vector3.zero) {
            transform.position = Global.MyPlayer.ReticleSpot;

            // Calc distance to camera and use it to scale the reticle
            // so it appears the same on the screen no matter how far away it is
            // according to http://wiki.unity3d.com/index.php/Reticle
            float distanceToCamera = Vector3.Distance(CameraFacing.transform.position, Global.MyPlayer.ReticleSpot);
            // We need the reticle to always face the camera
            transform.LookAt(CameraFacing.transform.position);
            // LookAt points the forward axis toward the camera; the 180 degree turn makes the
            // visible face point at the camera.
            transform.Rotate(0f, 180f, 0f);

            // Scale the reticle so that it always appears the same size
            // but expand larger than normal if we are very close using
            // the exponential function.
            if (distanceToCamera < 10f) distanceToCamera *= 1f + (5f * Mathf.Exp(-distanceToCamera));
            transform.localScale = originalScale * distanceToCamera;
        }
    }
}
