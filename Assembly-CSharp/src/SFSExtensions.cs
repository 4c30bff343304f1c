/// <summary>
/// Holds the extension name FIRE_SIM as a mutable static field.
/// </summary>
public class SFSExtensions
{
    public static string FIRE_SIM = "fire";
}
