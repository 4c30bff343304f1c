using UnityEngine;

/// <summary>
/// Logs where this object sits when it starts, and does nothing else.
/// </summary>
public class PrefabTracking : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Debug.Log(name + " is in the scene located HERE: " + transform.position);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
