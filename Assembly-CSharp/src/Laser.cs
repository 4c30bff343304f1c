using UnityEngine;

/// <summary>
/// placeholder for later changes to use with asset bundles (instead of square primitives)
/// and any other forms of object pointing or control.
/// </summary>
public class Laser : MonoBehaviour
{
    private Color initialColor;
    private Color hitPlayerColor;

    private Renderer renderComponent;

    private void Start()
    {
        renderComponent = GetComponent<Renderer>();

        // Reading .material makes a per-renderer instance, so color changes stay on this laser.
        initialColor = renderComponent.material.color;
        hitPlayerColor = Color.red;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            renderComponent.material.color = hitPlayerColor;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Any player leaving resets the color, even if another player is still inside.
        if (other.tag == "Player")
        {
            renderComponent.material.color = initialColor;
        }
    }
}
