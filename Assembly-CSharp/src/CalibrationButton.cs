///to be replaced with better functions, but basically
///gives us a basic button function to have it calibrate the tracker poses
///as a user does a few poses
///mainly used for tracker integration
public class CalibrationButton : EventButton
{
    /// <summary>
    /// Does nothing yet, so pressing the button has no effect.
    /// </summary>
    protected override void Activate()
    {

    }
}
