/*
 * SCBA reading record with volume, precentage and pressure as floats, created empty or fully set.
 */
using UnityEngine;

public class SFSScba : SFSData
{
    public float volume;
    public float precentage;
    public float pressure;

    public SFSScba(){}

    public SFSScba(
        float _volume,
        float _precentage,
        float _pressure
    )
    {
        volume = _volume;
        precentage = _precentage;
        pressure = _pressure;
    }
}
