/*
 * Shrinks a camera-facing blood bar as its patient loses blood.
 */
using UnityEngine;

public class Bloodbar : MonoBehaviour {

    public GameObject BloodLevel;
    public SimplePatient patient;

    double bloodloss;
    float BarScale;
    bool ZeroPercent;

	// Use this for initialization
	void Start () {
        // The full bar width is the starting x scale; later widths are fractions of it.
        BarScale = BloodLevel.transform.localScale.x;
	}

    void Awake()
    {
    }

	// Update is called once per frame
	void Update () {
        // Any exception is logged rather than thrown, so the bar tries again next frame.
        try
        {
            transform.LookAt(Global.cam.transform.position);

            // Rescales only when the loss changed and is above zero. E.g. BarScale 2 with 0.3 loss
            // gives 2 − 0.6 = 1.4. At 0.9 or more the loss is held at 0.9, leaving 10% width, and
            // ZeroPercent stops further updates.
            if (patient.PercOfBloodLoss > 0 && bloodloss != patient.PercOfBloodLoss && ZeroPercent == false)
            {
                bloodloss = patient.PercOfBloodLoss;
                if (patient.PercOfBloodLoss >= 0.9)
                {
                    ZeroPercent = true;
                    bloodloss = 0.9;
                }
                Vector3 scalableObject = new Vector3((float)(BarScale - (BarScale * bloodloss)), (float)BloodLevel.transform.localScale.y,
                    (float)BloodLevel.transform.localScale.z);
                BloodLevel.transform.localScale = scalableObject;
            }
        }
        catch (System.Exception e)
        {
            Debug.Log("Bloodbar.cs Update() threw error: " + e.ToString());
        }
	}
}
