/*
 * Player contract: avatar setup, networked movement updates, visibility, and carrying or dropping
 * patients.
 */
using UnityEngine;

public interface IPlayer
{
    void SetAvatar(int index, GameObject avatar, GameObject nameplate);
    void MoveUpdate(Vector3 position, Quaternion rotation);
    void SendData();
    void SetVisible(bool visible);
    void PickupPatient(PatientBase p);
    void RemovePatientFromInventory(PatientBase p);
}
