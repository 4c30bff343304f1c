/*
 * Exposes add and delete entry points that pass through private helpers, all with empty bodies, so
 * each call returns without changing any state.
 */
using UnityEngine;


public class SynchedObject 
{

    void Start()
    {

    }

    public void DictAddSynchedObject()
    {
        CreateGo();
    }

    void CreateGo()
    {
        SetTransformHandle();
    }

    void SetTransformHandle()
    {

    }

    public void DictDelSynchedObject()
    {
        DestroyGo();

    }

    void DestroyGo()
    {
    }

    

    void Update()
    {

    }

    public void NewPostion()
    {

    }

    public void CurrentPostion()
    {

    }

    public void PreviousPostion()
    {

    }

}
