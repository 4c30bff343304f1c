/// <summary>
/// Holds the helicopter input axes; each InputString must match an axis name in Unity's input
/// settings or Input.GetAxis throws.
/// </summary>
public class FlightAxisLibrary
{
    //Add new flight axis here. New axis need to be added to editor settings too. Edit->Project Settings->Input.
    public FlightAxisWithCenter CyclicX { get; set; }
    public FlightAxisWithCenter CyclicY { get; set; }
    public FlightAxis Collective { get; set; }
    public FlightAxis CollectiveThrottle { get; set; }
    public FlightAxisWithCenter Pedal { get; set; }

    public FlightAxisLibrary()
    {
        // Must run before the InputString assignments, which would otherwise hit null axes.
        Initialize();

        CyclicX.InputString = "Cyclic X";
        CyclicY.InputString = "Cyclic Y";
        Collective.InputString = "Collective";
        CollectiveThrottle.InputString = "Collective Throttle";
        Pedal.InputString = "Pedal";
    }

    private void Initialize()
    {
        //You can edit the values Calibrated High and Calibrated Low in the specific FlightAxis after Initialize()
        //That is editing values in CyclicX,CyclicY, Collective, CollectiveThrottle, Pedal.
        CyclicX = new FlightAxisWithCenter();
        CyclicY = new FlightAxisWithCenter();
        Collective = new FlightAxis();
        CollectiveThrottle = new FlightAxis();
        Pedal = new FlightAxisWithCenter();
    }
}
