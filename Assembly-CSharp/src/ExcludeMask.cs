using UnityEngine;

/// <summary>
/// Puts every child renderer into render queue 3002, just after the transparent queue start of
/// 3000, so it draws after default transparent objects.
/// </summary>
public class ExcludeMask : MonoBehaviour
{
    public Renderer[] renderers;
    // Start is called before the first frame update
    void Start()
    {
        renderers = GetComponentsInChildren<Renderer>();

        foreach (Renderer r in renderers) {
            // Accessing .material makes a per-renderer copy, so shared materials stay unchanged.
            r.material.renderQueue = 3002;
        }

    }
}
