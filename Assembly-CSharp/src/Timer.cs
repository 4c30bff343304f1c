/*
 * Base timer that adds frame time to Tick and runs ElapsedAction each time Tick reaches TickRate,
 * then starts again from zero. StartTimer and StopTimer add or remove its UpdateTimer on
 * TimerManager.main, which calls it once per frame.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class Timer: ITimer
{
    public delegate void OnUpdateTimers();

    [field: SerializeField]
    public float Tick { get; protected set; }

    [field: SerializeField]
    public float TickRate { get; protected set; }

    [field: SerializeField]
    public bool IsRunning { get; protected set; }

    [field: SerializeField]
    protected Action ElapsedAction { get; set; }

    public Timer(float tickRate, Action elapsedAction)
    {
        Tick = 0;
        TickRate = tickRate;
        ElapsedAction = elapsedAction;
    }

    public void OnElapsed()
    {
        if (ElapsedAction != null)
            ElapsedAction();
    }

    public virtual void UpdateTimer()
    {
        Tick += Time.deltaTime;
        CheckTimer();
    }

    protected void CheckTimer()
    {
        // Tick resets to zero rather than subtracting TickRate, so overshoot is dropped: with
        // TickRate 1 and Tick 1.02, the action runs and Tick becomes 0.
        if (Tick >= TickRate)
        {
            if (ElapsedAction != null)
                ElapsedAction();

            Reset();
        }
    }

    public void Reset()
    {
        Tick = 0;
    }

    public void UpdateElapsedAction(Action action)
    {
        ElapsedAction = action;
    }

    public void UpdateTickRate(float newRate)
    {
        TickRate = newRate;
    }

    public void StartTimer()
    {
        // The manager is called before IsRunning changes because it ignores timers already marked
        // running; setting the flag first would skip registration. Without a manager the flag
        // still changes, but nothing updates the timer.
        if (TimerManager.main != null)
            TimerManager.main.StartTimer(this);
        IsRunning = true;
    }

    public void StopTimer()
    {
        // Same order as StartTimer: the manager skips timers already marked stopped.
        if (TimerManager.main != null)
            TimerManager.main.StopTimer(this);
        IsRunning = false;
    }
}
