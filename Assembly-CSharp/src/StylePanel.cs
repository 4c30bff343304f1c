/*
 * A horizontal scrolling list of style icons for one slot. Start shows each icon whose type the
 * slot accepts and whose orientation matches, or every accepted icon when the slot has no
 * orientation, widening the content for each icon past the third. It then highlights the icon for
 * the slot's current object. While enabled, the panel follows style changes to move the highlight,
 * and a touched icon calls ApplyChanges to load that asset into the slot at option 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StylePanel : MonoBehaviour, IPanel
{
    [SerializeField]
    private GameObject slotObject;
    [SerializeField]
    private ScrollRect rect;
    [SerializeField]
    private Transform content;

    private float originalSpeed;
    private float originalWidth;
    private float originalHeight;
    private float newSpeed;
    /// <summary>
    /// Horizontal spacing between icons, in content units; AddIcon also widens the content by this
    /// amount for each icon after the third.
    /// </summary>
    private float increment;
    private int count;
    private ISlot slotScript;
    private IIcon selectedIcon;

    /// <summary>
    /// Maps asset ID to the spawned icon; Dictionary.Add throws if two icons carry the same asset
    /// ID.
    /// </summary>
    private Dictionary<string, GameObject> iconList;

    public ISlot Slot
    {
        get
        {
            return slotScript;
        }
    }

    public ScrollRect Rect
    {
        get
        {
            return rect;
        }
    }

    public Transform Content
    {
        get
        {
            return content;
        }
    }

    void Start()
    {
        iconList = new Dictionary<string, GameObject>();
        slotScript = slotObject.GetComponent<ISlot>();

        originalSpeed = 0.025f;
        originalWidth = rect.content.rect.width;
        originalHeight = rect.content.rect.height;

        increment = 237.5f;

        if(Global.iconLoader.Icons == null)
        {
            Global.iconLoader.LoadIcons();
        }

        Populate();

        ScrollToIcon(slotScript);
        // OnEnable runs before Start, so the earlier subscription is removed first to keep
        // ScrollToIcon registered once while the panel stays enabled.
        Global.slots.OnStyleChanged -= ScrollToIcon;
        Global.slots.OnStyleChanged += ScrollToIcon;
    }

    void OnEnable()
    {
        Global.slots.OnStyleChanged += ScrollToIcon;
    }

    void OnDisable()
    {
        Global.slots.OnStyleChanged -= ScrollToIcon;
    }

    public void Populate()
    {
        foreach(GameObject iconObject in Global.iconLoader.Icons)
        {
            IIcon icon = iconObject.GetComponent<IIcon>();
            if (slotScript.AcceptedTypes.Contains(icon.Type))
            {
                if (slotScript.Orientation == icon.Orientation || slotScript.Orientation == AssetObjectTypes.Orientations.None)
                {
                    AddIcon(iconObject);
                }
            }
        }
    }

    private void AddIcon(GameObject iconObject)
    {
        // Icons sit in a row at x = count × increment and y = 50, so the first is at 0, the second
        // at 237.5 and the fourth at 712.5.
        Vector3 location = new Vector3(count * increment, 50, 0);
        GameObject icon = Instantiate(iconObject, Vector3.zero, transform.rotation, content);
        icon.transform.localPosition = location;
        count += 1;
        IIcon iconScript = icon.GetComponent<IIcon>();
        iconList.Add(iconScript.AssetID, icon);

        // The first three icons fit the starting width; from the fourth on, each icon adds one
        // increment to the content width while the height stays at its starting value.
        if (count > 3)
        {
            float iconWidth = rect.content.rect.width + increment;
            rect.content.sizeDelta = new Vector2(iconWidth, originalHeight);
        }
    }

    public void Scroll(int direction)
    {
        // The step is divided by how many times wider the content has grown, so each press moves
        // about the same distance. With the content at twice its starting width, a press moves
        // 0.0125 of the range instead of 0.025.
        rect.horizontalNormalizedPosition += direction * (originalSpeed / (rect.content.rect.width / originalWidth));
        rect.horizontalNormalizedPosition = Mathf.Clamp(rect.horizontalNormalizedPosition, 0, 1);
    }

    /// <summary>
    /// Ignores events for other slots. For its own slot, it moves the blue highlight to the icon
    /// whose asset ID matches the current object, and the lookup throws if that ID is not in
    /// iconList.
    /// </summary>
    public void ScrollToIcon(ISlot slot)
    {
        if(slot.Name == slotScript.Name)
        {
            if(selectedIcon != null)
            {
                selectedIcon.Deselect();
            }

            selectedIcon = iconList[slot.CurrentObject.ObjectID].GetComponent<IIcon>();
            selectedIcon.Select();
        }
    }

    public void ApplyChanges(IIcon icon)
    {
        slotScript.LoadObject(icon.AssetID, 0);
    }
}
