/*
 * Shows the options of the object in a named slot as a horizontal row of icons, one per option
 * sprite, or a single default icon when the object has none. Start resolves the slot and builds
 * the row. When the slot's style changes, the row is cleared and rebuilt; when its option changes,
 * the highlight moves to the icon at that option index. Each icon's AssetID is its position in the
 * row, and ApplyChanges parses it back into the option number sent to the slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OptionPanel : MonoBehaviour, IPanel
{
    [SerializeField] private string slotName;
    [SerializeField] private ScrollRect rect;
    [SerializeField] private Transform content;
    [SerializeField] private GameObject iconObject;
    [SerializeField] private Sprite defaultIcon;

    public ISlot Slot { get { return slotScript; } }
    public ScrollRect Rect { get { return rect; } }
    public Transform Content { get { return content; } }

    /// <summary>
    /// Holds the spawned icons in row order, so a list index equals an option index.
    /// </summary>
    private List<IIcon> icons = new List<IIcon>();

    private float originalSpeed;
    private float originalWidth;
    private float originalHeight;
    private float newSpeed;
    private float increment;
    /// <summary>
    /// Both the column for the next icon and the AssetID it receives; ClearIcons resets it to zero.
    /// </summary>
    private int count;

    private ISlot slotScript;
    private IIcon selectedIcon;

    public void OnEnable()
    {
        Global.slots.OnStyleChanged += GetNewIcons;
        Global.slots.OnOptionChanged += ScrollToIcon;
    }

    private void OnDisable()
    {
        Global.slots.OnStyleChanged -= GetNewIcons;
        Global.slots.OnOptionChanged -= ScrollToIcon;
    }

    private void Start()
    {
        slotScript = Global.slots.SlotLibrary[slotName];

        originalSpeed = 0.025f;
        originalWidth = rect.content.rect.width;
        originalHeight = rect.content.rect.height;
        increment = 237.5f; // Change width to adjust one length

        Populate();
        ScrollToIcon(slotScript);
        Global.slots.OnStyleChanged += GetNewIcons;
        Global.slots.OnOptionChanged += ScrollToIcon;
    }

    public void Populate()
    {
        // The row is cleared first so that rebuilding after a style change does not stack icons.
        ClearIcons();

        // A null or empty option list falls back to one default icon. Options without an IOption
        // component are skipped.
        if (slotScript.CurrentObject.Options !=  null && slotScript.CurrentObject.Options.Count > 0)
        {
            foreach (GameObject option in slotScript.CurrentObject.Options)
            {
                IOption optionObj = option.GetComponent<IOption>();

                if (optionObj != null)
                {
                    AddIcon(optionObj.OptionIcon);
                }
            }
        }
        else
        {
            AddIcon(defaultIcon);
        }
    }

    public void Scroll(int direction)
    {
        rect.horizontalNormalizedPosition += (direction * (originalSpeed / (rect.content.rect.width / originalWidth)));
        rect.horizontalNormalizedPosition = Mathf.Clamp(rect.horizontalNormalizedPosition, 0f, 1f);
    }
    
    public void AddIcon(Sprite icon)
    {
        // Every icon sits at height 50, spaced 237.5 apart: x = count * increment.
        Vector3 spawnPos = new Vector3(count * increment, 50f, 0f);
        GameObject spawnedIcon = Instantiate(iconObject, Vector3.zero, transform.rotation, content);
        spawnedIcon.transform.localPosition = spawnPos;
        spawnedIcon.GetComponent<Image>().sprite = icon;
        IIcon newIcon = spawnedIcon.GetComponent<IIcon>();
        // The AssetID is the row position as text, so the third icon gets "2".
        newIcon.AssetID = count.ToString();
        icons.Add(newIcon);
        count++;

        // After the third icon, each new icon widens the content by one increment. The fourth icon
        // makes it the Start width plus 237.5.
        if (count > 3)
        {
            float contentWidth = rect.content.rect.width + increment; 
            rect.content.sizeDelta = new Vector2(contentWidth, originalHeight);
        }
    }

    private void GetNewIcons(ISlot newSlot)
    {
        // The row is rebuilt only for a change to this panel's slot, matched by name.
        if (slotScript.Name == newSlot.Name)
        {
            Populate();
            ScrollToIcon(slotScript);
        }
    }

    private void ClearIcons()
    {
        foreach (Transform child in content)
        {
            // Destroy takes effect at the end of the frame, but the icons list is cleared below,
            // so selection only ever uses newly spawned icons.
            Destroy(child.gameObject);
        }

        rect.horizontalNormalizedPosition = 0f;
        // Scroll position and content width go back to their Start values.
        rect.content.sizeDelta = new Vector2(originalWidth, originalHeight);
        count = 0;
        icons.Clear();
        selectedIcon = null;
    }

    private void ScrollToIcon(ISlot slot)
    {
        if (slot.Name == slotScript.Name)
        {
            // The previous icon is deselected only if it belongs to the current row; after a
            // rebuild, selectedIcon has been set to null.
            if (icons.Contains(selectedIcon))
            {
                if (selectedIcon != null)
                {
                    selectedIcon.Deselect();
                }
            }

            // CurrentOption is used as a row index, so it must be below the number of icons. With
            // only the default icon it must be 0.
            selectedIcon = icons[slot.CurrentObject.CurrentOption];
            selectedIcon.Select();
        }
    }

    public void ApplyChanges(IIcon icon)
    {
        int tryNumber;
        // Only numeric AssetIDs, such as those set by AddIcon, change the option; anything else is
        // ignored.
        if (int.TryParse(icon.AssetID, out tryNumber))
        {
            slotScript.ChangeStyleOption(int.Parse(icon.AssetID));
        }
    }
}
