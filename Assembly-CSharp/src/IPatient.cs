/*
 * Patient contract: pickup by a player, visibility, movement, triage tag and ribbon, age, sex and
 * complaint info, in-use marking by player and unit, and recording of medical events.
 */
using System;
using UnityEngine;

public interface IPatient
{
    void Pickup(int playerId);
    void SetVisible(GameObject g, bool visible);
    void MoveToPos(Vector3 position);
    void SetTag(int triageLevel);
    void SetRibbon(string ribbonColor);
    void SetInfo(int age, string sex, string complaint);
    void AddEventToPatient(int LoadType, int PlayerID, int MEDid, string type, DateTime dt, string desc, int bodyReg, double rate, double eff, int maxAnim, int maxVerb, int maxEye, int maxMotor);
    void ShowRibbon(bool show);
    void ShowTag(bool show);
    void InUse(int playerId, string UnitName);
    string GetInfo();
}
