using UnityEngine;

/// <summary>
/// Hides the target through NGUITools at Start, so it begins inactive whatever its saved state.
/// </summary>
public class DisableChildOnStart : MonoBehaviour
{
    public GameObject target;
    // Start is called before the first frame update
    void Start()
    { 
        NGUITools.SetActive(target, false);
    }

    // Update is called once per frame
    void Update()
    {

    }


}
