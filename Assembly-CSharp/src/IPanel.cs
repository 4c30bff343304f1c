/*
 * Scrollable panel that fills its content, scrolls by direction and applies icon changes.
 */
using UnityEngine;
using UnityEngine.UI;

public interface IPanel
{
    ScrollRect Rect { get; }
    Transform Content { get; }
    void Populate();
    void Scroll(int direction);
    void ApplyChanges(IIcon icon);
}
