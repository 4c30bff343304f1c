/*
 * Keeps a drop marker just above the ground under the local player's near or far drop point. Start
 * places it at the far drop point. After that it moves only on a frame when the static MoveMarker
 * flag is set. Update then clears the flag after one pass. On frames without a request, the marker
 * is detached from any parent.
 */
using UnityEngine;






public class PatientDropMaker : MonoBehaviour
{
    private Transform tartransform;
    public static bool MoveMarker = false;
    private Transform nearDrop;
    private Transform farDrop;
    /// <summary>
    /// This is the target height above the surface hit by the downward ray, in world units.
    /// </summary>
    private float hover = 0.1f;

    void Start()
    {
        tartransform = Global.MyPlayer.transform;

        farDrop = Global.MyPlayer.fardrop;
        nearDrop = Global.MyPlayer.neardrop;

        gameObject.transform.position = farDrop.position;
    }
    private void Update()
    {
        if (MoveMarker)
        {
            // Nothing moves unless a surface lies directly below the marker's current spot.
            if (Physics.Raycast(this.gameObject.transform.position, -Vector3.up, out RaycastHit testHit))
            {
                // The near point is used within 2 units of the player, otherwise the far point.
                // Only x and z are copied, so the height is kept.
                if (Vector3.Distance(tartransform.position, gameObject.transform.position) < 2f)
                {
                    this.gameObject.transform.position = new Vector3(
                    nearDrop.position.x,
                    this.gameObject.transform.position.y,
                    nearDrop.position.z);
                }
                else
                {
                    this.gameObject.transform.position = new Vector3(
                    farDrop.position.x,
                    this.gameObject.transform.position.y,
                    farDrop.position.z);
                }

                if (Physics.Raycast(this.gameObject.transform.position, -Vector3.up, out RaycastHit dropHit))
                {
                    // The marker moves by hover minus the hit distance. A hit 1.5 below gives 0.1
                    // - 1.5 = -1.4, leaving the marker 0.1 above the surface.
                    this.gameObject.transform.Translate(0, hover - dropHit.distance, 0);
                }

            }
            MoveMarker = false;
        }
        else { this.gameObject.transform.parent = null; }

    }
}
