/*
 * Places a crew overlay (UI_MagnetControls) for each player id at the current location, and shows
 * or hides the fire hose objects that belong to each crew slot. SetCrewMembersAtLocation clears
 * all overlays and hoses first, then builds an SFSOverlay for each id and passes it to
 * UI_ButtonHelper.main.SetOverlay. SetCrewMember registers an overlay: the local user goes to
 * playerSpawn, and every other player takes the next crewTransforms slot in turn. The shared
 * crewIndex counter holds the next free slot, and ClearCrewOverlays resets it to 0. An overlay's
 * own crewIndex then picks its entry in fireHoses1 and fireHoses2, and -1 means it has no slot.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrewManager : MonoBehaviour {

    [Header("Core")]
    public List<UI_MagnetControls> crewInScene       = new List<UI_MagnetControls>();
    /// <summary>
    /// Slots for crew other than the local user, filled in list order. Once every slot is taken,
    /// further crew are placed at playerSpawn.
    /// </summary>
    public List<Transform> crewTransforms      = new List<Transform>();
    public Transform playerSpawn;
    /// <summary>
    /// Next free slot in crewTransforms. It also counts the non-local crew placed on a slot since
    /// the last ClearCrewOverlays.
    /// </summary>
    public int crewIndex;

    [Header("Hoses")]
    public List<FireHose> fireHoses1;
    public List<FireHose> fireHoses2;


    public void ClearCrewOverlays()
    {
        //destroy crew in scene
        foreach (UI_MagnetControls _crew in crewInScene)
        {
            // Unity's Destroy takes effect later in the frame, so the list is emptied explicitly
            // after this loop instead of relying on the objects disappearing.
            Destroy(_crew.gameObject);
        }
        crewInScene.Clear();

        // Resetting the counter makes the next SetCrewMember call start again at slot 0.
        crewIndex = 0;
    }

    public void SetCrewOverlaysAsFirstSibling()
    {
        foreach (UI_MagnetControls _crew in crewInScene)
        {
            // Moves each overlay to the start of its parent's child order.
            _crew.gameObject.transform.SetAsFirstSibling();
        }
    }

    public void SetCrewMember(UI_MagnetControls _targetOverlay)
    {
        if (_targetOverlay != null)
        {
            // An overlay that is already registered is skipped, so calling this twice for it does
            // not use up a second slot.
            if (!crewInScene.Contains(_targetOverlay))
            {
                crewInScene.Add(_targetOverlay);
                // Scales the magnet tool uniformly, using data.vectorA.z for all three axes.
                _targetOverlay.magnetTool.transform.localScale = new Vector3(_targetOverlay.data.vectorA.z, _targetOverlay.data.vectorA.z, _targetOverlay.data.vectorA.z);

                // Place current player in player spawn
                if(_targetOverlay.data.vectorB.x == SFSManager.main.thisUser.Id)
                {
                    _targetOverlay.transform.position = new Vector3(playerSpawn.position.x, playerSpawn.position.y, 0);
                       // -1 marks the local user as having no hose slot, and
                       // ToggleFireHoseForCrewMember skips -1.
                       _targetOverlay.crewIndex = -1;
                }
                else
                {
                    // Example: with three crewTransforms, the first three remote overlays get
                    // slots 0, 1 and 2. A fourth fails this test, goes to playerSpawn and gets -1.
                    if (crewIndex < crewTransforms.Count)
                    {
                        _targetOverlay.transform.position = new Vector3(crewTransforms[crewIndex].position.x, crewTransforms[crewIndex].position.y, 0);

                        _targetOverlay.crewIndex = crewIndex;
                        crewIndex++;
                    }
                    else
                    {
                        _targetOverlay.transform.position = new Vector3(playerSpawn.position.x, playerSpawn.position.y, 0);

                    _targetOverlay.crewIndex = -1;
                }
                }
            }
        }


    }

    public void SetCrewMembersAtLocation(List<int> _playerIds)
    {
        // The crew and hoses are rebuilt from scratch, so any overlay or hose for a player who is
        // no longer in _playerIds is removed.
        ClearCrewOverlays();
        ClearAllHoses();

        foreach (int _id in _playerIds)
        {
            // The player id goes into the x of the second vector, which is the same field that
            // GetCrewByPlayerID and the local-user check read as data.vectorB.x.
            SFSOverlay _plyOverlay = new SFSOverlay(-1, 1103, "ply", new Vector3(0, 0, 1), new Vector3(_id, 0, 0));
            UI_ButtonHelper.main.SetOverlay(_plyOverlay);

            // Finds the scene's ply overlay for this id. If a crew overlay is registered for that
            // id, its icon is set from that overlay's typeId. The break stops at the first match.
            foreach (SFSOverlay _ply in SimulationManager.main.plyOverlaysInScene)
            {
                if (_ply.vectorB.x == _id)
                {

                    UI_MagnetControls _player = GetCrewByPlayerID(_id);
                    if (_player != null)
                    {
                        _player.SetIconImage(_ply.typeId);

                    }
                    break;
                }
            }
        }


    }

    /// <summary>
    /// Linear search that returns the first registered overlay whose data.vectorB.x equals _id, or
    /// null if there is none.
    /// </summary>
    public UI_MagnetControls GetCrewByPlayerID(int _id)
    {

        UI_MagnetControls _crew = null;
        foreach (UI_MagnetControls _player in crewInScene)
        {
            if (_player.data.vectorB.x == _id)
            {
                _crew = _player;
                break;
            }
        }

        return _crew;
    }

    public void RemoveAndSetCrewMembers(int _idToRemove)
    {
        //first remove player ID from local list
        foreach (int _id in SimulationManager.main.playersAtLocation)
        {
            if (_id == _idToRemove)
            {
                // The shared playersAtLocation list is changed in place. The break right after
                // Remove leaves the foreach before the enumerator advances again, because a List
                // enumerator throws if it advances after the list has changed. Only the first
                // occurrence is removed.
                SimulationManager.main.playersAtLocation.Remove(_id);
                break;
            }
        }


        //set new crew members
        SetCrewMembersAtLocation(SimulationManager.main.playersAtLocation);
    }


    /// <summary>
    /// Activates the hose at _crewIndex in the list for the given type. A negative or out-of-range
    /// index matches no i, so nothing happens. Hose types other than the two handled here are
    /// ignored, and other hoses are never deactivated.
    /// </summary>
    public void SetFireHoseByCrewIndex(SimulationManager.Overlay _hoseType, int _crewIndex)
    {
        switch (_hoseType)
        {
            case SimulationManager.Overlay.HOSE_1:
                for (int i = 0; i < fireHoses1.Count; i++)
                {
                    if (i == _crewIndex)
                    {
                        fireHoses1[i].gameObject.SetActive(true);
                        break;
                    }
                }
                break;
            case SimulationManager.Overlay.HOSE_2:
                for (int i = 0; i < fireHoses2.Count; i++)
                {
                    if (i == _crewIndex)
                    {
                        fireHoses2[i].gameObject.SetActive(true);
                        break;
                    }
                }
                break;
        }


    }

    public void ToggleFireHoseForCrewMember(bool _toggle, int _playerID)
    {
        // Stays -1 when the player has no overlay or is the local user. In both cases no hose is
        // touched.
        int foundCrewIndex = -1;

        foreach (UI_MagnetControls _crew in crewInScene)
        {
            if (_crew.data.vectorB.x == _playerID)
            {
                foundCrewIndex = _crew.crewIndex;
                break;
            }
        }

        if (foundCrewIndex != -1)
        {
            // Both lists are indexed by the same slot, and only a hose that is already active is
            // toggled.
            if (fireHoses1[foundCrewIndex].gameObject.activeSelf)
                fireHoses1[foundCrewIndex].ToggleHose(_toggle);

            if (fireHoses2[foundCrewIndex].gameObject.activeSelf)
                fireHoses2[foundCrewIndex].ToggleHose(_toggle);
        }
    }

    /// <summary>
    /// Deactivates every hose in both lists. SetFireHoseByCrewIndex can then reactivate them one at
    /// a time.
    /// </summary>
    public void ClearAllHoses()
    {
        foreach(FireHose _fireHose in fireHoses1)
        {
            _fireHose.gameObject.SetActive(false);
        }
        foreach (FireHose _fireHose in fireHoses2)
        {
            _fireHose.gameObject.SetActive(false);
        }
    }
}
