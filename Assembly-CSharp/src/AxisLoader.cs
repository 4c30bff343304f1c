/*
 * Shows live flight-control readings on screen: Start loads the controls once through
 * Global.FlightControlsLoader, and each frame Update writes the calibrated values of the cyclic X
 * and Y, collective, collective throttle and pedal axes into five UI Text fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class AxisLoader : MonoBehaviour
{
    [SerializeField]
    private Text mainHandleX;
    [SerializeField]
    private Text mainHandleY;
    [SerializeField]
    private Text leftHandle;
    [SerializeField]
    private Text twistBar;
    [SerializeField]
    private Text feetBar;

    void Start()
    {
        Global.FlightControlsLoader.LoadFlightControls();
    }

    void Update()
    {
        mainHandleX.text = "" + Global.FlightControls.CyclicX.CalibratedValue;
        mainHandleY.text = "" + Global.FlightControls.CyclicY.CalibratedValue;
        leftHandle.text = "" + Global.FlightControls.Collective.CalibratedValue;
        twistBar.text = "" + Global.FlightControls.CollectiveThrottle.CalibratedValue;
        feetBar.text = "" + Global.FlightControls.Pedal.CalibratedValue;
    }
}
