/*
 * Typed wrapper: the parent given at construction is passed to TypedElapsedAction each time the
 * timer elapses.
 */
using System;
using UnityEngine;

[Serializable]
public class TimerUpdate_Typed<T> : TimerUpdate
{
    public Action<T> TypedElapsedAction;

    protected T Parent;

    public TimerUpdate_Typed(float tickRate, T parent, Action<T> typedElapsedAction) : base(tickRate, null)
    {
        Parent = parent;
        ElapsedAction = OnTypedElapsedAction;
        TypedElapsedAction = typedElapsedAction;
    }

    public void OnTypedElapsedAction()
    {
        TypedElapsedAction(Parent);
    }
}
