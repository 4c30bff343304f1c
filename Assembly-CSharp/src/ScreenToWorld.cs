using UnityEngine;

public class ScreenToWorld : MonoBehaviour
{
    Camera cam;

    // Start is called before the first frame update
    void Start()
    {
        // cam is private and not serialized, so this always uses Camera.main; Update throws if it
        // is null.
        if (cam == null)
        {
            cam = Camera.main;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 home = this.transform.position;
            Vector3 camPos = cam.transform.position;

            // The z of 30 is the distance in front of the camera where the point is placed.
            Vector3 mousePos = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 30f);
            mousePos = cam.ScreenToWorldPoint(mousePos);
            transform.position = mousePos;
        }
    }
}
