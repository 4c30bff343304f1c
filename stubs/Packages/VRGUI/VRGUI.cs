// Stand-in for VRGUI (Oculus-era VR GUI helper, global namespace): the base class whose OnVRGUI a subclass overrides; no GUI is rendered into VR.
using UnityEngine;

public class VRGUI : MonoBehaviour
{
    public virtual void OnVRGUI()
    {
    }
}
