/*
 * Pressing Return reloads the live chaperone configuration from disk through OpenVR, then commits
 * that working copy back as live.
 */
using UnityEngine;
using Valve.VR;

public class VRConfigEditTest : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Return))
        {
            OpenVR.ChaperoneSetup.ReloadFromDisk(EChaperoneConfigFile.Live);
            OpenVR.ChaperoneSetup.CommitWorkingCopy(EChaperoneConfigFile.Live);
        }
    }
}
