/*
 * An icon in a scrolling style panel that names an asset by ID, type and orientation. Each frame
 * it enables its BoxCollider only while it lies within the panel's visible strip, so a hand cannot
 * pick an icon that is scrolled out of view. A PlayerHand trigger asks the parent panel to load
 * the icon's asset into its slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class StyleIcon : MonoBehaviour, IIcon
{
    [SerializeField]
    private string assetID;
    [SerializeField]
    private AssetObjectTypes.ObjectTypes objectType;
    [SerializeField]
    private AssetObjectTypes.Orientations orientation;

    private IPanel parentPanel;
    private RectTransform rectTransform;
    private RectTransform parentRect;

    public IPanel Parent
    {
        get
        {
            return parentPanel;
        }
    }

    public string AssetID
    {
        get
        {
            return assetID;
        }
        set
        {
            assetID = value;
        }
    }

    public AssetObjectTypes.ObjectTypes Type
    {
        get
        {
            return objectType;
        }
    }

    public AssetObjectTypes.Orientations Orientation
    {
        get
        {
            return orientation;
        }
    }

    void Start()
    {
        parentPanel = transform.GetComponentInParent<IPanel>();
        rectTransform = GetComponent<RectTransform>();
    }

    void Update()
    {
        // With content offset c and the icon's local x p, the collider is on when -p - 20 <= c <=
        // -p + viewport width. For p = 475 and a viewport width of 700, it is enabled for c from
        // -495 to 225.
        if(parentPanel.Rect.content.localPosition.x >= -(rectTransform.localPosition.x) - 20)
        {
            if(parentPanel.Rect.content.localPosition.x <= -(rectTransform.localPosition.x) + parentPanel.Rect.viewport.rect.width)
            {
                GetComponent<BoxCollider>().enabled = true;
            }
            else
            {
                GetComponent<BoxCollider>().enabled = false;
            }
        }
        else
        {
            GetComponent<BoxCollider>().enabled = false;
        }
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
        GetComponent<Image>().color = Color.white;
    }
}
