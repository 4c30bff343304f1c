/*
 * Maps a raw Unity input axis onto -1..1 using per-axis calibration: the span from Low to Center
 * becomes -1..0 and the span from Center to High becomes 0..1, each scaled linearly and then
 * clamped.
 */
using UnityEngine;

public class FlightAxisWithCenter
{
    #region Interface

    public string InputString { get; set; }
    public float High { get; set; }
    public float Low { get; set; }
    public float Center { get; set; }
    float calibratedCenter=0;

    public float CalibratedValue
    {
        //http://answers.unity3d.com/questions/200529/joystick-calibration-script.html
        get
        {
            return NormalizeValue(this.High, this.Low, this.Center, Input.GetAxis(this.InputString));
        }
    }

    #endregion

    #region Private

    float calibratedLow = -1f;
    float calibratedHigh = 1f;

    float NormalizeValue(float high, float low, float center, float value)
    {
        float normalizedValue = 0.0f;

        if (value < center)
        {
            // Example: Low 0, Center 0.5, raw 0.25 gives -1 + 0.25 * 1 / 0.5 = -0.5; a raw value
            // equal to Center skips both branches and yields 0.
            normalizedValue = calibratedLow + (value - low) * (calibratedCenter - calibratedLow) / (center - low);
        }

        if (value > center)
        {
            normalizedValue = calibratedCenter + (value - center) * (calibratedHigh - calibratedCenter) / (high - center);
        }

        return Mathf.Clamp(normalizedValue, calibratedLow, calibratedHigh);
    } 
    #endregion
}
