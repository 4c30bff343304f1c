/*
 * Timer variant whose UpdateTimer adds Time.deltaTime and checks for elapse as the base does.
 */
using System;
using UnityEngine;

[Serializable]
public class TimerFixedUpdate : Timer
{
    public TimerFixedUpdate(float tickRate, Action elapsedAction) : base(tickRate, elapsedAction)
    {
    }

    public override void UpdateTimer()
    {
        this.Tick += Time.deltaTime;
        CheckTimer();
    }
}
