/*
 * Scrolls a ScrollRect horizontally in steps that shrink as its content grows, so each step moves
 * about the same distance on screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class BasicPanel : MonoBehaviour, IPanel
{
    [SerializeField] private ScrollRect rect;
    [SerializeField] private Transform content;

    public ScrollRect Rect { get { return rect; } }
    public Transform Content { get { return content; } }

    private float originalSpeed;
    private float originalWidth;

    private void Start()
    {
        originalSpeed = 0.025f;
        // This width is the reference for Scroll, so Start must run before the content is resized.
        originalWidth = rect.content.rect.width;
    }

    public void Populate()
    {
        
    }

    public void Scroll(int direction)
    {
        // The step is the base speed divided by how many times wider the content is than at Start.
        // For example, content grown from 1000 to 2000 gives 0.025 / 2 = 0.0125 per call. The
        // position is then clamped to 0..1.
        rect.horizontalNormalizedPosition += (direction * (originalSpeed / (rect.content.rect.width / originalWidth)));
        rect.horizontalNormalizedPosition = Mathf.Clamp(rect.horizontalNormalizedPosition, 0f, 1f);
    }

    public void ApplyChanges(IIcon icon)
    {

    }
}
