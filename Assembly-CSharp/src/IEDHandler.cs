/*
 * Runs one improvised explosive device from arming to blast. ArmIED picks the path: detonate at
 * once, arm a trigger volume that fires when a Player or Patient enters it, or start a timer. Each
 * path ends in DetonateIED, which waits for Global.SceneLoaderComplete if the scene is still
 * loading. On detonation the mesh is swapped for detached death and scorch clones and an explosion
 * effect is chosen through the IEDExplosionManager on this object. With physics on, patients
 * inside template.effectRadius with a clear raycast from originPoint also get a random injury.
 */
using Sfs2X.Entities.Data;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class IEDHandler : MonoBehaviour
{
    /// <summary>
    /// Found in Start as the first active IEDController in the scene. DetonateIED removes this
    /// handler from that controller's IEDsInScene list.
    /// </summary>
    private IEDController controller;
    /// <summary>
    /// Expected on the same GameObject. OnDetonate asks it to map template.effect to an effect
    /// index.
    /// </summary>
    private IEDExplosionManager vfxManager;
    /// <summary>
    /// Holds the values that are read at blast time: effect type, arm timer, trigger bounds, effect
    /// radius, and the soot, particle and force scales.
    /// </summary>
    public IED template;
    [SerializeField]
    private int maxAttempts = 5;
    #region References
    [Space(10)]
    [Header("Referneces")]
    [SerializeField]
    private GameObject mesh;
    [SerializeField]
    private GameObject deathClone;
    [SerializeField]
    private GameObject scorchClone;
    [SerializeField]
    private GameObject physicsObjs; 
    #endregion
    [SerializeField]
    private Transform originPoint;
    /// <summary>
    /// Used in place of an instantiated prefab when the effect maps to index 3, so that effect must
    /// already exist in the scene.
    /// </summary>
    [SerializeField]
    private IEDExplosionHandler optionalVFXRef;
    [Space(10)]
    public bool isTriggerIED;
    /// <summary>
    /// Set by SetIEDPhysics. Only when this is true does detonation release the physics objects and
    /// assign injuries.
    /// </summary>
    public bool usesPhysics; 
    private Ray ray;
    /// <summary>
    /// Scratch result shared by CheckForPatient and OnDrawGizmos.
    /// </summary>
    private RaycastHit hit;
    [SerializeField]
    private LayerMask affectedLayers;
    [SerializeField]
    private bool isPatientDetected;
    [SerializeField]
    private int attemptIndex;
    private bool isDetonated;

    private void Start()
    {
        controller = FindObjectOfType<IEDController>();
        vfxManager = GetComponent<IEDExplosionManager>();     
    }

    /// <summary>
    /// Needs an enabled trigger collider, which ArmTriggerIED provides through
    /// template.triggerBounds. Contacts before arming, or with other tags, do nothing.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (isTriggerIED)
        {
            if (other.CompareTag("Player")|| other.CompareTag("Patient"))
            {
                DetonateIED();
            }
        }
    }

    /// <summary>
    /// Arms the ied.
    /// </summary>
    public void ArmIED(IED.ArmType _command, SFSObject data)
    {
        switch (_command)
        {
            case IED.ArmType.DETONATE:
                // Passing true also finds an inactive scorch handler, unlike the lookups in
                // OverrideIEDValues and OnDetonate. This lets the network data be stored even
                // while the scorch object is still inactive.
                var scorchHandler = GetComponentInChildren<IEDScorchHandler>(true);
                if (scorchHandler != null)
                {
                    if (data.ContainsKey("IEDObject"))
                    {
                        // The nested IEDObject carries the blast parameters. SetParameters keeps
                        // only its sootScale, as the scorch size.
                        var sfs = (SFSObject)data.GetSFSObject("IEDObject");
                        scorchHandler.dataHolder = sfs;
                        scorchHandler.SetParameters();
                    }
                }
                Debug.Log(IED.ArmType.DETONATE);
                DetonateIED();
                break;
            case IED.ArmType.TRIGGER:
                Debug.Log(IED.ArmType.TRIGGER);
                // Both steps are needed: OnTriggerEnter checks this flag, and the collider reports
                // contacts only once it is enabled.
                isTriggerIED = true;
                ArmTriggerIED();
                break;
            case IED.ArmType.TIMER:
                Debug.Log(IED.ArmType.TIMER);
                // Detonation follows template.armTimer seconds later. Deactivating this object
                // before then stops the coroutine, and the device does not go off.
                StartCoroutine(IArmTimerIED());
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Arms the ieds physics effect.
    /// </summary>
    public void SetIEDPhysics()
    {
        usesPhysics = true;
    }

    /// <summary>
    /// Overrides the ied effect and structuruel damage prewrites.
    /// </summary>
    public void OverrideIEDValues(float _sootScale, float _particleScale, float _radius, float _force)
    {
        // These writes change the blast only if made before detonation, because OnDetonate and the
        // injury checks read template at that moment.
        template.sootScale = _sootScale;
        template.particleScale = _particleScale;
        template.effectRadius = _radius;
        template.forceMultiplier = _force;
        // Only an active child scorch handler is refreshed here. It re-reads its own dataHolder,
        // not the values set above.
        GetComponentInChildren<IEDScorchHandler>()?.SetParameters();
    }

    /// <summary>
    /// Arms the ied to use the trigger bounds.
    /// </summary>
    private void ArmTriggerIED()
    {
        template.triggerBounds.enabled = true;
    }

    /// <summary>
    /// Arms the associated timer from the ied.
    /// </summary>
    private IEnumerator IArmTimerIED()
    {
        yield return new WaitForSeconds(template.armTimer);
        DetonateIED();
    }

    /// <summary>
    /// Detonates the associated ied.
    /// </summary>
    private void DetonateIED()
    {
        // A device goes off once; a later trigger contact, timer or command finds it spent.
        if (isDetonated)
            return;
        isDetonated = true;
        // Globals are assigned while the scene wakes, so before the loader finishes, the blast is
        // handed to IDetonateOnLoad.
        if (Global.SceneLoaderComplete)
        {
            Debug.Log("Boom");
            // Once removed, the spent device no longer appears in IEDsInScene listings.
            controller.IEDsInScene.Remove(this);
            mesh.SetActive(false);
            // Unparenting before activating leaves each clone standing in the world independently
            // of this object's hierarchy once the mesh is hidden.
            deathClone.transform.parent = null;
            deathClone.SetActive(true);
            scorchClone.SetActive(true);
            scorchClone.transform.parent = null;
            OnDetonate();
        }
        else
        {
            StartCoroutine(IDetonateOnLoad());
        }
    }
    /// <summary>
    /// Waits until the scene is loaded to detonate the effect. (this is because globals get assigned in the awake phase of the scene)
    /// </summary>
    private IEnumerator IDetonateOnLoad()
    {
        // WaitUntil re-evaluates the flag once per frame until the loader reports completion.
        yield return new WaitUntil(() => { return Global.SceneLoaderComplete; });
        controller.IEDsInScene.Remove(this);
        mesh.SetActive(false);
        deathClone.transform.parent = null;
        deathClone.SetActive(true);
    }

    /// <summary>
    /// Manages all the actions called by the detonate function.
    /// </summary>
    private void OnDetonate()
    {
        // Only this branch releases the physics children and assigns injuries. The effect
        // selection is the same in both branches.
        if (usesPhysics)
        {
            for (int i = 0; i < physicsObjs.transform.childCount; i++)
            {
                // Each child moves to the AffectedByForce layer and starts its SFSObjSyncHandler
                // transform updates. Every child must have that component.
                physicsObjs.transform.GetChild(i).gameObject.layer = LayerMask.NameToLayer("AffectedByForce");
                physicsObjs.transform.GetChild(i).GetComponent<SFSObjSyncHandler>().StartUpdatingTransform();
            }
            // SetIEDEffect sets targetIndex to 0–3 for BURIED, CHEMICAL, FRAG and INCENDAIRY. For
            // any other effect it returns null and targetIndex keeps its previous value.
            vfxManager.SetIEDEffect(template.effect);
            // Index 3 uses the prepared optionalVFXRef where it stands instead of spawning a copy,
            // so it is not moved to originPoint.
            if (vfxManager.targetIndex == 3)
            {
                IEDExplosionHandler handler = optionalVFXRef;
                handler.SetOverrideValues(template.sootScale, template.particleScale, template.forceMultiplier);
                handler.InitializeEffect();
            }
            else
            {
                // The prefab copy is a new root object. Its overrides are set before
                // InitializeEffect, which scales the particles, multiplies the collider force and
                // detaches the scorch decal.
                var explosionEffect = Instantiate(vfxManager.explosionEffectObjs[vfxManager.targetIndex]);
                IEDExplosionHandler handler = explosionEffect.GetComponent<IEDExplosionHandler>();
                handler.SetOverrideValues(template.sootScale, template.particleScale, template.forceMultiplier);
                handler.transform.position = originPoint.position;
                handler.InitializeEffect();
            }
            // All checks in this coroutine run before its single yield, so injuries are assigned
            // during this call.
            StartCoroutine(IAssignInjuriesOneOff());
        }
        else
        {
            vfxManager.SetIEDEffect(template.effect);
            if (vfxManager.targetIndex == 3)
            {
                IEDExplosionHandler handler = optionalVFXRef;
                handler.SetOverrideValues(template.sootScale, template.particleScale, template.forceMultiplier);
                handler.InitializeEffect();
            }
            else
            {
                var explosionEffect = Instantiate(vfxManager.explosionEffectObjs[vfxManager.targetIndex]);
                IEDExplosionHandler handler = explosionEffect.GetComponent<IEDExplosionHandler>();
                handler.SetOverrideValues(template.sootScale, template.particleScale, template.forceMultiplier);
                handler.transform.position = originPoint.position;
                handler.InitializeEffect();
            }

        }


        // Refreshes an active scorch handler after the clones are switched on, using whatever
        // dataHolder ArmIED stored.
        var iedScorch = GetComponentInChildren<IEDScorchHandler>();
        if (iedScorch != null)
        {
            iedScorch?.SetParameters();
        }
    }

    /// <summary>
    /// Checks for patients affected and gives them injuries.
    /// </summary>
    private IEnumerator IAssignInjuriesOverTime()
    {
        // Candidates are taken once, by straight-line distance from this transform strictly under
        // effectRadius. Patients who come into range later are not added.
        List<PatientBase> patients = new List<PatientBase>(Global.Patient.Patients.FindAll(patient => Vector3.Distance(patient.transform.position, transform.position) < template.effectRadius).ToList());
        Dictionary<PatientBase, int> attempts = new Dictionary<PatientBase, int>();
        for (int i = 0; i < patients.Count; i++)
        {
            attempts.Add(patients[i], 0);
        }
        while (attempts.Count > 0)
        {
            // Iterates over a copy because entries are removed or updated inside the loop. Example
            // with maxAttempts 5: a patient blocked on every pass is checked five times, its count
            // going from 0 to 5, and is removed on the sixth pass, about 0.5 s after the start. A
            // clear line on any pass injures the patient once and removes them.
            foreach (var patient in attempts.ToList())
            {
                var attemptCount = patient.Value;
                var key = patient.Key;
                if (attemptCount < maxAttempts)
                {
                    if (CheckForPatient(key))
                    {
                        key.assignRandomInjury();
                        Debug.DrawRay(originPoint.position, key.anchor.position - originPoint.position, Color.green, 2);
                        attempts.Remove(key);
                    }
                    else
                    {
                        attempts[key] = attemptCount + 1;
                    }
                }
                else
                {
                    attempts.Remove(key);
                }
            }
            yield return new WaitForSeconds(.1f);
        }

    }

    /// <summary>
    /// Assigns injuries to players within range in a one-off instance.
    /// </summary>
    private IEnumerator IAssignInjuriesOneOff()
    {
        // Same strict distance filter as the over-time version, but each patient gets a single
        // line-of-sight check.
        List<PatientBase> patients = new List<PatientBase>(Global.Patient.Patients.FindAll(patient => Vector3.Distance(patient.transform.position, transform.position) < template.effectRadius).ToList());
        for (int i = 0; i < patients.Count; i++)
        {
            var patient = patients[i];
            if (CheckForPatient(patient))
            {
                patient.assignRandomInjury();
                Debug.DrawRay(originPoint.position, patient.anchor.position - originPoint.position, Color.green, 2);
                    
            }
        }
        yield return null;
    }

    /// <summary>
    /// Checks if the associated patient is being affected by the blast.
    /// </summary>
    private bool CheckForPatient(PatientBase patient)
    {
        isPatientDetected = false;
        // The ray aims at the patient's anchor with no length limit. Only the first hit on
        // affectedLayers counts, and only if it is tagged Patient, so other objects in between
        // block it. A different Patient-tagged collider hit first still counts.
        if (Physics.Raycast(originPoint.position, patient.anchor.position - originPoint.position, out hit, Mathf.Infinity, affectedLayers))
        {
            if (hit.transform.CompareTag("Patient"))
            {
                isPatientDetected = true;
            }
        }
        return isPatientDetected;
    }

    /// <summary>
    /// Editor view: a red sphere for effectRadius and a black ray to each patient in range, redrawn
    /// in green when CheckForPatient finds a clear line. Each draw raycasts and overwrites
    /// isPatientDetected and hit.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, template.effectRadius);

        foreach (var patient in Global.Patient.Patients)
        {
            isPatientDetected = false;
            if (Vector3.Distance(patient.transform.position, transform.position) < template.effectRadius)
            {
                Gizmos.color = Color.black;
                Gizmos.DrawRay(originPoint.position, patient.anchor.position - originPoint.position);
                if (CheckForPatient(patient))
                {
                    Gizmos.color = Color.green;
                    Gizmos.DrawRay(originPoint.position, patient.anchor.position - originPoint.position);
                }

            }
        }

    }
}
