/// <summary>
/// Door contract with separate open and close calls that take no arguments.
/// </summary>
public interface IDoor
{
    void Open();
    void Close();
}
