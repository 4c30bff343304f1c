/*
 * Offers a static MonitorPickup entry point for a patient; its body does nothing.
 */
using Google.FlatBuffers;
using Sfs2X.Core;
using UnityEngine;

public class PickupStatusMonitor : MonoBehaviour
{
    public static void MonitorPickup(PatientBase p)
    {
        
    }
}
