/*
 * Adds a single-level LODGroup at start so this object's MeshRenderer is culled when it gets small
 * on screen; without a MeshRenderer the component removes itself.
 */
using UnityEngine;

public class LODCullingUtil : MonoBehaviour
{
    public float ScreenPercentToCull = .09f;
    private LODGroup group;
    private MeshRenderer meshRenderer;

    void Start()
    {
        if ((meshRenderer = gameObject.GetComponent<MeshRenderer>()) != null)
        {
            LOD[] lods = new LOD[1];
            // With one LOD, the renderer shows above the threshold (0.09 of screen height by
            // default) and nothing shows below it.
            lods[0] = new LOD(ScreenPercentToCull, (new Renderer[] { meshRenderer }));

            group = gameObject.AddComponent<LODGroup>();
            group.SetLODs(lods);
        }
        else
            Destroy(this);
    }
}
