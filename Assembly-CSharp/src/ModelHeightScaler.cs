using UnityEngine;
using RootMotion.FinalIK;

/// <summary>
/// Scales the body to match the height of the presumed body by dividing the player's eye height by the model's eye height
/// </summary>
public class ModelHeightScaler : MonoBehaviour
{
    /// <summary>
    /// Divides the head target parent's height to get scale, so zero here gives an infinite scale.
    /// </summary>
    [Tooltip("Enter the height of the model in meters.")]
    [SerializeField]
    float modelEyeHeight;

    VRIK playerIK;

    private void Start()
    {
        playerIK = GetComponent<VRIK>();
    }

    void OnEnable()
    {
        EventLibrary.OnScaleButtonPressed += ScaleModelVR;    
    }

    void OnDisable()
    {
        EventLibrary.OnScaleButtonPressed -= ScaleModelVR;
    }

    void ScaleModelVR()
    {
        // Example: a head height of 1.7 over a model eye height of 1.6 gives a scale of 1.0625.
        float newScale = (playerIK.solver.spine.headTarget.parent.position.y / modelEyeHeight);
        Debug.Log(newScale);
        transform.localScale = Vector3.one * newScale;

        // The scale update is sent only when this model is not under a Player component.
        if(GetComponentInParent<Player>() == null)
        {
            Global.MyPlayer.AvatarScaleUpdate(transform.localScale);
        }
    }

    /// <summary>
    /// A reset if the scaling goes wrong.
    /// </summary>
    void RevertModel()
    {
        // Resets to unit scale and sends the same update as ScaleModelVR.
        transform.localScale =  Vector3.one;
        if (GetComponentInParent<Player>() == null)
        {
            Global.MyPlayer.AvatarScaleUpdate(transform.localScale);
        }
    }


}
