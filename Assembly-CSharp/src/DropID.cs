/*
 * List row whose selection asks the local player to drop patient p.
 */
using UnityEngine;
using UnityEngine.UI;

public class DropID : MonoBehaviour
{
    public Text text;
    public PatientBase p;
    public Image triageMarker;

    public void OnDropSelect()
    {
        MyPlayer.main.DropPatientFromList(p);
    }
}
