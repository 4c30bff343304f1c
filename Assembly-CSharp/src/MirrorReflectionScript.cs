/*
 * Has a MirrorCameraScript under the parent object render the mirror whenever this object renders.
 */
using UnityEngine;

public class MirrorReflectionScript : MonoBehaviour
{
    private MirrorCameraScript childScript;

    void Start() {
       //Gets child script
       childScript = gameObject.transform.parent.gameObject.GetComponentInChildren<MirrorCameraScript>();

       if(childScript == null) {
           Debug.LogError("Child script (MirrorCameraScript) should be in sibling object");
       }
    }

    /// <summary>
    /// Unity calls this for each camera about to render this object.
    /// </summary>
    void OnWillRenderObject() {
        childScript.RenderMirror();  // Calls function in child
    }
}
