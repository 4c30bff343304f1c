using System;
using UnityEngine;
using SolvoMex.Base;
using SolvoMex.Cortex;
using UnityEngine.UI;

/// <summary>
/// Connects to the glove at gloveIndex through SolvoMex and caches five finger bends from its sensor
/// stream. Each getter returns the last cached value, which is 0 before any data arrives.
/// </summary>
public class GloveData : MonoBehaviour {
    // enum for fingers
    public enum Fingers {
        /// <summary>
        /// The order from Index to Thumb must match the cast in GloveDataFilter.GetData, so 0 means
        /// Index.
        /// </summary>
        Index,
        Middle,
        Ring,
        Pinky,
        Thumb,
        All,
        None
    }

    // int variable to store the index for the glove
    [SerializeField]
    private int gloveIndex;

    // streams
    [SerializeField]
    private int indexStream;
    /// <summary>
    /// Like indexStream, each of these is a position in the sensor-state Value array. A value out
    /// of range throws inside the stream handler.
    /// </summary>
    [SerializeField]
    private int middleStream;
    [SerializeField]
    private int ringStream;
    [SerializeField]
    private int pinkyStream;
    [SerializeField]
    private int thumbStream;

    // for debugging
    [SerializeField]
    private Fingers debugFingerData;
    [SerializeField]
    private Text displayText;

    // variable to store finger data
    private float indexData;
    private float middleData;
    private float ringData;
    private float pinkyData;
    private float thumbData;

    // central storing the peripherals
    private IBoardCentral central;

    // peripheral storing finger data
    private IBoardPeripheral peripheral;

    // counter to not display every data output
    private int outputCount;
    private string output = "";


    /// /////////////
    /// GETTERS AND SETTERS
    /// /////////////

    // Getters for finger data
    public float Index {
        get {
            return indexData;
        }
    }
    public float Middle {
        get {
            return middleData;
        }
    }
    public float Ring {
        get {
            return ringData;
        }
    }
    public float Pinky {
        get {
            return pinkyData;
        }
    }
    public float Thumb {
        get {
            return thumbData;
        }
    }

    // Use this for initialization
    void Start () {
        // Instantiate the finger data
        BoardFactory factory = new BoardFactory();

        // Instantiate a central
        central = factory.MakeBoardCentral();

        // discover the peripherals
        central.DiscoverPeripherals();

        // Instantiate a peripheral
        peripheral = ConnectPeripheral(gloveIndex);

        // Attach the stream recieve event
        if(peripheral != null) {
            // Subscribing before the stream is requested means the first packets already reach the
            // handler.
            peripheral.StreamReceived += Peripheral_StreamReceived;

            Debug.Log("Starting connected peripheral stream");
            // Requests only sensor-state packets. The handler ignores any other type.
            peripheral.StreamTimeslotsWrite(new StreamTimeslots {
                SensorsState = (byte)BoardStreamType.SensorsState
            });
        }    
    }
	
	// Update is called once per frame
	void Update () {
        ShowData();
	}

    // returns the peripheral currently connected
    private IBoardPeripheral ConnectPeripheral(int index) {
        // stores the peripheral instantiated
        IBoardPeripheral connected = null;

        // holds the current iteration
        int count = 0;

        // Peripherals are counted in enumeration order, so gloveIndex 1 means the second one
        // found.
        foreach (IBoardPeripheral p in central.Peripherals) {
            // if we've searched through and found the right index
            if (count == index) {
                try {
                    // start it
                    Debug.Log("Starting peripheral");
                    p.Start();

                    connected = p;
                }
                // break if failure
                catch {
                    Debug.Log("Failed to start peripheral");
                    // continue skips count++, so after a failed start the next peripheral is tried
                    // at the same index.
                    continue;
                }

                break;
            }

            count++;
        }

        // Null when there are fewer than gloveIndex + 1 peripherals or when none started.
        return connected;
    }

    // Event that happens whenever the peripheral recieves data from the glove
    private void Peripheral_StreamReceived(object sender, BoardStreamEventArgs e) {
        // only receive the sensor state events
        if (e.StreamType == BoardStreamType.SensorsState) {
            // Relies on sensor-state events carrying BoardSensorsStateEventArgs. Otherwise the
            // as-cast gives null.
            BoardSensorsStateEventArgs state = e as BoardSensorsStateEventArgs;

            // Update each fingers value
            indexData = state.Value[indexStream];
            middleData = state.Value[middleStream];
            ringData = state.Value[ringStream];
            pinkyData = state.Value[pinkyStream];
            thumbData = state.Value[thumbStream];
    }
    }

    /// <summary>
    /// Event called when object is about to be disabled
    /// </summary>
    private void OnDisable() {
        Stop();
    }

    // Stops the engine (for unit testing)
    public void Stop() {
        if (central != null) {
            central = null;
        }

        if (peripheral != null) {
            if(peripheral.Status != BoardStatus.Disconnected)
                peripheral.Stop();

            peripheral = null;
        }
    }

    private void OnDestroy() {
        Stop();
    }

    // Shows the data compared against the debug option
    private void ShowData() {
        // None, or any value not listed, logs nothing. Every other choice logs once per frame.
        switch (debugFingerData) {
            default:
                break;

            case Fingers.Index:
                Debug.Log("Index Bend: " + indexData);
                break;

            case Fingers.Middle:
                Debug.Log("Middle Bend: " + middleData);
                break;

            case Fingers.Ring:
                Debug.Log("Ring Bend: " + ringData);
                break;

            case Fingers.Pinky:
                Debug.Log("Pinky Bend: " + pinkyData);
                break;

            case Fingers.Thumb:
                Debug.Log("Thumb Bend: " + thumbData);
                break;

            case Fingers.All:
                string s = "Index Bend: " + indexData +
                            ", Middle Bend: " + middleData +
                            ", Ring Bend: " + ringData +
                            ", Pinky Bend: " + pinkyData +
                            ", Thumb Bend: " + thumbData + "\n";
                Debug.Log(s);

                // displayText is optional. Only the All view writes to it.
                if(displayText != null) {
                    displayText.text = s;
                }

                outputCount++;
                if (outputCount >= 10) {
                    output += s;
                    Debug.Log(output);
                    outputCount = 0;                  
                }

                break;
        }

    }
}
