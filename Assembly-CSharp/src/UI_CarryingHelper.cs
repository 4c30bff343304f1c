/*
 * Tracks the one item being carried (a ladder, one of two hoses or one of four victims) and shows
 * its icon. Each PickUp method first calls UseOrDropEquipment to release whatever is held. It then
 * lights the matching icon, records the item in equipment and enables the hover details, and for
 * hoses and victims it also activates the button helper's matching object. Dropping hides every
 * icon, switches the hover details off, turns both hose tools off for either hose, resets
 * equipment to NONE and then calls the button helper's handler for that item.
 */
using UnityEngine;

public class UI_CarryingHelper : MonoBehaviour
{

    [Header("All Carry Icons")]
    [SerializeField] GameObject[] icons = new GameObject[7];
    /// <summary>
    /// 0 = Ladder
    /// 1 = Hose1
    /// 2 = Hose2
    /// 3 = Victim 1
    /// 4 = Victim 2
    /// 5 = Victim 3
    /// 6 = Victim 4
    /// </summary>
    [Header("Additional Scripts")]
    [SerializeField] public UI_ButtonHelper buttonHelper;
    [SerializeField] public UI_HoverDetails hoverDetails;

    [Header("Slider Floats")]
    public Vector3 sliderDepthPosRot;

    [Header("Bools")]
    public bool isVictimSet = false;

    [Header("SFS Data")]
    [SerializeField] int cachedIconId;
    public Equipment equipment;
    public enum Equipment
    {
        NONE, LADDER, HOSEONE, HOSETWO, VICTIMONE, VICTIMTWO, VICTIMTHREE, VICTIMFOUR
    }

    private void Start()
    {
        buttonHelper = FindObjectOfType<UI_ButtonHelper>();
        hoverDetails = GetComponent<UI_HoverDetails>();
        // Disabled here so its pointer handlers get no events until an item is picked up.
        hoverDetails.enabled = false;
    }

    public void PickUpLadder()
    {
        // Releases the current item first, so that item's drop handler runs before the new one is
        // shown. For example, holding HOSEONE and then calling PickUpVictim2 turns off both hose
        // tools and calls OnHose1Dropped, then shows icons[4] and carryVictims[1].
        UseOrDropEquipment();
        icons[0].SetActive(true);
        equipment = Equipment.LADDER;
        hoverDetails.enabled = true;
    }
    public void PickUpFireHose1()
    {
        UseOrDropEquipment();
        icons[1].SetActive(true);
        equipment = Equipment.HOSEONE;
        hoverDetails.enabled = true;
        buttonHelper.toolFireHose1.SetActive(true);
    }
    public void PickUpFireHose2()
    {
        UseOrDropEquipment();
        icons[2].SetActive(true);
        equipment = Equipment.HOSETWO;
        hoverDetails.enabled = true;
        buttonHelper.toolFireHose2.SetActive(true);
    }
    public void PickUpVictim1()
    {
        UseOrDropEquipment();
        icons[3].SetActive(true);
        equipment = Equipment.VICTIMONE;
        hoverDetails.enabled = true;
        buttonHelper.carryVictims[0].SetActive(true);
    }
    public void PickUpVictim2()
    {
        UseOrDropEquipment();
        icons[4].SetActive(true);
        equipment = Equipment.VICTIMTWO;
        hoverDetails.enabled = true;
        buttonHelper.carryVictims[1].SetActive(true);
    }
    public void PickUpVictim3()
    {
        UseOrDropEquipment();
        icons[5].SetActive(true);
        equipment = Equipment.VICTIMTHREE;
        hoverDetails.enabled = true;
        buttonHelper.carryVictims[2].SetActive(true);
    }
    public void PickUpVictim4()
    {
        UseOrDropEquipment();
        icons[6].SetActive(true);
        equipment = Equipment.VICTIMFOUR;
        hoverDetails.enabled = true;
        buttonHelper.carryVictims[3].SetActive(true);
    }
    private void ResetIcon()
    {
        // Hides the hover panel before disabling the component, because a disabled component gets
        // no pointer-exit that would hide it later.
        hoverDetails.HoverOff();
        hoverDetails.enabled = false;
        // Deactivates every active icon, not only the one for the current item.
        foreach (GameObject go in icons)
        {
            if (go.activeInHierarchy)
            {
                go.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Turns off both hose tools whichever hose was held, so dropping either hose leaves neither
    /// tool active.
    /// </summary>
    private void CheckForHose()
    {
        if (buttonHelper.toolFireHose1.activeInHierarchy)
        {
            buttonHelper.toolFireHose1.SetActive(false);
        }
        if (buttonHelper.toolFireHose2.activeInHierarchy)
        {
            buttonHelper.toolFireHose2.SetActive(false);
        }
    }

    /// <summary>
    /// Does nothing when equipment is NONE, so a second call in a row runs no drop handler.
    /// Otherwise equipment is set to NONE before the button helper's handler runs, so that handler
    /// already sees nothing carried.
    /// </summary>
    public void UseOrDropEquipment()
    {
        switch (equipment)
        {
            case Equipment.NONE:
                break;
            case Equipment.LADDER:
                ResetIcon();
                equipment = Equipment.NONE;
                buttonHelper.OnUseLadderClicked();
                break;
            case Equipment.HOSEONE:
                ResetIcon();
                CheckForHose();
                equipment = Equipment.NONE;
                buttonHelper.OnHose1Dropped();
                break;
            case Equipment.HOSETWO:
                ResetIcon();
                CheckForHose();
                equipment = Equipment.NONE;
                buttonHelper.OnHose2Dropped();
                break;
            case Equipment.VICTIMONE:
                ResetIcon();
                equipment = Equipment.NONE;
                buttonHelper.OnDropVictim1clicked();
                break;
            case Equipment.VICTIMTWO:
                ResetIcon();
                equipment = Equipment.NONE;
                buttonHelper.OnDropVictim2clicked();
                break;
            case Equipment.VICTIMTHREE:
                ResetIcon();
                equipment = Equipment.NONE;
                buttonHelper.OnDropVictim3clicked();
                break;
            case Equipment.VICTIMFOUR:
                ResetIcon();
                equipment = Equipment.NONE;
                buttonHelper.OnDropVictim4clicked();
                break;
            default:
                break;
        }
    }

}
