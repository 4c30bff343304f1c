/*
 * Holds the values for one quick summary view. Every field is public and is filled through a
 * single constructor whose parameters all have defaults.
 */
using UnityEngine;

public class GlanceableData
{
    public string displayName;
    public string displaySecondaryInfo;

    public bool isWitness;
    public bool isTreatment;

    public Core.TriageLevel tagLevel;
    public float bloodLevel;
    
    /// <summary>
    /// With no arguments, this gives empty strings, no witness, TriageLevel.NONE and a bloodLevel
    /// of 1. isTreatment is never set here and stays false.
    /// </summary>
    public GlanceableData(string displayName = "", string displaySecondaryInfo = "", bool isWitness = false, 
        Core.TriageLevel tagLevel = Core.TriageLevel.NONE,float bloodLevel = 1)
    {
        this.displayName = displayName;
        this.displaySecondaryInfo = displaySecondaryInfo;
        this.isWitness = isWitness;
        this.tagLevel = tagLevel;
        this.bloodLevel = bloodLevel;
    }
}
