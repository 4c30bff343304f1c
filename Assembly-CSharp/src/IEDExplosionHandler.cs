using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays a blast effect scaled by per-device overrides and leaves a scorch decal behind in the
/// world.
/// </summary>
public class IEDExplosionHandler : MonoBehaviour
{
    public float sootScale;
    public float particleScale;
    public float forceMultiplier;

    [SerializeField]
    private GameObject scorchDecal;
    [SerializeField]
    private List<ParticleSystem> particleSystems = new List<ParticleSystem>();
    [SerializeField]
    private ParticleSystem vfx_force;

    /// <summary>
    /// Sets the override values of the explosion.
    /// </summary>
    public void SetOverrideValues(float _sootScale, float _particleScale, float _forceMultiplier)
    {
        // These values are only stored here; they take effect when InitializeEffect runs, so set
        // them first.
        sootScale = _sootScale;
        particleScale = _particleScale;
        forceMultiplier = _forceMultiplier;

    }
    /// <summary>
    /// Initializes the effect called after the ied data is transfered to the local key-pair values.
    /// </summary>
    public void InitializeEffect()
    {
        // The collision module is a struct handle onto the live system, so the multiply writes
        // straight to vfx_force.
        var collisionSettings = vfx_force.collision;
        // Multiplies rather than assigns, so calling InitializeEffect twice compounds the force.
        collisionSettings.colliderForce *= forceMultiplier;

        foreach (var item in particleSystems)
        {
            // Also multiplicative: a particleScale of 2 run twice leaves children at four times
            // their size.
            item.gameObject.transform.localScale *= particleScale;
            item.Play();
        }
        // Y stays 1 so only the ground footprint grows; a sootScale of 3 gives a 3 by 3 mark.
        scorchDecal.gameObject.transform.localScale = new Vector3(sootScale, 1, sootScale);
        scorchDecal.SetActive(true);
        // Detached after activation so the mark stays put when the effect object is destroyed.
        scorchDecal.transform.parent = null;
    }
}
