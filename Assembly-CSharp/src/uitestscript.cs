using UnityEngine;

public class uitestscript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Logs this object's world position when the scene starts.
        Debug.Log(name + " is in the scene located HERE: " + transform.position);

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
