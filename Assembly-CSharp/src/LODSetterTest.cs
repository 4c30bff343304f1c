/*
 * Pressing L fills the LOD levels of this object's LODGroup with renderers from the assigned
 * objects, one object per level.
 */
using UnityEngine;

public class LODSetterTest : MonoBehaviour
{
    private LODGroup group;
    [SerializeField]
    private GameObject[] renderers;

    void Start()
    {
        group = GetComponent<LODGroup>();
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.L))
        {
            AddRenderers();
        }
    }

    /// <summary>
    /// Entry i supplies the renderers on that object for LOD level i; the edited levels are then
    /// written back and the bounds are recomputed to fit the new renderers.
    /// </summary>
    private void AddRenderers()
    {
        LOD[] lods = group.GetLODs();

        for(int i = 0; i < renderers.Length; i++)
        {
                lods[i].renderers = renderers[i].GetComponents<Renderer>();
        }

        group.SetLODs(lods);
        group.RecalculateBounds();
    }
}
