/// <summary>
/// Contract exposing one settable boolean, TQpresent.
/// </summary>
public interface ThrottleQuadInterface
{
    bool TQpresent { get; set; }
}
