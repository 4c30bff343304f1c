/// <summary>
/// Screen contract: activation and deactivation hooks plus a draw call.
/// </summary>
public interface IScreen 
{
    void OnScreenActivate();
    void OnScreenDeactivate();
    void Draw();
}
