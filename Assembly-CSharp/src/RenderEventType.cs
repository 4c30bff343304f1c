/// <summary>
/// The first four names alias values 0 to 3, which InitRenderThread through LeftEyeEndFrame also
/// hold.
/// </summary>
public enum RenderEventType 
{
    BeginFrame = InitRenderThread,
    EndFrame = Pause,
    Initialize = Resume,
    Destroy = LeftEyeEndFrame,
    InitRenderThread = 0,
    Pause,
    Resume,
    LeftEyeEndFrame,
    RightEyeEndFrame,
    TimeWarp,
    PlatformUI,
    PlatformUIConfirmQuit
}
