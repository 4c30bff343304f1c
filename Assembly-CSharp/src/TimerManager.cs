/*
 * Timer driver: Awake stores this instance in main, timers subscribe their UpdateTimer to one
 * delegate, and Update invokes that delegate once per frame.
 */
using UnityEngine;

[System.Serializable]
public class TimerManager : MonoBehaviour
{
    public Timer.OnUpdateTimers OnUpdateTimers;

    public static TimerManager main { get; protected set; }

    void Awake()
    {
        main = this;
    }

    private void Update()
    {
        if (OnUpdateTimers != null)
            OnUpdateTimers();
    }

    public void StartTimer(Timer timer)
    {
        // Null or running timers are ignored, so Timer.StartTimer subscribes a timer at most once.
        if (timer == null || timer.IsRunning == true)
            return;
        OnUpdateTimers += timer.UpdateTimer;
    }

    public void StopTimer(Timer timer)
    {
        if (timer == null || timer.IsRunning == false)
            return;
        OnUpdateTimers -= timer.UpdateTimer;
    }
}
