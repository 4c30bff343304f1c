/*
 * Timer variant whose UpdateTimer adds Time.deltaTime on each call and checks for elapse as the
 * base does.
 */
using System;
using UnityEngine;

[Serializable]
public class TimerUpdate : Timer
{
    public TimerUpdate(float tickRate, Action elapsedAction) : base(tickRate, elapsedAction)
    {
    }

    public override void UpdateTimer()
    {
        this.Tick += Time.deltaTime;
        CheckTimer();
    }
}
