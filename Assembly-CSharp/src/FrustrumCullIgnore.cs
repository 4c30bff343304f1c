using UnityEngine;

/// <summary>
/// Stretches the skinned mesh bounds so the model is not frustum culled.
/// </summary>
public class FrustrumCullIgnore : MonoBehaviour
{
    void Start()
    {
        // This skinned mesh renderer forces the model to always be rendered.
        // A bit of a dirty fix, but works for now.
        var skinnedMeshRenderer = gameObject.GetComponent<SkinnedMeshRenderer>();
        // The size is 500 on each axis, so the extents are 250 around the local origin.
        Bounds bounds = new Bounds(new Vector3(0f, 0f, 0f), new Vector3(1f, 1f, 1f) * 500);
        skinnedMeshRenderer.localBounds = bounds;
    }

    void Update()
    {

    }
}
