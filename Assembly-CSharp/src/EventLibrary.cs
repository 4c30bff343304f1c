/*
 * Static delegate fields that serve as a shared event hub: code subscribes by combining a handler
 * into a field and raises the event by invoking that field. These are plain fields, not events, so
 * any code may also replace or invoke them, and a field with no handlers is null.
 */
using UnityEngine;

public static class EventLibrary
{
    public delegate void AdjustArmsEvent(int sign);
    public delegate void AdjustFloorEvent(float increment);
    public delegate void PaintToggleButtonPressed(bool state);
    public delegate void ResetPaintButtonPressedEvent();
    public delegate void ScaleButtonPressedEvent();
    public delegate void TeleportButtonPressedEvent(Transform destination);
    public delegate void ToggleDoorLockEvent(bool state);
    public delegate void ToggleDoorOpenEvent(bool state);

    public static ScaleButtonPressedEvent OnScaleButtonPressed;
    public static ToggleDoorLockEvent OnToggleDoorLocks;
    public static ResetPaintButtonPressedEvent OnResetPaint;
    public static PaintToggleButtonPressed OnPaintToggled;
    public static ToggleDoorLockEvent OnToggleDoorsOpen;
    public static AdjustArmsEvent OnArmsAdjusted;
    public static AdjustFloorEvent OnFloorAdjusted;
    public static TeleportButtonPressedEvent OnTeleportButtonPressed;
}
