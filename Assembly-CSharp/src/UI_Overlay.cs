using UnityEngine;

/// <summary>
/// Holds no behaviour; both Unity callbacks are empty.
/// </summary>
public class UI_Overlay : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
