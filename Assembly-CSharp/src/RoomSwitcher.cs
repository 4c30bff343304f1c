/*
 * Keyboard control for moving a room and choosing a door group. Holding Z or X picks zone 1 or 2.
 * While it is held, pressing 1, 2 or 3 starts a delayed move of the room to that zone's stored
 * spot, selects a door group (0–2 for zone 1, 3–5 for zone 2) and records the zone. A room move
 * runs as two one-second coroutine waits, with the position set between them. IncrementIndex and
 * ChangeRoomLayout switch which layout of the recorded zone is active, and ChangeDoorSetting maps
 * keys 1–8 to settings 0–7 on the selected group.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoomSwitcher : MonoBehaviour
{
    /// <summary>
    /// -1 when no zone key is held, 1 for Z and 2 for X; recomputed every frame.
    /// </summary>
    private int zone = -1;
    private enum Zone { Zone1, Zone2 }

    [SerializeField] private List<DoorGroup> doorGroups;
    [SerializeField] private List<Vector3> zone1Spots;
    [SerializeField] private List<Vector3> zone2Spots;
    [SerializeField] private GameObject room;
    [SerializeField] private List<GameObject> zone1Rooms;
    [SerializeField] private List<GameObject> zone2Rooms;

    private DoorGroup selectedDoorGroup;
    private bool isFading = false;

    /// <summary>
    /// Separate layout positions per zone, so switching zones keeps each zone's last choice.
    /// </summary>
    private int roomIndex1;
    private int roomIndex2;

    /// <summary>
    /// The zone last chosen in ChangeZone; it decides which layout list IncrementIndex works on.
    /// </summary>
    private Zone zoneState;

    private void Start()
    {
        zoneState = Zone.Zone1;
        // The default selection is index 1, so doorGroups needs at least two entries here;
        // ChangeZone needs six.
        selectedDoorGroup = doorGroups[1];
    }

    // Update is called once per frame
    void Update()
    {
        // Z is checked first, so holding both Z and X selects zone 1.
        if (Input.GetKey(KeyCode.Z))
        {
            zone = 1;
        }
        else if (Input.GetKey(KeyCode.X))
        {
            zone = 2;
        }
        else
        {
            zone = -1;
        }

        if (zone != -1)
        {
            ChangeZone();
        }
        else
        {
            UpdateRoomIndex();
        }
    }

    // Update function, when we are holding down the zone change key
    private void ChangeZone()
    {
        // Each number key fires once per press. Its zone spot lists need at least three entries,
        // because keys 1–3 read spots 0–2.
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            if (zone == 1)
            {
                MoveRoom(zone1Spots[0]);
                ChangeSelectedDoor(0);
                zoneState = Zone.Zone1;
            }
            else if (zone == 2)
            {
                MoveRoom(zone2Spots[0]);
                // Zone 2 door groups follow zone 1's, so key 1 in zone 2 maps to group 3.
                ChangeSelectedDoor(3);
                zoneState = Zone.Zone2;
            }
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            if (zone == 1)
            {
                MoveRoom(zone1Spots[1]);
                ChangeSelectedDoor(1);
                zoneState = Zone.Zone1;
            }
            else if (zone == 2)
            {
                MoveRoom(zone2Spots[1]);
                ChangeSelectedDoor(4);
                zoneState = Zone.Zone2;
            }
        }
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            if (zone == 1)
            {
                MoveRoom(zone1Spots[2]);
                ChangeSelectedDoor(2);
                zoneState = Zone.Zone1;
            }
            else if (zone == 2)
            {
                MoveRoom(zone2Spots[2]);
                ChangeSelectedDoor(5);
                zoneState = Zone.Zone2;
            }
        }
    }

    // Update function, when we are not holding down the zone change key
    private void UpdateRoomIndex()
    {
        Input.GetKeyDown(KeyCode.LeftControl);
        Input.GetKeyDown(KeyCode.LeftAlt);
    }

    // Increments the list index of the room details being selected
    private void IncrementIndex(int increment)
    {
        // Only the list of the recorded zone changes.
        if (zoneState == Zone.Zone1)
        {
            roomIndex1 += increment;
            // The index is clamped, not wrapped. For example, with three layouts at index 2, +1
            // stays at 2 and layout 2 remains active.
            roomIndex1 = Mathf.Clamp(roomIndex1, 0, zone1Rooms.Count - 1);
            ChangeRoomLayout(roomIndex1, zone1Rooms);
        }

        if (zoneState == Zone.Zone2)
        {
            roomIndex2 += increment;
            roomIndex2 = Mathf.Clamp(roomIndex2, 0, zone2Rooms.Count - 1);
            ChangeRoomLayout(roomIndex2, zone2Rooms);
        }
    }

    // Goes through specified list of gameObjects and deactivates all but one
    private void ChangeRoomLayout(int index, List<GameObject> layouts)
    {
        // With an index in range, exactly one layout ends up active and all others inactive.
        for (int i = 0; i < layouts.Count; i++)
        {
            if (i == index)
            {
                layouts[i].SetActive(true);
            }
            else
            {
                layouts[i].SetActive(false);
            }
        }
    }
    
    // Starts fade out function progression
    private void MoveRoom(Vector3 position)
    {
        // A move starts only while isFading is false; FadeIn sets it back to false at the end.
        if (!isFading)
        {
            StartCoroutine(FadeOut(position));
        }
    }

    private IEnumerator FadeOut(Vector3 position)
    {
        // The room moves one second after the call, and isFading is cleared one second after that,
        // two seconds in total.
        yield return new WaitForSeconds(1f);
        room.transform.position = position;
        // FadeIn is started by its name as a string, so renaming that method means changing this
        // string too.
        StartCoroutine("FadeIn");
    }

    private IEnumerator FadeIn()
    {
        yield return new WaitForSeconds(1f);
        isFading = false;
    }

    // Changes the selected DoorGroup when a new one is chosen
    private void ChangeSelectedDoor(int index)
    {
        // The index must be within doorGroups, which ChangeZone fills with values 0 to 5.
        selectedDoorGroup = doorGroups[index];
    }

    // In case we want to change the door mode without the need for small panels in the room
    private void ChangeDoorSetting()
    {
        // Each number key maps to the setting one below it; for example, key 5 gives setting 4.
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            selectedDoorGroup.ChangeDoorSetting(0);
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            selectedDoorGroup.ChangeDoorSetting(1);
        }
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            selectedDoorGroup.ChangeDoorSetting(2);
        }
        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            selectedDoorGroup.ChangeDoorSetting(3);
        }
        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            selectedDoorGroup.ChangeDoorSetting(4);
        }
        if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            selectedDoorGroup.ChangeDoorSetting(5);
        }
        if (Input.GetKeyDown(KeyCode.Alpha7))
        {
            selectedDoorGroup.ChangeDoorSetting(6);
        }
        if (Input.GetKeyDown(KeyCode.Alpha8))
        {
            selectedDoorGroup.ChangeDoorSetting(7);
        }
    }

}
