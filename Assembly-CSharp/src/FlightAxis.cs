/*
 * Reads a named Unity input axis and rescales it from the configured Low–High range to -1..1,
 * clamped at both ends.
 */
using UnityEngine;

public class FlightAxis
{
    public string InputString { get; set; }
    public float High { get; set; }
    public float Low { get; set; }

    public float Center { get; set; }

    public float CalibratedValue
    {
        get { return NormalizeValue(High, Low, Input.GetAxis(InputString));  }
    }

    //Normalized values is set between -1f and 1f
    private float calibratedLow = -1f;
    private float calibratedHigh = 1f;
    
    float NormalizeValue(float high, float low, float value)
    {
        // Linear map, then clamp: with Low 0, High 2 and a raw value of 1.5, -1 + 1.5 * 2 / 2
        // gives 0.5.
        return Mathf.Clamp( calibratedLow + ( (value - low) * (calibratedHigh - calibratedLow) ) / (high - low) , calibratedLow, calibratedHigh);
    }
}
