/*
 * Acts as the shared base for the data records, carrying an optional nested record in dataToSend
 * and offering one accessor per record type to view the object as that type.
 */
using System;
using UnityEngine;
using Sfs2X;
using Sfs2X.Core;

[Serializable]
public class SFSData : ISFSData
{
    // implementation of other SFS datasets should follow the pattern shown here
    
    [SerializeField] SFSData _dataToSend;
    /// <summary>
    /// A plain wrapper around the serialized backing field, which lets Unity serialize the value.
    /// </summary>
    public SFSData dataToSend
    {
        get{
            return _dataToSend;
        }
        set{
            _dataToSend = value;
        }
    }

    public SFSSimulation SFSSimulation()
    {
        // Each accessor is a direct cast. If the object's runtime type does not match, it throws
        // InvalidCastException.
        return (SFSSimulation)this;
    }
    public SFSUnit       SFSUnit()
    {
        return (SFSUnit)this;
    }
    public SFSScene      SFSScene()
    {
        return (SFSScene)this;
    }
    public SFSSituation  SFSSituation()
    {
        return (SFSSituation)this;
    }
    public SFSLocation   SFSLocation()
    {
        return (SFSLocation)this;
    }
    public SFSOverlay    SFSOverlay()
    {
        return (SFSOverlay)this;
    }
    public SFSPreview    SFSPreview()
    {
        return (SFSPreview)this;
    }
    public SFSScba       SFSScba()
    {
        return (SFSScba)this;
    }
    public PlayerInfo    SFSPlayer()
    {
        return (PlayerInfo)this;
    }
}
