using UnityEngine;
using Sfs2X.Entities.Data;

public class ChangeSkin : MonoBehaviour
{
    public Material InjuredMaterial;

    // Start is called before the first frame update
    void Start()
    {

    }

    public void ChangeMaterial()
    {
        // Assigning sharedMaterial swaps the renderer's material without creating a per-object
        // copy.
        GetComponent<Renderer>().sharedMaterial = InjuredMaterial;
    }

}
