/// <summary>
/// Supported combinations of controllers, gloves, trackers and guns, valued 0 to 5 in order.
/// </summary>
public enum VRControlState
{
	TwoControllers,
	OneGloveOneGun,
	TwoGlovesOneGun,
	FourTrackersOneGun,
	OneGloveOneController,
    OneControllerOneGun
}
