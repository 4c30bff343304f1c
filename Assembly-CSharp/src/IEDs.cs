/*
 * Keeps a networked object sending its position while the local player or a vehicle is inside its
 * trigger, and for six seconds after the last one leaves. Trigger callbacks count occupants and
 * toggle Active; Update then starts UpdateTimer, which calls SendPosRot after timer seconds and
 * clears update, so sends repeat about every timer seconds while Active.
 */
using UnityEngine;
using System.Collections;

public class IEDs : MonoBehaviour
{
    SFSNimsObject nimsobject;
    public int type = 5;
    public bool update;
    public float timer =.1f;
    public bool Active;
    float sleep = 6f;
    bool inrange;
    int occupants;
    Coroutine sleepRoutine;

    // Use this for initialization
    
    void Start()
    {
        // Expects an SFSNimsObject somewhere under the same root and pushes the Inspector type
        // value onto it.
        nimsobject = transform.root.GetComponentInChildren<SFSNimsObject>();
        nimsobject.type = type;
    }
    
    IEnumerator UpdateTimer(float timer)
    {
        yield return new WaitForSeconds(timer);
        nimsobject.SendPosRot();
        update = false;
    }

    IEnumerator SleepTimer(float timer)
    {
        yield return new WaitForSeconds(timer);
        if(!inrange)
        Active = false;
    }
    public void OnTriggerEnter(Collider col)
    {
        if (col.transform.root.name == "Actor_MyPlayer" || col.transform.root.tag == "Vehicle")
        {
            occupants++;
            inrange = true;
            Active = true;
            // Cancels a pending sleep so a quick re-entry keeps the object active.
            if (sleepRoutine != null)
            {
                StopCoroutine(sleepRoutine);
                sleepRoutine = null;
            }
        }
    }

    public void OnTriggerExit(Collider col)
    {
        if (col.transform.root.name == "Actor_MyPlayer" || col.transform.root.tag == "Vehicle")
        {
            occupants--;
            if (occupants > 0)
                return;
            // Resets to zero so extra exits cannot drive the count negative.
            occupants = 0;
            inrange = false;
            
            if (sleepRoutine != null)
                StopCoroutine(sleepRoutine);
            // SleepTimer clears Active after sleep seconds only if nothing has re-entered by then.
            sleepRoutine = StartCoroutine(SleepTimer(sleep));

            
        }
    }
    // Update is called once per frame
    
    void Update()
    {

        if (Active && !update)
        {
            StartCoroutine(UpdateTimer(timer));
            update = true;
        }
    }
    
}
