/*
 * Handles the choice of a hospital for the patients in the local player's vehicle. It records the
 * chosen index and pairs each patient id with that patient's current health. It then sends these
 * pairs with the hospital id found at that index and tells the menu to show its confirmation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HospitalID : MonoBehaviour
{
    [SerializeField]
    private HospitalMenuManager manager;
    public string name;
    public Text text;
    public int id;

    public void OnSelectHospital(int _hospitalId)
    {
        MyPlayer.main.tempHospitalId = _hospitalId;

        List<KeyValuePair<int, PatientBase.Health>> patientData = new List<KeyValuePair<int, PatientBase.Health>>();
        PatientBase.Health temp;

        foreach (int i in Global.vehicles.getSFSVehicle(MyPlayer.main.vehicleName).getPatientsArray()) {
            temp = Global.Patient.GetPatientById(i).CalculateHealth();
            patientData.Add(new KeyValuePair<int, PatientBase.Health>(i, temp));
        }

        MyPlayer.main.sfsMyPlayer.SFSRequest_SendPatientsToHospital(MyPlayer.main.Id, Global.HospitalId[_hospitalId], MyPlayer.main.vehicleName, patientData);
        manager.OnHospitalSelect();
    }
}
