/// <summary>
/// Door contract that sets its open state from a single boolean.
/// </summary>
public interface DoorInterface
{
    void Open(bool open);
}
