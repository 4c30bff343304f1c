/*
 * A named start marker. On Start it renames its GameObject to Name, then shows or hides the
 * object's renderers and colliders to match Visible.
 */
using UnityEngine;

public class PlayerStartPoint : MonoBehaviour
{
    public string Name = "";
    public bool Visible = true;

    // Use this for initialization
    void Start()
    {
        // The rename happens only in Start, so any lookup by name before then sees the scene name.
        // An empty Name leaves the object with an empty name.
        gameObject.name = Name;
        SetVisible(gameObject, Visible);
    }

    /// <summary>
    /// Only active objects under g are toggled, because GetComponentsInChildren skips inactive
    /// children.
    /// </summary>
    public void SetVisible(GameObject g, bool visible)
    {
        Renderer[] renders = g.GetComponentsInChildren<Renderer>();
        Collider[] colliders = g.GetComponentsInChildren<Collider>();
        for (int i = 0; i < renders.Length; i++)
            renders[i].enabled = visible;
        for (int i = 0; i < colliders.Length; i++)
            colliders[i].enabled = visible;
    }
}
