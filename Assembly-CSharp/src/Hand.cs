/// <summary>
/// Identifies a hand; the implicit values are Left 0, Right 1 and None 2.
/// </summary>
public enum Hand
{
    Left,
    Right,
    None
}
