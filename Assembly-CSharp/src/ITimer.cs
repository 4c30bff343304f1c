/// <summary>
/// Timer contract: tick and rate, a running flag, manual update, start, stop and reset, and an
/// elapsed callback.
/// </summary>
public interface ITimer
{
    float Tick { get; }
    float TickRate { get; }
    bool IsRunning { get; }
    void OnElapsed();
    void UpdateTimer();
    void Reset();
    void StopTimer();
    void StartTimer();
}
