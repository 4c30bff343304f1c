/*
 * Fills a scroll view with copies of each loaded icon whose type the named slot accepts and whose
 * orientation matches, or any orientation if the slot has none, laid out in two rows. Start
 * resolves the slot from Global, loads icons if needed, populates, and highlights the icon for the
 * slot's current object. While enabled, the panel listens for style changes so the highlight
 * follows the slot. ApplyChanges loads a given icon's asset into the slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/*
 * Just for loading large icons
 * Loads StyleIcons based on what type an incoming slot holds
 */ 
public class LargeStylePanel : MonoBehaviour, IPanel
{
    [SerializeField] private string slotName;
    [SerializeField] private ScrollRect rect;
    [SerializeField] private Transform content;

    /// <summary>
    /// This is null until Start has resolved the slot.
    /// </summary>
    public ISlot Slot { get { return slotScript; } }
    public ScrollRect Rect { get { return rect; } }
    public Transform Content { get { return content; } }

    private float originalSpeed;
    private float originalWidth;
    private float originalHeight;
    private float increment;
    /// <summary>
    /// Counts completed columns; it advances only after a bottom-row icon is placed.
    /// </summary>
    private int xCount;
    /// <summary>
    /// Alternates between the top and bottom slot of the current column.
    /// </summary>
    private bool firstRow = true;

    private ISlot slotScript;
    private IIcon selectedIcon;
    /// <summary>
    /// Keyed by AssetID so ScrollToIcon can find the copy for the slot's current object; a repeated
    /// AssetID makes Add throw.
    /// </summary>
    private Dictionary<string, GameObject> iconList;
    
    private void Start()
    {
        iconList = new Dictionary<string, GameObject>();

        originalSpeed = 0.025f;
        originalWidth = rect.content.rect.width;
        originalHeight = rect.content.rect.height;
        increment = 237.5f; // Change width to adjust one length

        // A null list means no panel has loaded icons yet; the list is shared through
        // Global.iconLoader, so later panels reuse it.
        if (Global.iconLoader.Icons == null)
        {
            Global.iconLoader.LoadIcons();
        }

        // This must come before Populate, which filters icons by this slot's accepted types and
        // orientation.
        slotScript = Global.slots.SlotLibrary[slotName];

        Populate();
        ScrollToIcon(slotScript);
        // OnEnable has already subscribed before Start runs, so that subscription is removed first
        // to keep ScrollToIcon subscribed once.
        Global.slots.OnStyleChanged -= ScrollToIcon;
        Global.slots.OnStyleChanged += ScrollToIcon;
    }

    private void OnEnable()
    {
        Global.slots.OnStyleChanged += ScrollToIcon;
    }

    private void OnDisable()
    {
        Global.slots.OnStyleChanged -= ScrollToIcon;
    }

    public void Populate()
    {
        foreach(GameObject iconObj in Global.iconLoader.Icons)
        {
            IIcon icon = iconObj.GetComponent<IIcon>();

            // An icon is added only if both the type test and the orientation test pass.
            if (slotScript.AcceptedTypes.Contains(icon.Type))
            {
                if (slotScript.Orientation == icon.Orientation || 
                    slotScript.Orientation == AssetObjectTypes.Orientations.None)
                {
                    AddIcon(iconObj);
                }
            }
        }
    }

    private void AddIcon(GameObject iconObject)
    {
        Vector3 spawnPos;

        // Icons fill each column top first, then bottom. For example, the first four icons land at
        // (0,135), (0,0), (237.5,135) and (237.5,0).
        if (firstRow)
        {
            spawnPos = new Vector3(xCount * increment, 135f, 0f);
            // From the fourth column (xCount 3) on, each new column widens the content by one
            // increment and keeps the height from Start.
            if (xCount > 2)
            {
                float contentWidth = rect.content.rect.width + increment;
                rect.content.sizeDelta = new Vector2(contentWidth, originalHeight);
            }
            firstRow = !firstRow;
        }
        else
        {
            spawnPos = new Vector3(xCount * increment, 0f, 0f);
            xCount ++;
            firstRow = !firstRow;
        }

        // The copy is parented under content and then placed by local position. Its rect is set to
        // 200x100 and its collider to match, with depth 10.
        GameObject spawnedIcon = Instantiate(iconObject, Vector3.zero, transform.rotation, content);
        spawnedIcon.transform.localPosition = spawnPos;
        spawnedIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(200f, 100f);
        spawnedIcon.GetComponent<BoxCollider>().size = new Vector3(200f, 100f, 10f);
        IIcon newIcon = spawnedIcon.GetComponent<IIcon>();
        iconList.Add(newIcon.AssetID, spawnedIcon);
    }

    public void Scroll(int direction)
    {
        // The step is the base speed scaled down by how much the content has widened since Start,
        // then clamped to 0..1. For example, doubled width gives 0.0125.
        rect.horizontalNormalizedPosition += (direction * (originalSpeed / (rect.content.rect.width / originalWidth)));
        rect.horizontalNormalizedPosition = Mathf.Clamp(rect.horizontalNormalizedPosition, 0f, 1f);
    }

    public void ScrollToIcon(ISlot slot)
    {
        // Events for other slots are ignored.
        if (slot.Name == slotScript.Name)
        {
            if (selectedIcon != null)
            {
                selectedIcon.Deselect();
            }

            // The slot's current ObjectID must match the AssetID of a spawned icon, or the
            // dictionary lookup throws.
            selectedIcon = iconList[slot.CurrentObject.ObjectID].GetComponent<IIcon>();
            selectedIcon.Select();
        }
    }

    public void ApplyChanges(IIcon icon)
    {
        slotScript.LoadObject(icon.AssetID, 0);
    }
}
