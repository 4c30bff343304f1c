/*
 * Timer that hands a fixed parent object to its elapsed callback by routing the base untyped
 * action to OnTypedElapsedAction.
 */
using System;
using UnityEngine;

[Serializable]
public class TimerFixedUpdate_Typed<T> : TimerFixedUpdate
{
    public Action<T> TypedElapsedAction;

    protected T Parent;

    public TimerFixedUpdate_Typed(float tickRate, T parent, Action<T> typedElapsedAction) : base(tickRate, null)
    {
        Parent = parent;
        // The base constructor receives null; the wrapper is set here so CheckTimer calls it.
        ElapsedAction = OnTypedElapsedAction;
        TypedElapsedAction = typedElapsedAction;
    }

    public void OnTypedElapsedAction()
    {
        TypedElapsedAction(Parent);
    }
}
