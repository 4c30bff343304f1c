/*
 * Each physics step moves objects 0.01 units along world z through up to three toggles read every
 * FixedUpdate: a parallel transform job over SimplePatient objects, direct position writes to the
 * rigidbodies list on the main thread, and a grid of cloned experimental cubes. The SimplePatient
 * transform list is filled in Awake and searched again while empty. The cube list is built on the
 * first MoveCube step by cloning the object named Cube_EXPERIMENTAL.
 */
using System.Collections.Generic;
using System.Linq;
using Unity.Jobs;
using UnityEngine;
using UnityEngine.Jobs;

/// <summary>
/// Moves each transform 0.01 units along world z per scheduled run.
/// </summary>
public struct MoveYellowPeopleJob : IJobParallelForTransform
{
    /// <summary>
    /// The index is not needed because every transform gets the same offset.
    /// </summary>
    public void Execute(int index, TransformAccess transform)
    {
        transform.position += new Vector3(0.0f, 0.0f, 0.01f);
    }
}

public class MovementJob : MonoBehaviour
{
    List<Transform> transforms = new List<Transform>();
    List<Rigidbody> rigidbodies = new List<Rigidbody>();
    List<Rigidbody> cubes = new List<Rigidbody>();
    public bool UseJob;
    public bool UseMainThread;
    public bool MoveCube;
    /// <summary>
    /// Chooses, for the cubes only, between writing rb.position and calling MovePosition.
    /// </summary>
    public bool position;

    void Awake()
    {
        Debug.Log("MovementJob.Awake() is running");
        getYellowPeopsTransforms();
    }

    void FixedUpdate()
    {
        if (UseJob)
        {
            if (transforms.Count > 0)
            {
                // Built and disposed each physics step because TransformAccessArray holds native
                // memory.
                TransformAccessArray transformAccessArray = new TransformAccessArray(transforms.ToArray());
                MoveYellowPeopleJob moveJob = new MoveYellowPeopleJob();
                // The job system hands each transform in the array to Execute, possibly on worker
                // threads.
                JobHandle jobHandle = moveJob.Schedule(transformAccessArray);
                // Completed at once, so the job runs within this FixedUpdate.
                jobHandle.Complete();
                // Disposed only after Complete, since the job must not still be reading the native
                // array.
                transformAccessArray.Dispose();
            }
            else
            {
                // While no SimplePatient transforms are found, the search is repeated every
                // physics step.
                getYellowPeopsTransforms();
            }
        }

        if (UseMainThread)
        {
            if (rigidbodies.Count > 0)
            {
                foreach (Rigidbody rb in rigidbodies)
                {
                    rb.position += new Vector3(0.0f, 0.0f, 0.01f);
                }
            }
            else
            {
                getYellowPeopsTransforms();
                getRigidbodies();
            }
        }

        if (MoveCube)
        {
            if(cubes.Count > 0)
            {
                foreach (Rigidbody rb in cubes)
                {
                    if (position)
                    {
                        // Setting rb.position teleports the body; MovePosition moves it with
                        // interpolation and collision.
                        rb.position += new Vector3(0.0f, 0.0f, 0.01f);
                    }
                    else
                    {
                        rb.MovePosition(rb.position + new Vector3(0.0f, 0.0f, 0.01f));
                    }
                    
                }
            }
            else
            {
                // If no object has this name, Find returns null and the next line throws, so cubes
                // stays empty and the lookup repeats on the next step.
                GameObject cube = GameObject.Find("Cube_EXPERIMENTAL");
                cubes.Add(cube.GetComponent<Rigidbody>());
                GameObject spawnee = new GameObject();
                // Spawns a 5 by 100 grid, 500 copies one unit apart, in addition to the original
                // cube.
                for (float i = 0; i < 5; i++)
                {
                    for (float j = 0; j < 100; j++)
                    {
                        // Each copy is offset by j along x and i along z, so i=2, j=30 places it
                        // at the original position plus (30, 0, 2).
                        spawnee = Instantiate(cube, cube.transform.position + new Vector3(j, 0, i), cube.transform.rotation);
                        cubes.Add(spawnee.GetComponent<Rigidbody>());
                    }
                }
            }
        }

        
    }

    private void getYellowPeopsTransforms()
    {
        // Cleared first so a repeated search replaces the list instead of adding duplicates.
        transforms.Clear();
        foreach(SimplePatient sPat in GameObject.FindObjectsOfType<SimplePatient>())
        {
            transforms.Add(sPat.gameObject.transform);
        }
        Debug.Log("MovementJob.getYellowPeopsTransforms() transform.Count=" + transforms.Count.ToString());
    }

    private void getRigidbodies()
    {
        GameObject sPat = new GameObject();
        Rigidbody rb = new Rigidbody();
        Destroy(sPat);
    }

    private void setColliders(bool s)
    {
        foreach (Transform sPat in transforms)
        {
            // GetComponentsInChildren also returns colliders on the object itself, so the whole
            // hierarchy is switched together.
            foreach (Collider col in sPat.gameObject.GetComponentsInChildren<Collider>())
            {
                col.enabled = s;
            }
            Debug.Log("MovementJob.setColliders(" + s.ToString() + "): " + sPat.name);
        }
    }

}
