/*
 * Sizes and places the scorch projectors from the blast data. OnEnable finds the parent
 * IEDExplosionHandler if none is set, then calls SetParameters. IEDHandler also calls
 * SetParameters after storing network data in dataHolder.
 */
using Sfs2X.Entities.Data;
using UnityEngine;

public class IEDScorchHandler : MonoBehaviour
{
    public IEDExplosionHandler Parent;
    public Projector[] projector;
    public SFSObject dataHolder;
    public float Size { get; protected set; }

    private void OnEnable()
    {
        Parent = Parent != null ? Parent : GetComponentInParent<IEDExplosionHandler>();
        SetParameters();
    }

    /// <summary>
    /// Sets up the scorch effects initial size and placement, to the size modified in the ied data.
    /// </summary>
    public void SetParameters()
    {
        if(dataHolder != null)
        {
            var id = dataHolder.GetInt("playerID");
            var iedID = dataHolder.GetInt("IEDID");
            var armType = dataHolder.GetInt("armType");
            float sootScale = dataHolder.GetFloat("sootScale");
            float particleScale = dataHolder.GetFloat("particleScale");
            float radius = dataHolder.GetFloat("radius");
            float force = dataHolder.GetFloat("force");

            // Only sootScale is kept. Without dataHolder, Size keeps its last value.
            Size = sootScale;
        }
        for (int i = 0; i < projector.Length; ++i)
        {
            // The offset depends on whether an IEDExplosionHandler was found above this object.
            transform.localPosition = Parent == null ? new Vector3(0f, 1.8f, -0.88f) : 0.75f * Vector3.up;
            // Both projector sizes are Size times 4, capped at 20: a soot scale of 3 gives 12, and
            // 6 gives 20.
            projector[i].farClipPlane = Mathf.Min(Size * 4, 20);
            projector[i].orthographicSize = Mathf.Min(Size * 4, 20);
        }
    }
}
