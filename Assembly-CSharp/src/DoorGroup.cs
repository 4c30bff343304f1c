using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// allow user to place door parent obj and enter door setting int val in field for instant call
/// to door setting configuration. Reads parent transforms and autodetects how many doors set active.
/// Works in conjunction with VRDoor 
/// </summary>
public class DoorGroup : MonoBehaviour
{
    public enum DoorSetting
    {
        EmptySpace,
        DoubleWalls,
        DoubleDoorIn,
        DoubleDoorOut,
        LeftSingleDoorIn,
        LeftSingleDoorOut,
        RightSingleDoorIn,
        RightSingleDoorOut
    }

    [SerializeField]
    private DoorSetting setting;

    public DoorSetting CurrentSetting
    {
        get { return this.setting; }
    }

    private DoorSetting previousSetting;

    private List<Transform> doorSetObjects;

    /// <summary>
    /// Transform object of the set bool for use with gameObject isActive bool
    /// </summary>
    private Transform currentSettingTransform;

    private void Start()
    {
        doorSetObjects = new List<Transform>();

        GetDoorObjects();

        DetectDoorSetting();
        previousSetting = setting;
    }

    private void Update()
    {
        // Catches setting changes made in the inspector at runtime.
        if (previousSetting != setting)
        {
            DetectDoorSetting();
            previousSetting = setting;
        }
    }

    /// <summary>
    /// add each door setting transform parents to a list for easy reference
    /// </summary>
    private void GetDoorObjects()
    {
        // Only direct children are taken, in hierarchy order, and that order sets what each
        // SetDoors flag controls.
        foreach (Transform t in transform)
        {
            doorSetObjects.Add(t);
        }
    }

    public void ChangeDoorSetting(int newSetting)
    {
        // No range check: a value outside 0-7 matches no case and leaves the doors as they were.
        this.setting = (DoorSetting)newSetting;
        DetectDoorSetting();
    }

    private void DetectDoorSetting()
    {
        switch (setting)
        {
            case DoorSetting.EmptySpace:
                // Every entry off, including both walls, leaves an open gap.
                SetDoors(false, false, false, false, false, false, false, false, false);
                break;

            case DoorSetting.DoubleWalls:
                SetDoors(false, false, false, false, false, false, false, false, true);
                break;

            case DoorSetting.DoubleDoorIn:
                SetDoors(true, false, false, false, false, false, false, false, false);
                break;

            case DoorSetting.DoubleDoorOut:
                SetDoors(false, true, false, false, false, false, false, false, false);
                break;

            case DoorSetting.LeftSingleDoorIn:
                // A single door pairs with the wall on the opposite side; left doors use wall2 and
                // right doors use wall1.
                SetDoors(false, false, true, false, false, false, false, true, false);
                break;

            case DoorSetting.LeftSingleDoorOut:
                SetDoors(false, false, false, true, false, false, false, true, false);
                break;

            case DoorSetting.RightSingleDoorIn:
                SetDoors(false, false, false, false, true, false, true, false, false);
                break;

            case DoorSetting.RightSingleDoorOut:
                SetDoors(false, false, false, false, false, true, true, false, false);
                break;
        }
    }

    //buddy type deal not really that efficient, but heh, it works?
    private void SetDoors(bool doubleIn, bool doubleOut, bool leftIn, bool leftOut, bool rightIn, bool rightOut, bool wall1, bool wall2, bool doubleWall)
    {
        // Needs at least nine children, ordered double in/out, left in/out, right in/out, wall1,
        // wall2, double wall.
        doorSetObjects[0].gameObject.SetActive(doubleIn);
        doorSetObjects[1].gameObject.SetActive(doubleOut);
        doorSetObjects[2].gameObject.SetActive(leftIn);
        doorSetObjects[3].gameObject.SetActive(leftOut);
        doorSetObjects[4].gameObject.SetActive(rightIn);
        doorSetObjects[5].gameObject.SetActive(rightOut);
        doorSetObjects[6].gameObject.SetActive(wall1);
        doorSetObjects[7].gameObject.SetActive(wall2);
        doorSetObjects[8].gameObject.SetActive(doubleWall);
    }

    private void FindActiveDoors()
    {
        for (int i = 0; i < doorSetObjects.Count; i++)
        {
            if (doorSetObjects[i].gameObject.activeSelf == true)
            {
                currentSettingTransform = doorSetObjects[i];
                break;
            }
        }

        // If no child is active, currentSettingTransform stays null and this loop throws.
        foreach (Transform t in currentSettingTransform)
        {
        }
    }
}
