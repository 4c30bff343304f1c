/*
 * On Start, this marker shows or hides its whole object tree by switching every Renderer and
 * Collider on or off to match the Visible field.
 */
using UnityEngine;

public class PatientStartPoint : MonoBehaviour
{
    public bool Visible = true;

    // Use this for initialization
    void Start()
    {
        SetVisible(gameObject, Visible);
    }

    /// <summary>
    /// Works on any GameObject passed in. GetComponentsInChildren includes g itself but skips
    /// inactive children, so those keep their current state.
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
