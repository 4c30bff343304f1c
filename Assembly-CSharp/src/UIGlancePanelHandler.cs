using UnityEngine;

/// <summary>
/// Keeps a world-space panel turned toward the local player every frame.
/// </summary>
public class UIGlancePanelHandler : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        FacePlayer();
    }

    void FacePlayer()
    {
        // LookAt points the panel's forward (+Z) axis at the face point.
        transform.LookAt(MyPlayer.GetFacePoint());
    }
}
