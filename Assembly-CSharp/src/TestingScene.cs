/*
 * Keyboard test hooks for the VR setup: G detaches the gun from its tracker and V enables the IK
 * activator. Tab, O and Backspace switch the IK control targets and record the matching control
 * state in Global.vrState.
 */
using UnityEngine;

public class TestingScene : MonoBehaviour
{
    public GunTrackerBehavior gunTracker;
    public VRControlSwitcher vrControls;
    public VRIKActivator activator;

    void Start()
    {

    }

    void OnEnable()
    {
        
    }

    void OnDisable()
    {
        
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.G))
        {
            gunTracker.UnChildGun();
        }
        
        if(Input.GetKeyDown(KeyCode.Tab))
        {
            // Two gloves: the head plus left and right arm trackers, with no leg targets.
            vrControls.SwitchControls(VRIKHandlerManager.Instance.HeadTarget, VRIKHandlerManager.Instance.LeftArmTrackerTarget, VRIKHandlerManager.Instance.RightArmTrackerTarget, null, null);
            Global.vrState = VRControlState.TwoGlovesOneGun;
        }
        
        if(Input.GetKeyDown(KeyCode.O))
        {
            // One glove: the right hand follows the gun hand target instead of a right arm
            // tracker.
            vrControls.SwitchControls(VRIKHandlerManager.Instance.HeadTarget, VRIKHandlerManager.Instance.LeftArmTrackerTarget, VRIKHandlerManager.Instance.GunHandTarget, null, null);
            Global.vrState = VRControlState.OneGloveOneGun;
        }
        
        if(Input.GetKeyDown(KeyCode.Backspace))
        {
            // Four trackers: both arm trackers plus both leg targets.
            vrControls.SwitchControls(VRIKHandlerManager.Instance.HeadTarget, VRIKHandlerManager.Instance.LeftArmTrackerTarget, VRIKHandlerManager.Instance.RightArmTrackerTarget, VRIKHandlerManager.Instance.LeftLegTarget, VRIKHandlerManager.Instance.RightLegTarget);
            Global.vrState = VRControlState.FourTrackersOneGun;
        }

        if(Input.GetKeyDown(KeyCode.V))
        {
            activator.enabled = true;
        }
    }

    /// <summary>
    /// GrowArms sends +1 and ShrinkArms sends -1 through the arm-adjust event, when it has
    /// subscribers.
    /// </summary>
    private void GrowArms()
    {
        if(EventLibrary.OnArmsAdjusted != null)
        {
            EventLibrary.OnArmsAdjusted(1);
        }
    }

    private void ShrinkArms()
    {
        if (EventLibrary.OnArmsAdjusted != null)
        {
            EventLibrary.OnArmsAdjusted(-1);
        }
    }
}
