using UnityEngine;
using Valve.VR;

/// <summary>
/// One redundant method to virtually mimic whole-body VR tracking, where user increases and decreases a floor plane
/// to reflect a player's actual height in reality
/// </summary>
public class BoxRaiser : MonoBehaviour
{
    /// <summary>
    /// Distance in world units the box moves per press; 0.05 means twenty presses shift it by one
    /// unit.
    /// </summary>
    [SerializeField]
    float increment = 0.05f;

    Vector3 temp;
   
    private void Update()
    {
        // Raise the box when the raise button is pressed.
        if (SteamVR_Input.NIMSPro.inActions.RaiseBox.GetStateDown(SteamVR_Input_Sources.Any))
        {
            // Both checks run each frame, so pressing raise and lower on the same frame leaves the
            // box where it started.
            RaiseBox();
        }

        // Lower the box when the lower button is pressed.
        if (SteamVR_Input.NIMSPro.inActions.LowerBox.GetStateDown(SteamVR_Input_Sources.Any))
        {
            LowerBox();
        }
    }

    /// <summary>
    /// Increases plane position
    /// </summary>
    void RaiseBox()
    {
        // Position is a struct copy, so y is changed on the copy and written back whole.
        temp = transform.position;
        temp.y += increment;
        transform.position = temp;
    }

    /// <summary>
    /// Decreases plane position
    /// </summary>
    void LowerBox()
    {
        temp = transform.position;
        temp.y -= increment;
        transform.position = temp;
    }
}
