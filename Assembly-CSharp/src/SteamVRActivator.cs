using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Initializes the scene on game startup outside the start menu (turns off the monitor camera and compass, and activates the vr objects)
/// </summary>
public class SteamVRActivator : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        // In the start menu the desktop camera and compass stay active.
        if (SceneManager.GetActiveScene().name != "StartMenu")
        {
            VRSetup();
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Function that turns off the camera and activates all vr objects and functions on the main player.
    /// </summary>
    void VRSetup()
    {
        // Find returns only active objects; if either name is missing or already inactive, this
        // throws and stops the rest.
        GameObject.Find("Main Camera").SetActive(false);
        GameObject.Find("Compass").SetActive(false);
        // Fails if Actor_MyPlayer or its VRObjectReferences is absent.
        GameObject.Find("Actor_MyPlayer").GetComponent<VRObjectReferences>().ActivateObjects();
        
    }
}
