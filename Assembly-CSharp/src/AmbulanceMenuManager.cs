/*
 * Shows the vehicle's patient counts and enables the deposit and remove buttons to match. Each
 * time the panel is enabled both buttons start disabled and the selected vehicle is read. After
 * two 0.1 second waits, its capacity and patient count fill the labels. Either action hands all
 * patients over through MyPlayer and then closes the panel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AmbulanceMenuManager : MonoBehaviour {

	public Text capNum;
	public Text carryNum;
	public Text vehicleNum;

	[Space (10)]
	public Button addButton;
	public Button removeButton;

	[Space (10)]
	public Text addText;
	public Text removeText;

	int pcount;
	int vehicleCapacity;

	void OnEnable () {
		StartCoroutine (IWaitToEnable ());
	}

	public void OnAddPatient () {
		MyPlayer.main.OnVehicleAddOrRemoveAllPatients("deposit");
		OnClose ();
	}

	public void OnRemovePatient () {
		MyPlayer.main.OnVehicleAddOrRemoveAllPatients("remove");
		OnClose ();
	}

	public void OnClose () {
		gameObject.SetActive (false);
		MyPlayer.main.OnAmbClose ();
	}

	IEnumerator IWaitToEnable () {
		addButton.interactable = false;
		addText.color = Color.grey;
		removeButton.interactable = false;
		removeText.color = Color.grey;

		// Get the room variable containing the vehicle information
		ISFSVehicle roomVarVehicle = Global.vehicles.getSFSVehicle(Global.MyPlayer.currentlySelectedVehicle);

		// Capacity and count are read after the waits from the vehicle fetched before them.
		yield return new WaitForSeconds (.1f);

		// Get vehicle capacity from room variable
		vehicleCapacity = roomVarVehicle.getMaxPatients();

		yield return new WaitForSeconds (.1f);

		// Get Patient Count from room variable
		pcount = roomVarVehicle.getPatientCount();

		Global.MyPlayer.checkAmbulance = false;

		capNum.text = pcount.ToString ();
		carryNum.text = Global.MyPlayer.PlayerPatientInventory.Count.ToString ();
		vehicleNum.text = vehicleCapacity.ToString ();

		// Deposit is allowed only when the player carries at least one patient and the vehicle is
		// not full; e.g. capacity 4 with 4 aboard greys it out.
		if (Global.MyPlayer.PlayerPatientInventory.Count == 0) {
			// Disable Add Button
			addButton.interactable = false;
			addText.color = Color.grey;
		} else if (pcount == vehicleCapacity) {
			// Disable Add Button
			addButton.interactable = false;
			addText.color = Color.grey;
		} else {
			// Enable Add Button
			addButton.interactable = true;
			addText.color = Color.white;
		}

		// Remove is allowed whenever the vehicle holds any patient.
		if (pcount == 0) {
			// Disable Remove Button
			removeButton.interactable = false;
			removeText.color = Color.grey;
		} else {
			// Enable Remove Button
			removeButton.interactable = true;
			removeText.color = Color.white;
		}
	}
}
