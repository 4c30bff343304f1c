using UnityEngine;

/// <summary>
/// Empty; attaching it adds no behaviour.
/// </summary>
public class PanelVideoPlayerHandler : MonoBehaviour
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
