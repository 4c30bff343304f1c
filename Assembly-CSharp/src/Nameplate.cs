using UnityEngine;

public class Nameplate : MonoBehaviour
{

    // Start is called before the first frame update
    private void Start()
    {
    }

    private void Awake()
    {
    }
    // Update is called once per frame
    private void Update()
    {
        try
        {
            // Points at the mirror of the camera through this object, so the front faces away and
            // text reads correctly.
            transform.LookAt((2 * transform.position) - Global.cam.transform.position);
        }
        catch(System.Exception er)
        {
            Debug.Log("Nameplate.cs Update() threw error: " + er);
        }
    }
}
