/*
 * Resizes this object to fit a TextMeshPro vehicle number: while enabled it listens to the global
 * TMP text-changed event and picks a preset scale for one, two or three characters.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class VehicleNumberSize : MonoBehaviour
{

    public TextMeshPro vehicleNumbers;

    private Vector3 singleNumberSize = new Vector3(0.1266f,0.2116f,0.3401f);
    private Vector3 doubleNumberSize = new Vector3(0.2351f, 0.2116f, 0.3401f);
    private Vector3 trippleNumberSize = new Vector3(0.3354f, 0.2116f, 0.3401f);
    private void OnEnable()
    {
        TMPro_EventManager.TEXT_CHANGED_EVENT.Add(SizeThisToVehicleNumbers);
    }

    private void OnDisable()
    {
        TMPro_EventManager.TEXT_CHANGED_EVENT.Remove(SizeThisToVehicleNumbers);
    }

    void SizeThisToVehicleNumbers(Object text)
    {

        // If the text is unassigned or destroyed, the handler unsubscribes itself.
        if(!vehicleNumbers)
        {
            TMPro_EventManager.TEXT_CHANGED_EVENT.Remove(SizeThisToVehicleNumbers);
            return;
        }

        // The event fires for every TMP text, so only the assigned one is acted on.
        if(text == vehicleNumbers)
        {
            int numChars = vehicleNumbers.textInfo.characterCount;
            if(numChars == 3)
            {
                transform.localScale = trippleNumberSize;
            }
            else if(numChars == 2)
            {
                transform.localScale = doubleNumberSize;
            }
            else if(numChars == 1)
            {
                transform.localScale = singleNumberSize;
            }
            else
            {
                // An empty text or one longer than three characters collapses the scale to zero,
                // hiding the object.
                transform.localScale = Vector3.zero;
            }
        }
    }

}
