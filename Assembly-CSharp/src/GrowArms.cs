/*
 * On each OnArmsAdjusted event, grows the upper arm and shrinks the hand by the same 0.02 step per
 * unit of sign.
 */
using RootMotion.FinalIK;
using UnityEngine;

public class GrowArms : MonoBehaviour
{
    [SerializeField]
    Transform upperArm;
    [SerializeField]
    Transform lowerArm;
    [SerializeField]
    Transform hand;


    float scaleFactor = 0.02f;

    void OnEnable()
    {
        EventLibrary.OnArmsAdjusted += ApplyChange;
    }

    void OnDisable()
    {
        EventLibrary.OnArmsAdjusted -= ApplyChange;
    }

    void ApplyChange(int sign)
    {
        // Both new scales come only from the y component and are applied to all three axes: sign 1
        // with both scales at 1.0 gives 1.02 and 0.98.
        float newUpperScale = upperArm.localScale.y + (scaleFactor * sign);
        float newHandScale = hand.localScale.y - (scaleFactor * sign);

        upperArm.localScale = Vector3.one * newUpperScale;
        hand.localScale = Vector3.one * newHandScale;

        Debug.Log(newUpperScale + ", " + newHandScale);
    }

}
