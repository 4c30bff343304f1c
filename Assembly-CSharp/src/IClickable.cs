/// <summary>
/// Clickable object that highlights, unhighlights and selects, keeping its highlight flag.
/// </summary>
public interface IClickable
{
    bool isHighlighted {get; set;}
    void Highlight();
    void Unhighlight();
    void Select();
}
