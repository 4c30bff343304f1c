/*
 * Retargets the VRIK solver on the same object to a new head, new hands and optional feet. The
 * component is cached in Start, so SwitchControls must not run before that.
 */
using UnityEngine;
using RootMotion.FinalIK;

public class VRControlSwitcher : MonoBehaviour
{
    VRIK ikComponent;

    // Start is called before the first frame update
    void Start()
    {
        ikComponent = GetComponent<VRIK>();
    
    }

    /// <summary>
    /// Reassigns the transforms the IK system references.
    /// </summary>
    public void SwitchControls(Transform head, Transform leftArm, Transform rightArm, Transform leftLeg = null, Transform rightLeg = null)
    {
        ikComponent.solver.spine.headTarget = head;
        ikComponent.solver.leftArm.target = leftArm;
        ikComponent.solver.rightArm.target = rightArm;

        // A supplied leg target gets full position and rotation weight; a null leg keeps its old
        // target, but its weights drop to 0 so the solver ignores it.
        if (leftLeg != null)
        {
            ikComponent.solver.leftLeg.target = leftLeg;
            ikComponent.solver.leftLeg.positionWeight = 1;
            ikComponent.solver.leftLeg.rotationWeight = 1;
        }
        else
        {
            ikComponent.solver.leftLeg.positionWeight = 0;
            ikComponent.solver.leftLeg.rotationWeight = 0;
        }

        if (rightLeg != null)
        {
            ikComponent.solver.rightLeg.target = rightLeg;
            ikComponent.solver.rightLeg.positionWeight = 1;
            ikComponent.solver.rightLeg.rotationWeight = 1;
        }
        else
        {
            ikComponent.solver.rightLeg.positionWeight = 0;
            ikComponent.solver.rightLeg.rotationWeight = 0;
        }

        // Locomotion is switched off only when both feet are tracked; with one or no leg targets
        // it stays at weight 1, so the solver still places the feet.
        if(leftLeg != null && rightLeg != null)
        {
            ikComponent.solver.locomotion.weight = 0;
        }
        else
        {
            ikComponent.solver.locomotion.weight = 1;
        }
    }
}
