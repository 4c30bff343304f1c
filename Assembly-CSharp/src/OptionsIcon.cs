/*
 * A touchable icon inside a scroll panel. At Start it finds its parent IPanel, and each frame it
 * enables its BoxCollider only while its x position lies within the panel's visible area, so a
 * hand can trigger only icons that are on view. A PlayerHand entering it hands the icon to the
 * panel's ApplyChanges. Select and Deselect colour it blue or black.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsIcon : MonoBehaviour, IIcon
{
    /// <summary>
    /// Set in the inspector, but panels may overwrite it through AssetID; OptionPanel stores the
    /// row position here.
    /// </summary>
    [SerializeField] private string assetID;
    [SerializeField] private AssetObjectTypes.ObjectTypes objectType;
    [SerializeField] private AssetObjectTypes.Orientations orientation;

    private IPanel parentPanel;
    private RectTransform rectTransform;
    private RectTransform parentRect;

    public IPanel Parent { get { return parentPanel; } }
    public string AssetID
    {
        get { return assetID; }
        set { assetID = value; }
    }
    public AssetObjectTypes.ObjectTypes Type { get { return objectType; } }
    public AssetObjectTypes.Orientations Orientation { get { return orientation; } }

    private void Start()
    {
        // Update relies on both references, so Start must have run before the first Update.
        parentPanel = transform.GetComponentInParent<IPanel>();
        rectTransform = GetComponent<RectTransform>();
    }

    private void Update()
    {
        // -20f is a magic number for preventing errors adjust based on needs
        if (parentPanel.Rect.content.localPosition.x >= (-rectTransform.localPosition.x - 20f))
        {
            // For example, an icon at x 475 in a 700-wide viewport stays enabled while the content
            // x is between -495 and 225.
            if (parentPanel.Rect.content.localPosition.x <= -rectTransform.localPosition.x + parentPanel.Rect.viewport.rect.width)
            {
                GetComponent<BoxCollider>().enabled = true;
                return;
            }
        }

        GetComponent<BoxCollider>().enabled = false;
    }

    public void AlertPanel()
    {
        parentPanel.ApplyChanges(this);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "PlayerHand")
        {
            AlertPanel();
        }
    }

    public void Select()
    {
        GetComponent<Image>().color = Color.blue;
    }

    public void Deselect()
    {
        GetComponent<Image>().color = Color.black;
    }
}
